// Stands in for the Unity engine: the player loop, driven by the host and tests (stand-in only API).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>Unscaled length of one stepped frame.</summary>
		public const float FrameTime = 1f / 30f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		internal static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
		internal static int buildingAsset;

		/// <summary>Folder of the local sheets that the editor path reads (TSVManager).</summary>
		public static string ResourcesFolder { get; set; }

		public static Vector3 MousePosition { get; set; }

		public static Vector3 Acceleration { get; set; }

		/// <summary>
		/// Destroys every object, forgets scenes, prefabs, input and time, and points persistentDataPath
		/// at the folder (else $UNITY_PERSISTENT_DATA_PATH, else a temp folder), reloading PlayerPrefs there.
		/// </summary>
		public static void Reset(string persistentDataPath = null)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && go.transform.parent == null)
				{
					Object.DestroyNow(go);
				}
			}
			objects.Clear();
			pendingDestroy.Clear();
			pendingStart.Clear();
			coroutines.Clear();
			invokes.Clear();
			scenes.Clear();
			prefabs.Clear();
			templates.Clear();
			buildingAsset = 0;
			Input.Clear();
			MousePosition = Vector3.zero;
			Acceleration = Vector3.zero;
			Time.frameCount = 0;
			Time.frameTime = 0f;
			Time.fixedTime = 0f;
			Time.frameDelta = 0f;
			Time.unscaledDeltaTime = 0f;
			Time.inFixedStep = false;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Physics.Reset();
			Application.SetDataPath(persistentDataPath);
			PlayerPrefs.Load();
		}

		/// <summary>
		/// Runs frames: Start for new behaviours, FixedUpdate and physics at fixedDeltaTime steps,
		/// Update, coroutines, Invoke timers, LateUpdate, end-of-frame coroutines, then destroys.
		/// </summary>
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++)
			{
				Time.frameCount++;
				Time.unscaledDeltaTime = FrameTime;
				Time.frameDelta = FrameTime * Time.timeScale;
				Time.frameTime += Time.frameDelta;
				WWW.WaitFrame();
				Input.NextFrame();
				RunStarts();
				while (Time.fixedTime + Time.fixedDeltaTime <= Time.frameTime + 1E-05f)
				{
					Time.fixedTime += Time.fixedDeltaTime;
					Time.inFixedStep = true;
					try
					{
						Broadcast("FixedUpdate");
						Physics.Step(Time.fixedDeltaTime);
					}
					finally
					{
						Time.inFixedStep = false;
					}
				}
				Broadcast("Update");
				Coroutine.ResumeAfterUpdate();
				RunInvokes();
				Broadcast("LateUpdate");
				Coroutine.ResumeEndOfFrame();
				while (pendingDestroy.Count > 0)
				{
					Object[] list = pendingDestroy.ToArray();
					pendingDestroy.Clear();
					foreach (Object o in list)
					{
						Object.DestroyNow(o);
					}
				}
			}
		}

		/// <summary>Steps until the condition holds, at most maxFrames frames; returns the condition.</summary>
		public static bool StepUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
				{
					return true;
				}
				Step();
			}
			return condition();
		}

		/// <summary>Steps enough frames to cover the given unscaled seconds.</summary>
		public static void StepSeconds(float seconds)
		{
			Step((int)Math.Ceiling(seconds / FrameTime - 1E-04));
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		/// <summary>Resources.Load(path) returns the template make() builds (once, outside the scene).</summary>
		public static void RegisterPrefab(string path, Func<GameObject> make)
		{
			prefabs[path] = make;
			templates.Remove(path);
		}

		public static void SetKey(KeyCode key, bool down)
		{
			if (down && Input.held.Add(key))
			{
				Input.pressed.Add(key);
			}
			else if (!down)
			{
				Input.held.Remove(key);
			}
		}

		public static void PointerDown(GameObject go)
		{
			Send(go, "OnMouseDown", null);
		}

		/// <summary>Moves the mouse to the point, then sends OnMouseDrag.</summary>
		public static void PointerDrag(GameObject go, Vector3 to)
		{
			MousePosition = to;
			Send(go, "OnMouseDrag", null);
		}

		public static void PointerUp(GameObject go)
		{
			Send(go, "OnMouseUp", null);
			Send(go, "OnMouseUpAsButton", null);
		}

		/// <summary>
		/// Sends a collision message with the collision, or a trigger message with c.collider. As in
		/// the engine, OnCollisionExit carries no contacts.
		/// </summary>
		public static void Collide(GameObject a, Collision c, string message = "OnCollisionEnter")
		{
			if (message == "OnCollisionExit")
			{
				c = new Collision { relativeVelocity = c.relativeVelocity, rigidbody = c.rigidbody, collider = c.collider };
			}
			Send(a, message, message.StartsWith("OnTrigger") ? (object)c.collider : c);
		}

		/// <summary>
		/// The app going to the background (true) or coming back (false): OnApplicationFocus and
		/// OnApplicationPause to every active behaviour.
		/// </summary>
		public static void Pause(bool paused)
		{
			Broadcast("OnApplicationFocus", !paused);
			Broadcast("OnApplicationPause", paused);
		}

		/// <summary>
		/// Quitting: OnApplicationQuit to every active behaviour, then PlayerPrefs written to their file.
		/// </summary>
		public static void Quit()
		{
			Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		static void Send(GameObject go, string message, object arg)
		{
			if (go.activeInHierarchy)
			{
				go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			}
		}

		static void RunStarts()
		{
			while (pendingStart.Count > 0)
			{
				MonoBehaviour[] list = pendingStart.ToArray();
				pendingStart.Clear();
				foreach (MonoBehaviour mb in list)
				{
					mb.RunStart();
				}
			}
		}

		static void Broadcast(string message, object arg = null)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components.ToArray())
				{
					if (c is MonoBehaviour mb && mb.started && mb.enabledFlag && !mb.destroyed && go.activeInHierarchy)
					{
						Messages.Call(mb, message, arg, true);
					}
				}
			}
		}

		static void RunInvokes()
		{
			foreach (InvokeTimer t in invokes.ToArray())
			{
				if (!invokes.Contains(t) || Time.time < t.at)
				{
					continue;
				}
				if (t.owner.destroyed)
				{
					invokes.Remove(t);
					continue;
				}
				if (t.rate > 0f)
				{
					t.at += t.rate;
				}
				else
				{
					invokes.Remove(t);
				}
				if (!Messages.Call(t.owner, t.method, null, false))
				{
					Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
				}
			}
		}
	}
}
