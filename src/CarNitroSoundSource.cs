/*
 * Sequences three fading sources for a nitro boost: a start clip, an idle clip that fades in
 * before the start clip ends, and an end clip played on stop. Pause and Resume pass through to all
 * three.
 */
using UnityEngine;

public class CarNitroSoundSource : MonoBehaviour
{
	public CarSoundFadingSource start;
	public CarSoundFadingSource idle;
	public CarSoundFadingSource end;
	
	float currentIdleTime;
	float currentFadeTime;
	
	bool isStarted;
	
	public bool debugStart;
	
	public void StartNitro()
	{
		start.Volume = 0.0f;
		idle.Volume = 0.0f;
		end.Volume = 0.0f;
		
		start.FadePlay();
		
		CancelInvoke();
		
		// For a 4-second start clip, the idle fades in at 2.5 s and the start fades out at 3.5 s,
		// so the two overlap for a second.
		this.Invoke( FadeOutStart, start.ClipLength - 0.5f );
		
		this.Invoke( FadeInIdle, start.ClipLength - 1.5f );
	}
	
	void FadeOutStart()
	{
		start.FadeStop();
	}
	
	void FadeInIdle()
	{
		idle.FadePlay();
	}
	
	void FadeOutIdle()
	{
		idle.FadeStop();
	}
	
	void FadeInEnd()
	{
		end.FadePlay();
	}
	
	public void StopNitro()
	{
		CancelInvoke ();

		// On stop, the start clip fades at once and the idle one second later, while the end clip
		// fades in immediately.
		if( start.IsPlaying )
			start.FadeStop();
		if( idle.IsPlaying )
			this.Invoke( FadeOutIdle, 1.0f );
		FadeInEnd();
	}
	
	public void Pause()
	{
		start.Pause();
		idle.Pause();
		end.Pause();
	}
	
	public void Resume()
	{
		start.Resume();
		idle.Resume();
		end.Resume();
	}
	
	
}
