/*
 * Instantiates prefabs loaded from Resources by path and returns a component of the new object.
 * Overloads can also place the object in world space, or under a parent at a local position. Every
 * prefab overload goes through Create, so all of them load and instantiate the same way.
 */
using UnityEngine;

/// <summary>
/// Makes objects from prefabs under Resources.
/// </summary>
public static class CreationHelper
{
	static GameObject Create(string path)
	{
		return (GameObject)Object.Instantiate(Resources.Load(path));
	}

	public static T Spawn<T>(string path) where T : Component
	{
		return Create(path).GetComponent<T>();
	}

	public static T Spawn<T>(string path, Vector3 position) where T : Component
	{
		T result = Spawn<T>(path);
		result.transform.position = position;
		return result;
	}

	public static GameObject SpawnLocal(string path, Transform parent)
	{
		GameObject result = Create(path);
		// Setting parent this way keeps the world position. That is why the overload taking a
		// local position assigns localPosition afterwards.
		result.transform.parent = parent;
		return result;
	}

	public static T SpawnLocal<T>(string path, Transform parent) where T : Component
	{
		return SpawnLocal(path, parent).GetComponent<T>();
	}

	public static T SpawnLocal<T>(string path, Transform parent, Vector3 localPosition) where T : Component
	{
		T result = SpawnLocal<T>(path, parent);
		result.transform.localPosition = localPosition;
		return result;
	}

	/// <summary>
	/// A new object named after the script, holding only that script.
	/// </summary>
	public static T SpawnScriptInstance<T>(Transform parent) where T : Component
	{
		// Unlike the other methods, this one needs no prefab.
		GameObject result = new GameObject(typeof(T).Name);
		result.transform.parent = parent;
		return result.AddComponent<T>();
	}
}
