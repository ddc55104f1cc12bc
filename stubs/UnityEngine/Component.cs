// Stands in for the Unity engine: Component and Behaviour.
namespace UnityEngine
{
	/// <summary>
	/// Any string is simply compared with the owner's tag here, while Unity reports an error when
	/// the tag is not defined in its tag list.
	/// </summary>
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
			internal set { owner = value; }
		}

		public Transform transform { get { return owner.transform; } }

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public bool CompareTag(string t) { return owner.tag == t; }

		// Unity 4 shortcut properties.
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { owner.SendMessage(methodName); }

		/// <summary>Just added by AddComponent, before any message.</summary>
		internal virtual void OnAdded()
		{
		}

		/// <summary>The object became active in the hierarchy, or this was added to an active object.</summary>
		internal virtual void OnActivated()
		{
		}

		internal virtual void OnDeactivated()
		{
		}

		internal virtual void OnDestroyed()
		{
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		// True between the OnEnable and OnDisable this behaviour was sent.
		internal bool live;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				enabledFlag = value;
				Refresh();
			}
		}

		internal virtual bool Ready { get { return true; } }

		void Refresh()
		{
			bool should = enabledFlag && owner != null && !destroyed && owner.activeInHierarchy && Ready;
			if (should && !live)
			{
				live = true;
				OnEnabled();
			}
			else if (!should && live)
			{
				live = false;
				OnDisabled();
			}
		}

		internal virtual void OnEnabled()
		{
		}

		internal virtual void OnDisabled()
		{
		}

		internal override void OnActivated()
		{
			Refresh();
		}

		internal override void OnDeactivated()
		{
			if (live)
			{
				live = false;
				OnDisabled();
			}
		}
	}
}
