/*
 * Steps through the frames at 30 per second from Update once Play starts, then holds the last
 * frame. GoToAndStop shows any frame and halts playback.
 */
using UnityEngine;

/// <summary>
/// Plays a frame sequence once on a sprite renderer.
/// </summary>
public class AfterEffectAnimation : MonoBehaviour
{
	public SpriteRenderer display;
	public Sprite[] frames;
	const float frameRate = 30f;
	bool playing;
	float time;

	public void Play()
	{
		time = 0f;
		playing = true;
		ShowFrame(0);
	}

	public void GoToAndStop(int frame)
	{
		playing = false;
		ShowFrame(frame);
	}

	void Update()
	{
		if (playing)
		{
			time += Time.deltaTime;
			// At 30 frames per second, 0.1 seconds in gives frame 3. Any value at or past the last
			// index is clamped to it and ends playback.
			int frame = (int)(time * frameRate);
			if (frame >= frames.Length - 1)
			{
				frame = frames.Length - 1;
				playing = false;
			}
			ShowFrame(frame);
		}
	}

	void ShowFrame(int frame)
	{
		display.sprite = frames[frame];
	}
}
