/*
 * Points the arrow the opposite way by turning it 180 degrees about its local y axis.
 */
using UnityEngine;

public class TrackArrow : MonoBehaviour
{
	public void Reverse()
	{
		transform.Rotate(0f, 180f, 0f);
	}
}
