/*
 * Copies steering, throttle, brake and drift outputs from an AICar component into the shared
 * controller inputs every frame. It also removes the AI components together with itself.
 */
using UnityEngine;

public class AICarController : CarController {
	private AICar ai;
	private bool previousNitro;
	
	private void Awake () 
	{
		ai = gameObject.GetOrAddComponent<AICar>();
	}
	
	public override void Remove()
	{
		// The speed-limit selector is optional, so it is destroyed only when present.
		AISpeedLimitsSelector s = GetComponent<AISpeedLimitsSelector>();
		if(s)
			Destroy(s);
		Destroy(ai);
		Destroy(this);
	}

	// Update is called once per frame
	private void Update ()
	{
		steer = ai.outputSteer;
		throttle = ai.outputThrottle;
		brake = ai.outputBrake;
		
		drift = ai.outputDrift;

		nitro = true;
		
		if(previousNitro && !nitro)
		{
			brake = 1;
		}
		
		previousNitro = nitro;
	}
}
