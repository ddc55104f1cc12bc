// Stands in for the Unity engine: Application, Screen, SleepTimeout, Handheld and their enums.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string dataPath;

		/// <summary>True only while a prefab asset is built: assets are made in the editor.</summary>
		public static bool isEditor { get { return EngineHost.buildingAsset > 0; } }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

		/// <summary>The folder given to EngineHost.Reset, else $UNITY_PERSISTENT_DATA_PATH, else a temp folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					SetDataPath(null);
				}
				return dataPath;
			}
		}

		internal static void SetDataPath(string path)
		{
			path = path ?? Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
			if (string.IsNullOrEmpty(path))
			{
				path = Path.Combine(Path.GetTempPath(), "unity-persistent-data");
			}
			Directory.CreateDirectory(path);
			dataPath = path;
		}

		/// <summary>Quits as EngineHost.Quit does.</summary>
		public static void Quit()
		{
			EngineHost.Quit();
		}

		/// <summary>
		/// Destroys the objects not kept by DontDestroyOnLoad, runs the scene builder the host
		/// registered under the name, and returns the finished operation.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			foreach (GameObject go in EngineHost.objects.ToArray())
			{
				if (!go.destroyed && !go.isAsset && go.transform.parent == null && !go.keepOnLoad)
				{
					Object.DestroyNow(go);
				}
			}
			if (EngineHost.scenes.TryGetValue(levelName, out Action build))
			{
				build();
			}
			else
			{
				Debug.LogError("Level '" + levelName + "' couldn't be loaded because it has not been added to the build settings.");
			}
			return new AsyncOperation { done = true };
		}
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Handheld
	{
		/// <summary>The movies asked for, in order; nothing is shown.</summary>
		public static readonly System.Collections.Generic.List<string> PlayedMovies = new System.Collections.Generic.List<string>();

		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			PlayedMovies.Add(path);
			return true;
		}
	}

	public enum FullScreenMovieControlMode
	{
		CancelOnInput = 2
	}

	public enum FullScreenMovieScalingMode
	{
		AspectFill = 2
	}
}
