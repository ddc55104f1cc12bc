using UnityEngine;

/// <summary>
/// AI driver: steers at the next route point of its racer and gives the outputs AICarController
/// reads.
/// </summary>
public class AICar : MonoBehaviour
{
	public float outputSteer;
	public float outputThrottle;
	public float outputBrake;
	public bool outputDrift;

	/// <summary>
	/// Angle to the target point that gives full steer; twice it starts a drift.
	/// </summary>
	public float fullSteerAngle = 30f;

	private Transform tf;
	private Car car;
	private Drivetrain dt;

	void Start()
	{
		tf = transform;
		car = GetComponent<Car>();
		dt = GetComponent<Drivetrain>();
	}

	void Update()
	{
		Vector3 toTarget = TrackController.instance.GetNextPoint(car.id).position - tf.position;
		float angle = Vector3Helper.AngleSigned(tf.forward, toTarget, tf.up);
		outputSteer = Mathf.Clamp(angle / fullSteerAngle, -1f, 1f);
		outputDrift = Mathf.Abs(angle) > 2f * fullSteerAngle;
		// Brakes for sharp turns only while fast; slow, the brake would reverse.
		outputBrake = Mathf.Abs(angle) > 60f && dt.velo > 15f ? 1f : 0f;
		outputThrottle = 1f - outputBrake;
	}
}
