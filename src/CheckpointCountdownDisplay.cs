/*
 * Hidden on Awake, this display appears when CountdownFrom is called and shows a countdown that
 * drops by one each second.
 */
using UnityEngine;

public class CheckpointCountdownDisplay : MonoBehaviour {

	public TextMesh display;
	private int currentTime;

	void Awake() {
		gameObject.SetActive(false);
	}
	
	public void CountdownFrom(int time) {
		gameObject.SetActive(true);
		currentTime = time;
		display.text = currentTime.ToString();
		this.ReinvokeRepeating(Tick, 1f, 1f);
	}
	
	public void Tick() {
		currentTime--;
		// Later ticks hold the value at 0 instead of going negative.
		if(currentTime < 0) {
			currentTime = 0;
		}
		display.text = currentTime.ToString();
	}
}
