using UnityEngine;

public static class Vector3Helper
{
	/// <summary>
	/// Angle from one vector to another, signed by the turn around the normal.
	/// </summary>
	public static float AngleSigned(Vector3 from, Vector3 to, Vector3 normal)
	{
		float angle = Vector3.Angle(from, to);
		return Vector3.Dot(normal, Vector3.Cross(from, to)) < 0f ? -angle : angle;
	}
}
