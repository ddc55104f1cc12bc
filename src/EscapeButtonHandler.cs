/*
 * Runs the Escape action of the most recently registered IEscapeBackable; windows add themselves
 * with Register and remove themselves with Deregister, so the end of backStack handles each press.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class EscapeButtonHandler {
    public static List<IEscapeBackable> backStack = new List<IEscapeBackable>();

    public static void Init() {
        EscapeButtonListener.Create();
        // Calling Init twice subscribes EscapePressed twice, so one press would run the top item's
        // action twice.
        EscapeButtonListener.EscapeEvent += EscapePressed; 
    }

	static void EscapePressed() {
        if (backStack.Count > 0) {
            int i = backStack.Count - 1;
            backStack[i].EscapeButtonAction();
        }
	}

    public static void Register(IEscapeBackable item) {
        backStack.Add(item);
    }

    public static void Deregister(IEscapeBackable item) {
        if (backStack.Contains(item)) {
            backStack.Remove(item);
        }
    }

    public static void DebugPrint() {
    }

    public static void Clear() {
        backStack.Clear();
    }
}
