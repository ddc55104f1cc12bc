using UnityEngine;

/// <summary>
/// Tilt steering: the sideways tilt, scaled by the gyro limit and the sensitivity option, gives
/// -1 to 1.
/// </summary>
public class GyroControl : MonoBehaviour
{
	public static GyroControl Instance;

	public float rawX;
	public float currentInput;

	private float limit;

	void Awake()
	{
		Instance = this;
		enabled = false;
	}

	public void StartGyro()
	{
		limit = DataManager.Instance.carDataManager.defaultGyroLimit;
		enabled = true;
	}

	void Update()
	{
		rawX = Input.acceleration.x;
		currentInput = Mathf.Clamp(rawX * Options.GyroSensitivity / limit, -1f, 1f);
	}
}
