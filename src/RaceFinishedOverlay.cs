/*
 * End-of-race overlay that turns on the loading spinner and, by default, a race-completed picture,
 * with a label that can be set.
 */
using UnityEngine;

public class RaceFinishedOverlay : MonoBehaviour {

	public GameObject overlay;
	public TextMesh endTextDisplay;
	public RaceFinishedLoading loading;
	public GameObject raceCompletedPic;

	public void Show(bool withRaceCompleted = true) {
		overlay.SetActive(true);
		loading.Toggle(true);
		if(withRaceCompleted) {
			raceCompletedPic.SetActive(true);
		}
	}
	
	public void Show(string label) {
		endTextDisplay.text = label;
		// This overload always shows the race-completed picture.
		Show();
	}

	public void SetText(string text) {
		endTextDisplay.text = text;
	}
	
	/// <summary>
	/// Hide leaves raceCompletedPic active once it has been shown.
	/// </summary>
	public void Hide() {
		overlay.SetActive(false);
		loading.Toggle(false);
	}
}
