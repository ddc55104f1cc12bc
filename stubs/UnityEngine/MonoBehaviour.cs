// Stands in for the Unity engine: MonoBehaviour (lifecycle messages found by name, coroutines, Invoke) and message dispatch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool startQueued;

		internal override bool Ready { get { return awoken; } }

		internal override void OnActivated()
		{
			if (!awoken)
			{
				awoken = true;
				Messages.Call(this, "Awake", null, false);
			}
			base.OnActivated();
		}

		internal override void OnEnabled()
		{
			Messages.Call(this, "OnEnable", null, false);
			if (!started && !startQueued)
			{
				startQueued = true;
				EngineHost.pendingStart.Add(this);
			}
		}

		internal override void OnDisabled()
		{
			Messages.Call(this, "OnDisable", null, false);
		}

		internal override void OnDeactivated()
		{
			base.OnDeactivated();
			StopAllCoroutines();
		}

		internal override void OnDestroyed()
		{
			if (awoken)
			{
				Messages.Call(this, "OnDestroy", null, false);
			}
			StopAllCoroutines();
			CancelInvoke();
		}

		internal void RunStart()
		{
			startQueued = false;
			if (started || destroyed || !enabledFlag || !gameObject.activeInHierarchy)
			{
				return;
			}
			started = true;
			Messages.Call(this, "Start", null, false);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutine.Run(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Messages.Find(GetType(), methodName);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutine.Run(this, (IEnumerator)m.Invoke(this, null), methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in EngineHost.coroutines.ToArray())
			{
				if (c.owner == this && c.methodName == methodName)
				{
					c.Stop();
				}
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in EngineHost.coroutines.ToArray())
			{
				if (c.owner == this)
				{
					c.Stop();
				}
			}
		}

		public void Invoke(string methodName, float time)
		{
			EngineHost.invokes.Add(new InvokeTimer { owner = this, method = methodName, at = Time.time + time, rate = -1f });
		}

		/// <summary>
		/// Accepts any repeatRate, including zero or a negative one, while Unity refuses a repeat
		/// rate that is not above a small positive minimum.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.invokes.Add(new InvokeTimer { owner = this, method = methodName, at = Time.time + time, rate = repeatRate });
		}

		public void CancelInvoke()
		{
			EngineHost.invokes.RemoveAll(i => i.owner == this);
		}

		public void CancelInvoke(string methodName)
		{
			EngineHost.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
		}
	}

	sealed class InvokeTimer
	{
		public MonoBehaviour owner;
		public string method;
		public float at;
		public float rate;
	}

	/// <summary>Finds and calls message methods (any visibility, base classes too) by name.</summary>
	static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						if (found == null || m.GetParameters().Length < found.GetParameters().Length)
						{
							found = m;
						}
					}
				}
				if (found != null)
				{
					break;
				}
			}
			cache[(type, name)] = found;
			return found;
		}

		/// <summary>
		/// Calls the named method if the behaviour has one; a method returning IEnumerator runs as a
		/// coroutine. Exceptions are logged, as the engine does, and do not stop the caller.
		/// </summary>
		internal static bool Call(MonoBehaviour mb, string name, object arg, bool passArg)
		{
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null)
			{
				return false;
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				object a = passArg ? arg : null;
				args = new[] { a == null && pt.IsValueType ? Activator.CreateInstance(pt) : a };
			}
			try
			{
				object result = m.Invoke(mb, args);
				if (result is IEnumerator routine && mb.gameObject.activeInHierarchy)
				{
					Coroutine.Run(mb, routine, null);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return true;
		}
	}
}
