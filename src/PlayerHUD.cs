/*
 * Shows the player car's speed, nitro fill and hit points every frame. It runs only after
 * SetTarget supplies the car.
 */
using UnityEngine;

public class PlayerHUD : MonoBehaviour
{
	public static PlayerHUD instance;

	public TextMesh speedDisplay;
	public Transform nitroBar;
	public HitpointDisplay hitpointDisplay;

	private Drivetrain dt;
	private Nitro nitro;

	void Awake()
	{
		instance = this;
		// Disabled until SetTarget, so Update never runs without a drivetrain and nitro.
		enabled = false;
	}

	public void SetTarget(Car car)
	{
		dt = car.GetComponent<Drivetrain>();
		nitro = car.GetComponent<Nitro>();
		hitpointDisplay.SetTarget(car);
		enabled = true;
	}

	void Update()
	{
		// The drivetrain gives km/h.
		int speed = dt.GetDisplaySpeed();
		if (Options.SpeedUnits == SpeedDisplayUnits.MPH)
		{
			// For example, 100 km/h is shown as 62.
			speed = Mathf.RoundToInt(speed * 0.621f);
		}
		speedDisplay.text = speed.ToString();
		nitroBar.localScale = new Vector3(nitro.FillPercent, 1f, 1f);
		hitpointDisplay.Refresh();
	}
}
