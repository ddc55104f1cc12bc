/*
 * Scales a bar's x by a value from 0 to 1, either at once or animated. The animated value wraps
 * past 1, and the level sound plays each time the bar wraps.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour 
{
	private float val = 0f;
	private float prevVal = 0;
	private float nextVal = 0;
	private float targetVal = 0;
	private float speed = 1f;
	private bool isWrappingAround;
	private float animProgress;

	private bool isBeingAnimated;

	public Transform bar;
	private Vector3 barInitialScale;

	private float lastFrameVal;

	void Awake()
	{
		enabled = isBeingAnimated;
		barInitialScale = bar.localScale;
	}

	public void SetImmediate(float newVal)
	{
		enabled = false;
		val = newVal;
		lastFrameVal = newVal;
		Refresh();
	}

	public void SetAnimated(float newVal)
	{
		animProgress = 0;
		nextVal = newVal;
		prevVal = val;
		enabled = true;
	}

	void Update()
	{
		if (animProgress < 1)
		{
			animProgress += Time.deltaTime * speed;
			// From 0.8 to 1.3, val rises to 1, wraps to 0 and ends at 0.3. That drop fires the
			// sound.
			val = Mathf.Repeat(Mathf.Lerp(prevVal, nextVal, animProgress), 1);
			if (lastFrameVal > val) SFXManager.Instance.PlayLevelSound();
			lastFrameVal = val;
			Refresh();
		}
		else
		{
			StopAnimation();
		}
	}

	public void StopAnimation(bool forced = false)
	{
		if (enabled || forced) 
		{
			// Snaps to the wrapped target. Forced applies it even when no animation is running.
			val = Mathf.Repeat(nextVal, 1);
			enabled = false;
			Refresh();
		}
	}

	private void Refresh()
	{
		bar.localScale = new Vector3(barInitialScale.x * val, barInitialScale.y, barInitialScale.z);
	}
}
