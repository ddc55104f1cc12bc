/*
 * Wraps an AudioSource so that Volume is scaled by the source's initial volume and the global
 * sound option. Pausing remembers whether the source was playing.
 */
using UnityEngine;

public class CarSoundSource : MonoBehaviour 
{
	public AudioSource source;
	
	bool isPaused;
	
	float baseVolume = 1.0f;
	float volume = 1.0f;
	
	void Awake()
	{
		if( source == null )
			source = GetComponent<AudioSource>();
		
		// The inspector volume becomes the ceiling that every later Volume value is multiplied by.
		baseVolume = source.volume;
	}
	
	public float Volume
	{
		get
		{
			// The volume as set, before scaling, so reading it and writing it back keeps it.
			return volume;
		}
		set
		{
			volume = value;
			// With base 0.8, Volume 0.5 and sound option 1, the source plays at 0.4; products
			// above 1 are clamped.
			source.volume = Mathf.Clamp01( baseVolume * value * Options.SoundVolume );
		}
	}
	
	public bool Looping
	{
		get
		{
			return source.loop;
		}
		set
		{
			source.loop = value;
		}
	}
	
	public float Pitch
	{
		get
		{
			return source.pitch;
		}
		set
		{
			source.pitch = value;
		}
	}
	
	public bool IsPlaying
	{
		get
		{
			return source.isPlaying;
		}
	}
	
	public float ClipLength
	{
		get
		{
			return source.clip.length;
		}
	}
	
	public void Play()
	{
		source.Play();
		isPaused = false;
	}
	
	public void Pause()
	{
		// Resume restarts only sources that were playing at the moment of pausing.
		isPaused = source.isPlaying;
		source.Pause();
	}
	
	public void Resume()
	{
		if( isPaused )
			source.Play();
	}
	
	public void Stop()
	{
		source.Stop();
	}
}
