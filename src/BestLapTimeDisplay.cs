/*
 * Shows the best lap time with a "best" prefix and a pop-in scale animation.
 */
using UnityEngine;

public class BestLapTimeDisplay : MonoBehaviour {

	public TextMesh display;

	public void Set(string timeString) {
		display.text = "best " + timeString;
		iTween.ScaleFrom(gameObject, transform.localScale * 2, 0.5f);
	}
}
