using System;
using UnityEngine;

/// <summary>
/// A gate of a checkpoint race; the player passes it by crossing its forward plane near it.
/// </summary>
public class Checkpoint : MonoBehaviour
{
	public static event Action<int, bool> PassedEvent;

	public float radius = 15f;

	public bool IsPassedBy(Vector3 position)
	{
		Vector3 offset = position - transform.position;
		return offset.sqrMagnitude < radius * radius && Vector3.Dot(offset, transform.forward) > 0f;
	}

	public static void Pass(int index, bool inTime)
	{
		if (PassedEvent != null)
		{
			PassedEvent(index, inTime);
		}
	}
}
