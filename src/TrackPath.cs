using UnityEngine;

/// <summary>
/// One part of the route; its children are the points, in driving order.
/// </summary>
public class TrackPath : MonoBehaviour
{
	public Transform[] GetPoints()
	{
		Transform tf = transform;
		Transform[] points = new Transform[tf.childCount];
		for (int i = 0; i < points.Length; i++)
		{
			points[i] = tf.GetChild(i);
		}
		return points;
	}

	public void Toggle(bool enable)
	{
		gameObject.SetActive(enable);
	}
}
