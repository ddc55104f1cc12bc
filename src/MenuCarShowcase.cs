using UnityEngine;

/// <summary>
/// Turntable with one MenuCar per model. It turns slowly by itself unless the player is turning
/// it.
/// </summary>
public class MenuCarShowcase : MonoBehaviour
{
	public MenuCar[] cars;
	public float dragDegrees = 360f;
	public float idleDegreesPerSecond = 10f;
	private bool isRotating;

	public void Show(CarModel model)
	{
		foreach (MenuCar car in cars)
		{
			if (car.model == model)
			{
				car.Show();
			}
			else
			{
				car.Hide();
			}
		}
	}

	public void StartRotating()
	{
		isRotating = true;
	}

	public void StopRotating()
	{
		isRotating = false;
	}

	/// <summary>
	/// The drag is a fraction of the screen width, so a full-width drag turns dragDegrees.
	/// </summary>
	public void Rotate(Vector2 dragAmount)
	{
		transform.Rotate(0f, -dragAmount.x * dragDegrees, 0f);
	}

	void Update()
	{
		if (!isRotating)
		{
			transform.Rotate(0f, idleDegreesPerSecond * Time.deltaTime, 0f);
		}
	}
}
