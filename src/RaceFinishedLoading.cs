/*
 * Loading indicator that spins its circle 50 degrees per second while active.
 */
using UnityEngine;

public class RaceFinishedLoading : MonoBehaviour {
	
	public Transform circle;
	
	public void Toggle(bool enable) {
		gameObject.SetActive(enable);
	}

	void Update() {
		circle.Rotate(Time.deltaTime * 50f, 0,0);
	}
}
