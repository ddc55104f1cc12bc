/*
 * Drives a car's engine, idle, brake and skid sounds each frame from the drivetrain's velocity
 * factor and the controller's throttle and brake. It plays crash sounds scaled by impact, passes
 * nitro start and stop on to the nitro sounds, and pauses and resumes every source on the race
 * pause events. The Drivetrain and CarController are read from the parent object, and without a
 * drivetrain the component disables itself. The engine sources start two seconds after Start,
 * while the skid loop starts at once at zero volume.
 */
using UnityEngine;

public class CarSounds : MonoBehaviour
{
	public CarSoundSource engineSource;
	public CarSoundSource engineIdleSource;
	public CarSoundSource brakeSource;
	public CarSoundSource skidSource;
	float skidVolume;
	
	public CarSoundSource crashHighSource;
	public CarSoundSource crashLowSource;
	
	float volumeFactor;
	
	Drivetrain drivetrain;
	CarController carController;
	
	public CarNitroSoundSource nitroSource;
	
	Transform parent;
	public float engineThrottlePitchFactor = 1.0f;
	public float engineNoThrottlePitchFactor = 1.0f;
	
	void Start()
	{
		parent = transform.parent;
		carController = parent.GetComponent<CarController>();
		drivetrain = parent.GetComponent<Drivetrain>();
		if( !drivetrain )
			enabled = false;

		SetSkidVolume( 0.0f );
		skidSource.Play();
		this.Invoke( StartEngine, 2 );

		// Both handlers are removed in OnDestroy so the static events stop calling this component
		// once it is destroyed.
		GameController.RaceResumedEvent += Resumed;
		GameController.RacePausedEvent += Paused;
	}

	void StartEngine()
	{
		engineSource.Play();
		engineIdleSource.Play();
	}
	
	public void SetSkidVolume( float volume )
	{
		// Inputs up to 0.2 are silent and the rest maps linearly onto 0 to 1; for example 0.6
		// gives (0.6 − 0.2) / 0.8 = 0.5.
		this.skidVolume = volume > 0.2f ? ( volume - 0.2f ) / 0.8f : 0.0f;
	}
	
	void Update()
	{
		if( !carController )
			carController = parent.GetComponent<CarController>();
		
		float dtVeloFactor = Mathf.Abs( drivetrain.GetVeloFactor() );
		
		// The curve stays gentle up to 0.25 at a factor of 0.75, then climbs steeply to 1 at 1.
		// For example, 0.9 becomes 0.7, giving a base volume of 0.7 × 0.75 + 0.25 = 0.775.
		if( dtVeloFactor <= 0.75f )
		{
			dtVeloFactor /= 3.0f;
		}
		else
		{
			dtVeloFactor = 3.0f * dtVeloFactor - 2.0f;
		}
		
		float baseVolume = Mathf.Abs( dtVeloFactor ) * 0.75f + 0.25f;
		
		float acceleration = carController.throttle - carController.brake;

		float brakeDeceleration = carController.brake;
		
		brakeSource.Volume = Mathf.Clamp01( brakeDeceleration * baseVolume * 0.1f );
		
		// Throttle crossfades engine and idle: with base volume 0.5 and full throttle, the engine
		// is 0.6 and the idle 0.
		engineSource.Volume = Mathf.Clamp01( acceleration * baseVolume + 0.2f * baseVolume);
		engineSource.Pitch = (0.6f + this.engineThrottlePitchFactor * baseVolume) / 1.3f;
		
		engineIdleSource.Volume = Mathf.Clamp01( ( 1 - acceleration ) * baseVolume );
		engineIdleSource.Pitch = (0.6f + this.engineNoThrottlePitchFactor * baseVolume) / 1.3f;
		
		skidSource.Volume = this.skidVolume * baseVolume;
	}
	
	public void Crash( Collision collInfo )
	{	
		// Loudness grows with impact speed, reaching full at 10 units per second, and with how
		// head-on the hit is. A 20-unit hit along the contact normal gives 1 and uses the high
		// sound.
		volumeFactor = Mathf.Clamp01( collInfo.relativeVelocity.magnitude * 0.1f );
		volumeFactor *= Mathf.Clamp01( Mathf.Abs( Vector3.Dot( collInfo.relativeVelocity.normalized, collInfo.contacts[0].normal ) ) );
		
		volumeFactor = Mathf.Clamp01( volumeFactor );
		
		if( volumeFactor > 0.9f && !crashHighSource.IsPlaying )
		{
			crashHighSource.Volume = volumeFactor;
			crashHighSource.Play();
		}
		else if( !crashLowSource.IsPlaying )
		{
			crashLowSource.Volume = volumeFactor;
			crashLowSource.Play();
		}
	}

	public void Scrape( Collision collInfo )
	{
	}
		
	public void StopScrape()
	{
	}
	
	public void StartNitro()
	{
		nitroSource.StartNitro();
	}
	
	public void StopNitro()
	{
		nitroSource.StopNitro();
	}

	float SetScrapeNoiseVolume( Collision collInfo, float factor = 1.0f )
	{
		// Unlike Crash, this favours glancing contact: motion along the normal gives 0, while
		// sliding contact scales with speed divided by factor, clamped to 1.
		float speed = collInfo.relativeVelocity.magnitude / factor;

		float velocityFactor = 0;
		if( collInfo.contacts.Length > 0 )
		{
			velocityFactor = 1 - Mathf.Abs( Vector3.Dot( collInfo.contacts[0].normal, collInfo.relativeVelocity.normalized ) );
		}

		return Mathf.Clamp01(speed * velocityFactor);
	}
	
	void Paused()
	{
		engineSource.Pause();
		engineIdleSource.Pause();
		brakeSource.Pause();
		skidSource.Pause();
		crashHighSource.Pause();
		crashLowSource.Pause();
		nitroSource.Pause();
	}
	
	void Resumed()
	{
		engineSource.Resume();
		engineIdleSource.Resume();
		brakeSource.Resume();
		skidSource.Resume();
		crashHighSource.Resume();
		crashLowSource.Resume();
		nitroSource.Resume();
	}

	void OnDestroy()
	{
		GameController.RaceResumedEvent -= Resumed;
		GameController.RacePausedEvent -= Paused;
	}
}
