/*
 * Hidden on Awake, this display shows itself when an elimination step starts, after Init has
 * subscribed it, and counts down from the given timer once a second, stopping at zero.
 */
using UnityEngine;

public class EliminationCountdownDisplay : MonoBehaviour {
	
	public TextMesh display;
	private int currentTime;

	void Awake() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Each call adds another handler.
	/// </summary>
	public void Init() {
		EliminationControl.EliminationStepStarted += EliminationStepStarted;
	}
	
	public void EliminationStepStarted(int timer) {
		gameObject.SetActive(true);
		currentTime = timer;
		display.text = currentTime.ToString();
		this.ReinvokeRepeating(Tick, 1f, 1f);
	}
	
	public void Tick() {
		currentTime--;
		if(currentTime < 0) {
			currentTime = 0;
		}
		display.text = currentTime.ToString();
	}
	
	void OnDestroy() {
		EliminationControl.EliminationStepStarted -= EliminationStepStarted;
	}
}
