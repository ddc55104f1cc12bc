/*
 * Keeps a shadow object under a car. Each frame it casts a ray down from one unit above the car
 * onto the Track layer, at most 20 units. It places itself just above the hit point, turned to the
 * car's yaw. When nothing is hit it keeps its last pose.
 */
using UnityEngine;


public class CarShadow : MonoBehaviour 
{
	public void Toggle( bool enable )
	{
		this.gameObject.SetActive( enable );
	}
	
	public void SetForCar( Transform carTransform )
	{
		this.carTransform = carTransform;
	}
	
	Transform tf;
	int trackMask;
	
	void Awake()
	{
		tf = this.transform;
		trackMask = 1 << LayerMask.NameToLayer( "Track" );

	}

	public Transform carTransform;

	Vector3 offset;
	
	void Update()
	{

		RaycastHit hit;
		if( Physics.Raycast( carTransform.position + Vector3.up, -Vector3.up, out hit, 20.0f, trackMask ) )
		{
			tf.position = hit.point + Vector3.up * 0.03f;
			tf.eulerAngles = new Vector3( 90f, carTransform.eulerAngles.y, 0f );
		}
	}
}
