/*
 * Shows the current lap as one-based "Lap: n/total" and pops it with a scale tween when it
 * changes.
 */
using UnityEngine;

public class LapDisplay : MonoBehaviour {

	public TextMesh display;
	
	private int lapCount;
	private int currentLap;
	
	public void Init(int lapCount) {
		this.lapCount = lapCount;
		Set(0, true);
	}
	
	public void Set(int lap, bool force = false) {
		if(currentLap != lap || force) {
			currentLap = lap;
			// Laps are zero-based here, so lap 0 of 3 reads "Lap: 1/3".
			display.text = string.Format("Lap: {0}/{1}", currentLap + 1, lapCount);

			// No tween is started while the object is inactive.
			if(gameObject.activeSelf) {
				iTween.ScaleFrom(gameObject, transform.localScale * 2, 0.5f);
			}
		}
	}
	
	public void Hide() {
		gameObject.SetActive(false);
	}
}
