// Stands in for the Unity engine: Input (keys and mouse set through EngineHost; the Horizontal and Vertical axes
// follow the arrow keys, as in Unity's default input settings) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> downThisFrame = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) { return held.Contains(key); }

		/// <summary>True only during the frame in which the key went down.</summary>
		public static bool GetKeyDown(KeyCode key) { return downThisFrame.Contains(key); }

		public static float GetAxis(string axisName)
		{
			if (axisName == "Horizontal")
			{
				return (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
			}
			return (GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) ? 1f : 0f);
		}

		public static Vector3 mousePosition { get { return EngineHost.MousePosition; } }

		public static Vector3 acceleration { get { return EngineHost.Acceleration; } }

		/// <summary>Starts a frame: keys pressed since the last frame read as down during it.</summary>
		internal static void NextFrame()
		{
			downThisFrame.Clear();
			downThisFrame.UnionWith(pressed);
			pressed.Clear();
		}

		internal static void Clear()
		{
			held.Clear();
			pressed.Clear();
			downThisFrame.Clear();
		}
	}

	public enum KeyCode
	{
		Escape = 27,
		Space = 32,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		LeftShift = 304
	}
}
