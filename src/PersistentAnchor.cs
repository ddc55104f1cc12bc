using UnityEngine;

/// <summary>
/// The root that keeps game-wide objects alive between scenes.
/// </summary>
public static class PersistentAnchor
{
	static Transform anchor;

	public static Transform Get()
	{
		if (!anchor)
		{
			GameObject go = new GameObject("PersistentAnchor");
			Object.DontDestroyOnLoad(go);
			anchor = go.transform;
		}
		return anchor;
	}
}
