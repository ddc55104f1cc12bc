/*
 * Draws the child transforms as a connected path of lines and small wire spheres in the editor.
 */
using UnityEngine;

public class PointsGizmos : MonoBehaviour
{
	Transform[] path;
	public Color color = Color.white;

	void OnDrawGizmos() 
	{
		Transform[] children = transform.GetComponentsInChildren<Transform>();
		path = new Transform[children.Length];
		
		
		for(int i = 0; i < children.Length; i++)
		{
			if(children[i] != transform)
			{
				path[i] = children[i];
			}
		}


		// Slot 0 stays empty for this object's own entry, so drawing starts by joining the first
		// and second children.
		for(int i = 2; i < path.Length; i++)
		{
			Vector3 point1 = path[i].position;
			Vector3 point2 = path[i-1].position;
			
			
			Gizmos.DrawLine(point2, point1);
			Gizmos.DrawWireSphere(point1, .3f);
		}
	}
}
