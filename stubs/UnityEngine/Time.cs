// Stands in for the Unity engine: Time (frames stepped by EngineHost; realtimeSinceStartup is wall time).
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		internal static float frameTime;
		internal static float fixedTime;
		internal static float frameDelta;
		internal static bool inFixedStep;

		public static int frameCount { get; internal set; }

		public static float time { get { return inFixedStep ? fixedTime : frameTime; } }

		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }

		public static float unscaledDeltaTime { get; internal set; }

		public static float fixedDeltaTime { get; set; } = 0.02f;

		/// <summary>
		/// Any value is kept here, including a negative one, while Unity accepts only 0 to 100 and
		/// reports an error for anything outside that range.
		/// </summary>
		public static float timeScale { get; set; } = 1f;

		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}
}
