/*
 * Plays the race-start countdown by stepping a texture sheet's y offset by 0.2 per tick and
 * playing a beep on each tick, with the delays taken from times.
 */
using UnityEngine;

public class RaceStartCountdown : MonoBehaviour {

	

	private Material mat;

	private Vector2 textureOffset;
	
	private int seconds;
	private int currentSecond;

	private float[] times = new float[] {0, 1.5f, 1.5f, 1.5f, 1f};

	public AudioClip lowClip;
	public AudioClip highClip;

	public void Init() {
		mat = renderer.material;
		
		textureOffset = mat.mainTextureOffset;
		
		// Scales the configured volume by the sound option.
		audio.volume = Options.SoundVolume * audio.volume;
	}

	public void Play(int seconds = 4) {
		currentSecond = 0;
		this.seconds = seconds;
		RefreshTexture();

		gameObject.SetActive(true);
		
		this.Invoke(Tick, times[currentSecond]);

	}
	
	void RefreshTexture() {
		textureOffset.y = currentSecond * 0.2f;
		mat.mainTextureOffset = textureOffset;
	}
	
	void Tick() {
		currentSecond++;
		
		// Only the fourth tick uses the high clip.
		audio.clip = currentSecond == 4 ? highClip : lowClip;
		
		
		audio.Play();
		
		// With the default of 4, ticks come at 0, 1.5, 3, 4.5 and 5.5 s. The first four ticks set
		// offsets 0.2 to 0.8, and the fifth hides the object.
		if(currentSecond > seconds) {
			CancelInvoke();
			gameObject.SetActive(false);
		} else {
			RefreshTexture();
			
			if(times.Length > currentSecond) {
				this.Invoke(Tick, times[currentSecond]);
			}
		}
	}
}
