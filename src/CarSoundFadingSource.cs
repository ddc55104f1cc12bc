/*
 * Adds timed fades to a CarSoundSource. FadePlay starts playback and ramps Volume from its current
 * value up to 1. FadeStop ramps it to 0 and then stops the source. The component enables itself to
 * run the ramp in Update and disables itself when the fade ends.
 */
using UnityEngine;

public class CarSoundFadingSource : CarSoundSource
{
	public float fadeInTime = 1.0f;
	public float fadeOutTime = 1.0f;
	
	enum State {Ready, FadingIn, FadingOut}
	State state;
	
	float fadeStartVolume;
	
	float currentFade;
	
	float currentVolumeFactor;
	
	public void FadePlay()
	{
		fadeStartVolume = Volume;
		state = State.FadingIn;
		currentFade = fadeInTime;
		Play();
		enabled = true;
	}
	
	public void FadeStop()
	{
		fadeStartVolume = Volume;
		state = State.FadingOut;
		currentFade = fadeOutTime;
		enabled = true;
	}
	
	void Update()
	{
		if( state == State.FadingIn )
		{
			currentFade -= Time.deltaTime;
			
			// Fading in from 0.4 over 1 s, with 0.5 s left the volume is 0.5 × 0.6 + 0.4 = 0.7.
			Volume = (1.0f - currentFade / fadeInTime) * (1.0f - fadeStartVolume) + fadeStartVolume;


			if( currentFade <= 0.0f )
			{
				currentFade = 0.0f;
				FadeFinished();
			}
		}
		else if( state == State.FadingOut )
		{
			currentFade -= Time.deltaTime;
			
			Volume = fadeStartVolume - (1.0f - currentFade / fadeOutTime) * fadeStartVolume;


			if( currentFade <= 0.0f )
			{
				currentFade = 0.0f;
				FadeFinished();
			}
		}
		else
		{
			FadeFinished();
		}
	}
	
	void FadeFinished()
	{
		enabled = false;
		if( state == State.FadingOut )
			Stop();
		state = State.Ready;
	}
}
