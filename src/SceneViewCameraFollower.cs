/*
 * Moves this object to the target's position each LateUpdate, and does nothing without a target.
 */
using UnityEngine;

public class SceneViewCameraFollower : MonoBehaviour
{
	public Transform target;

	public void SetTarget(Transform target)
	{
		this.target = target;
	}

	void LateUpdate()
	{
		if (target)
		{
			transform.position = target.position;
		}
	}
}
