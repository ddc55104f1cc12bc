/*
 * Plays the playlist's clips in order from a random start, wrapping to the first entry, and can
 * fade the music out. Playback begins at Start, or once the loader hides; volume is the source's
 * starting volume times the music option.
 */
using UnityEngine;

public class MusicController : MonoBehaviour {
	public AudioClip[] musicClips;
	public AudioSource source;

	float baseVolume;

	public int[] playlist;
	int currentPlaylistTrack;

	public float fadeTime = 2f;
	float currentFadeTime;

	void Start () {
		if (Loader.IsVisible) {
			Loader.LoaderWillHide += LoaderWillHide;
		}
		else {
			PlayRandom();
		}
		// Update runs only during a fade; FadeOut turns it back on.
		enabled = false;
		baseVolume = source.volume;
		source.volume = baseVolume * Options.MusicVolume;
		Options.MusicVolumeChangedEvent += VolumeChanged;
	}

	void OnDestroy () {
		Loader.LoaderWillHide -= LoaderWillHide;
		Options.MusicVolumeChangedEvent -= VolumeChanged;
	}

	void VolumeChanged () {
		source.volume = baseVolume * Options.MusicVolume;
	}

	void LoaderWillHide () {
		Loader.LoaderWillHide -= LoaderWillHide;
		PlayRandom();
	}

	public void PlayRandom () {
		currentPlaylistTrack = UnityEngine.Random.Range(0, playlist.Length);
		PlayCurrent();
	}

	void PlayCurrent () {
		source.clip = musicClips[playlist[currentPlaylistTrack]];
		source.Play();
		// PlayNext is scheduled one second after the clip's length, chaining the playlist.
		this.Reinvoke(PlayNext, source.clip.length + 1);
	}

	public void PlayNext () {
		currentPlaylistTrack ++;
		if (currentPlaylistTrack >= playlist.Length) {
			currentPlaylistTrack = 0;
		}
		PlayCurrent();
	}

	public void FadeOut () {
		enabled = true;
		currentFadeTime = fadeTime;
	}

	void Update () {
		if (currentFadeTime < 0) {
			currentFadeTime = 0;
			enabled = false;
		}
		currentFadeTime -= Time.deltaTime;
		// Volume scales by the remaining fade fraction, e.g. fadeTime 2 with 0.5 s elapsed gives
		// 75%.
		source.volume = baseVolume * Options.MusicVolume * (currentFadeTime / fadeTime);
	}
}
