using UnityEngine;

/// <summary>
/// Sets an AI car's speed limit each second from the map's AI skill, lowered while it is ahead of
/// the player and raised back while it is behind.
/// </summary>
public class AISpeedLimitsSelector : MonoBehaviour
{
	public float skill = 1f;

	private Drivetrain dt;
	private Car car;

	void Start()
	{
		dt = GetComponent<Drivetrain>();
		car = GetComponent<Car>();
		InvokeRepeating("Select", 0f, 1f);
	}

	void Select()
	{
		TrackController track = TrackController.instance;
		// Progress ratio against the player: 1 when level, above 1 when ahead.
		float adjustment = (1f + track.GetRacerProgress(car.id)) / (1f + track.GetRacerProgress(0));
		dt.SetForcedSpeedLimit(dt.speedLimit * skill * SpeedCalcHelper.GetAdjustmentFactor(adjustment));
	}
}
