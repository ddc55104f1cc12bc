// Stands in for the Unity engine: Input (keys, axes and mouse set through EngineHost) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> downThisFrame = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKey(KeyCode key) { return held.Contains(key); }

		/// <summary>True only during the frame in which the key went down.</summary>
		public static bool GetKeyDown(KeyCode key) { return downThisFrame.Contains(key); }

		public static float GetAxis(string axisName)
		{
			return axes.TryGetValue(axisName, out float v) ? v : 0f;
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
			axes.Clear();
		}
	}

	public enum KeyCode
	{
		Escape = 27,
		Space = 32,
		LeftShift = 304
	}
}
