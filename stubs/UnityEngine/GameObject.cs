// Stands in for the Unity engine: GameObject (components, activation, hierarchy walks, copying for Instantiate).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool isAsset;
		internal bool keepOnLoad;
		internal bool dying;
		Transform tf;

		/// <summary>
		/// A plain field with no range check, while Unity rejects a layer outside 0 to 31 with an
		/// error.
		/// </summary>
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			isAsset = EngineHost.buildingAsset > 0;
			tf = new Transform();
			tf.gameObject = this;
			components.Add(tf);
			EngineHost.objects.Add(this);
		}

		public Transform transform { get { return tf; } }

		public GameObject gameObject { get { return this; } }

		// Unity 4 shortcut property.
		public Camera camera { get { return GetComponent<Camera>(); } }

		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || dying || !activeSelfFlag)
				{
					return false;
				}
				Transform p = tf.parent;
				return p == null ? !isAsset : p.gameObject.activeInHierarchy;
			}
		}

		/// <summary>
		/// A plain string comparison that accepts any tag, while Unity reports an error when the
		/// tag is not defined in the project.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (value == activeSelfFlag)
			{
				return;
			}
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			if (was != activeInHierarchy)
			{
				Activate(this, !was);
			}
		}

		/// <summary>Runs Awake/OnEnable (or OnDisable) through a subtree whose activeInHierarchy just changed.</summary>
		internal static void Activate(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c.gameObject != go || c.destroyed || go.activeInHierarchy != active)
				{
					continue;
				}
				if (active)
				{
					c.OnActivated();
				}
				else
				{
					c.OnDeactivated();
				}
			}
			foreach (Transform child in go.tf.children.ToArray())
			{
				if (child.gameObject.activeSelfFlag && !child.destroyed)
				{
					Activate(child.gameObject, active);
				}
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			c.OnAdded();
			if (activeInHierarchy)
			{
				c.OnActivated();
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T t)
				{
					return t;
				}
			}
			return default(T);
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			foreach (Component c in components)
			{
				if (c is T t)
				{
					list.Add(t);
				}
			}
			foreach (Transform child in tf.children)
			{
				child.gameObject.Collect(list, includeInactive);
			}
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.destroyed)
				{
					received |= Messages.Call(mb, methodName, value, true);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		internal void RemoveComponent(Component c)
		{
			c.OnDeactivated();
			c.OnDestroyed();
			components.Remove(c);
			c.destroyed = true;
		}

		/// <summary>Destroys this object and its children now: OnDisable, then OnDestroy, then gone.</summary>
		internal void DestroyTree()
		{
			bool was = activeInHierarchy;
			var all = new List<GameObject>();
			Gather(all);
			foreach (GameObject go in all)
			{
				go.dying = true;
			}
			if (was)
			{
				Activate(this, false);
			}
			foreach (GameObject go in all)
			{
				foreach (Component c in go.components.ToArray())
				{
					c.OnDestroyed();
				}
			}
			if (tf.parent != null)
			{
				tf.parent.children.Remove(tf);
			}
			foreach (GameObject go in all)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
				EngineHost.objects.Remove(go);
			}
		}

		void Gather(List<GameObject> all)
		{
			all.Add(this);
			foreach (Transform child in tf.children)
			{
				child.gameObject.Gather(all);
			}
		}

		/// <summary>Copies this tree without running any script; fields are copied later by the caller.</summary>
		internal GameObject CopyTree(Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(name);
			map[this] = copy;
			map[tf] = copy.tf;
			copy.activeSelfFlag = activeSelfFlag;
			copy.layer = layer;
			copy.tag = tag;
			copy.tf.localPosition = tf.localPosition;
			copy.tf.localRotation = tf.localRotation;
			copy.tf.localScale = tf.localScale;
			if (parent != null)
			{
				copy.tf.parentTransform = parent;
				parent.children.Add(copy.tf);
			}
			foreach (Component c in components)
			{
				if (c is Transform)
				{
					continue;
				}
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObject = copy;
				if (c is Behaviour b)
				{
					((Behaviour)cc).enabledFlag = b.enabledFlag;
				}
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in tf.children)
			{
				child.gameObject.CopyTree(copy.tf, map);
			}
			return copy;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
