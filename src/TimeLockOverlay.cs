/*
 * A lock overlay spawned from a prefab. Countdown shows the overlay, stores the end time and
 * schedules Tick through ReinvokeRepeating. Each Tick works out the remaining whole seconds from
 * that stored end time. Tick at zero, or Hide, cancels the schedule by the name "Tick".
 */
using UnityEngine;

/// <summary>
/// Counts down whole seconds to zero under its label.
/// </summary>
public class TimeLockOverlay : LockOverlay
{
	public TextMesh label;
	public TextMesh timeDisplay;
	float endTime;

	public static TimeLockOverlay Create(string prefabPath, Transform parent)
	{
		return CreationHelper.SpawnLocal<TimeLockOverlay>(prefabPath, parent);
	}

	public static TimeLockOverlay Create(string prefabPath, Transform parent, Vector3 position)
	{
		return CreationHelper.SpawnLocal<TimeLockOverlay>(prefabPath, parent, position);
	}

	public void Countdown(float seconds)
	{
		gameObject.SetActive(true);
		endTime = Time.time + seconds;
		this.ReinvokeRepeating(Tick, 0f, 1f);
	}

	void Tick()
	{
		// Rounds up and never goes below zero: with 4.2 s left this shows 5, and a late tick at
		// -0.3 s shows 0 and stops the ticks.
		int secondsLeft = Mathf.Max(0, Mathf.CeilToInt(endTime - Time.time));
		timeDisplay.text = Helper.SecondsToTimeString(secondsLeft);
		if (secondsLeft == 0)
		{
			CancelInvoke("Tick");
		}
	}

	public void Hide()
	{
		CancelInvoke("Tick");
		gameObject.SetActive(false);
	}
}
