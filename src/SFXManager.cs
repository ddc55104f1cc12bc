/*
 * Plays the level sound at the current sound volume setting, through a static instance set in
 * Awake.
 */
using UnityEngine;

public class SFXManager : MonoBehaviour
{
	public static SFXManager Instance;

	public AudioSource levelSound;

	void Awake()
	{
		Instance = this;
	}

	public void PlayLevelSound()
	{
		levelSound.volume = Options.SoundVolume;
		levelSound.Play();
	}
}
