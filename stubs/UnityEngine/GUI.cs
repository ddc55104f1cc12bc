// Stands in for the Unity engine: immediate-mode GUI, Gizmos and Debug (nothing is drawn; buttons are never pressed).
using System;

namespace UnityEngine
{
	public static class GUI
	{
		public static void Box(Rect position, string text)
		{
		}

		public static bool Button(Rect position, string text) { return false; }

		/// <summary>
		/// Returns the text as given and ignores maxLength, while Unity returns the text after any
		/// typing in the field.
		/// </summary>
		public static string TextField(Rect position, string text, int maxLength) { return text; }
	}

	public sealed class GUILayoutOption
	{
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
		}

		public static bool Button(string text, params GUILayoutOption[] options) { return false; }

		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}

	public static class Gizmos
	{
		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}

	public static class Debug
	{
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
