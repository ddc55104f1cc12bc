/*
 * Plays a wipe across a label. Update moves a flare and the material's _CutoffX from minX to maxX
 * over time seconds, and the component is enabled only while the sweep runs. Init must run first
 * because it caches the material and the flare's scale.
 */
using UnityEngine;

public class CarDetailsNewCarLabel : MonoBehaviour 
{
	public Transform flare;
	public TextMesh label;
	public float minX;
	public float maxX;

	private Material mat;

	public float time;
	private float currentTime = 0;

	private bool initialized;
	private Vector3 initialScale;

	public void Init()
	{
		if (!initialized)
		{
			mat = label.renderer.material;

			Reset();
			enabled = false;
			initialized = true;
			initialScale = flare.localScale;
		}
	}

	public void PlayDelayed(float delayTime)
	{
		this.Invoke(Play, delayTime);
	}

	public void Play()
	{
		flare.SetPositionX(minX);
		flare.gameObject.SetActive(true);
		mat.SetFloat("_CutoffX", minX);

		enabled = true;
	}

	void Update()
	{
		// Past the end, the time is clamped so this last frame draws progress 1 before disabling.
		if (currentTime > time)
		{
			currentTime = time;

			enabled = false;
			flare.gameObject.SetActive(false);
		}

		float progress = currentTime / time;

		// The flare grows over the first tenth, flickers between 0.8 and 1.2 of its scale, then
		// shrinks over the last tenth. For example, progress 0.05 gives half scale.
		if (progress < 0.1f)
		{
			flare.localScale = initialScale * progress * 10;
		}
		else if (progress < 0.9f)
		{
			flare.localScale = initialScale * Random.Range(0.8f, 1.2f);
		}
		else
		{
			flare.localScale = initialScale * (1 - progress) * 10;
		}

		float cutoff = minX + progress * (maxX - minX);
		mat.SetFloat("_CutoffX", cutoff);

		flare.SetPositionX(cutoff);

		currentTime += Time.deltaTime;
	}

	public void Reset()
	{
		currentTime = 0;

		flare.gameObject.SetActive(false);

		mat.SetFloat("_CutoffX", minX);
	}

	public void Toggle(bool enable)
	{
		gameObject.SetActive(enable);
		// Drops a pending PlayDelayed so the label does not start later.
		CancelInvoke();

		if (enable)
		{
			Reset();
		}
	}

	public bool IsActive()
	{
		return gameObject.activeSelf;
	}
}
