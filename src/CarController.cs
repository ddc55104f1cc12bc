/*
 * Holds a car's driving inputs, which a subclass such as AICarController fills. Disabling through
 * Toggle zeroes every input so a stopped controller leaves no stale steering, throttle or nitro.
 */
using UnityEngine;

public class CarController : MonoBehaviour 
{
	public float steer;
	public float throttle;
	public float brake;
	public bool drift;
	public bool nitro;

	protected bool canBrake = true;
	public bool aiCar = true;
	
	public virtual void Toggle( bool enable )
	{
		enabled = enable;
		if( !enable )
		{
			steer = 0;
			throttle = 0;
			brake = 0;
			drift = false;
			nitro = false;
		}
	}
	
	public virtual void ResetNitro()
	{
		nitro = false;
	}
	
	public virtual void Remove()
	{
		Destroy( this );
	}
	
	public virtual string GetDebugString()
	{
		return string.Empty;
	}
}
