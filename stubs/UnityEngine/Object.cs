// Stands in for the Unity engine: Object (null rules, Destroy, Instantiate, DontDestroyOnLoad, FindObjectOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
			{
				return an && bn;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object o) { return o is Object u ? this == u : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>Destroys at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
			{
				EngineHost.pendingDestroy.Add(obj);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
			{
				DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (IsNull(obj))
			{
				return;
			}
			if (obj is GameObject go)
			{
				go.DestroyTree();
			}
			else if (obj is Transform t)
			{
				Debug.LogError("Can't destroy Transform component of '" + t.name + "'.");
			}
			else if (obj is Component c)
			{
				c.gameObject.RemoveComponent(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go)
			{
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>Objects of the type on active objects in the scene (no assets, nothing inactive).</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (GameObject go in EngineHost.objects)
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (go is T t)
				{
					found.Add(t);
				}
				foreach (Component c in go.components)
				{
					if (c is T ct)
					{
						found.Add(ct);
					}
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// Copies a GameObject tree (or the tree of a component, returning the copied component), or
		/// an asset. Serialized fields are copied; references into the copied tree point into the copy.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			if (IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				// Copies assets other than materials memberwise, so every field is carried over,
				// serialized or not, and lists or arrays are shared with the original; Unity
				// copies such assets through serialization instead.
				Object copy = original is Material m ? new Material(m) : (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = source.CopyTree(null, map);
			root.name = source.name + "(Clone)";
			root.transform.position = source.transform.position;
			root.transform.rotation = source.transform.rotation;
			foreach (var pair in map)
			{
				if (pair.Key is Component from && !(from is Transform))
				{
					Serialization.CopyFields(from, (Component)pair.Value, map);
				}
			}
			if (root.activeInHierarchy)
			{
				GameObject.Activate(root, true);
			}
			return map[original];
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}
	}

	/// <summary>Unity-style copying of serialized fields, used by Instantiate.</summary>
	static class Serialization
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
			{
				return cached;
			}
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool engine = t.Namespace == "UnityEngine";
					bool serialized = engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
					if (serialized && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false))
					{
						list.Add(f);
					}
				}
			}
			cached = list.ToArray();
			fieldCache[type] = cached;
			return cached;
		}

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			bool engine = from.GetType().Namespace == "UnityEngine";
			foreach (FieldInfo f in Fields(from.GetType()))
			{
				object value = f.GetValue(from);
				if (engine && f.DeclaringType.Namespace == "UnityEngine")
				{
					f.SetValue(to, Remap(value, map));
					continue;
				}
				if (Serializable(f.FieldType))
				{
					f.SetValue(to, Copy(value, map));
				}
			}
		}

		static bool Serializable(Type t)
		{
			// Accepts every value type, while Unity serializes a custom struct only when it is
			// marked Serializable. An unmarked struct field is therefore copied here but keeps its
			// default in Unity.
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType)
			{
				return true;
			}
			if (t.IsArray)
			{
				// Nested arrays and lists pass this check and are copied, while Unity's serializer
				// skips a collection whose elements are themselves arrays or lists.
				return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Serializable(t.GetGenericArguments()[0]);
			}
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		/// <summary>Points a reference into the copied tree; engine arrays are copied, not shared.</summary>
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
			{
				return map.TryGetValue(o, out Object mapped) ? mapped : value;
			}
			if (value is Array a)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					if (copy.GetValue(i) is Object e)
					{
						copy.SetValue(Remap(e, map), i);
					}
				}
				return copy;
			}
			return value;
		}

		static object Copy(object value, Dictionary<Object, Object> map)
		{
			// A null field stays null in the copy, while Unity's serializer gives a null list,
			// array or serializable class field a new empty instance instead.
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
			{
				return value;
			}
			if (value is Object)
			{
				return Remap(value, map);
			}
			Type t = value.GetType();
			if (t.IsArray)
			{
				Array src = (Array)value;
				Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++)
				{
					dst.SetValue(Copy(src.GetValue(i), map), i);
				}
				return dst;
			}
			if (value is IList list && t.IsGenericType)
			{
				IList dst = (IList)Activator.CreateInstance(t);
				foreach (object item in list)
				{
					dst.Add(Copy(item, map));
				}
				return dst;
			}
			if (t.IsValueType)
			{
				return value;
			}
			object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor != null)
			{
				ctor.Invoke(copy, null);
			}
			CopyFields(value, copy, map);
			return copy;
		}
	}
}
