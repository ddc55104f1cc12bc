/*
 * Shortcuts that change one coordinate of a transform's position or euler angles, or a material's
 * alpha, plus a get-or-add for components.
 */
using UnityEngine;

public static class UnityObjectExtensions
{
	public static void SetLocalPositionX(this Transform transform, float x)
	{
		// Positions and angles come back as struct copies, so each setter edits a copy and assigns
		// it back; changing the copy alone would not move the transform.
		Vector3 position = transform.localPosition;
		position.x = x;
		transform.localPosition = position;
	}

	public static void SetLocalPositionY(this Transform transform, float y)
	{
		Vector3 position = transform.localPosition;
		position.y = y;
		transform.localPosition = position;
	}

	public static void SetPositionX(this Transform transform, float x)
	{
		Vector3 position = transform.position;
		position.x = x;
		transform.position = position;
	}

	public static void SetLocalEulerZ(this Transform transform, float z)
	{
		Vector3 angles = transform.localEulerAngles;
		angles.z = z;
		transform.localEulerAngles = angles;
	}

	public static void SetAlpha(this Material material, float alpha)
	{
		Color color = material.color;
		color.a = alpha;
		material.color = color;
	}

	public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
	{
		T component = gameObject.GetComponent<T>();
		// Uses Unity's bool conversion, so a destroyed component counts as missing and a new one
		// is added.
		if (!component)
		{
			component = gameObject.AddComponent<T>();
		}
		return component;
	}
}
