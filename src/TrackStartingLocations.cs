/*
 * Sets up the starting slots and a pre-race cinematic camera. Init pauses the camera animator,
 * moves the first slot for a single racer and swaps in the animation for two or fewer cars.
 * PlayPreRaceCamera resumes the animator and points the background control at the cinematic
 * camera. PreRaceCameraFinished notifies the game controller and deactivates this object one
 * second later.
 */
using UnityEngine;

public class TrackStartingLocations : MonoBehaviour {
	
	public Camera cinematicCamera;
	private Animator cameraAnimator;
	public RuntimeAnimatorController twoOrLessCarsAnimControl;
	
	public Transform[] points;
	
	public void Init(int racerCount) {
		cameraAnimator = cinematicCamera.GetComponent<Animator>();
		// Speed 0 holds the animation until PlayPreRaceCamera sets it to 1.
		cameraAnimator.speed = 0f;
		
		if(racerCount == 1) {
			// A lone car starts midway between the first two slots.
			points[0].position = (points[0].position + points[1].position) / 2f;
		} 
		
		if(racerCount <= 2) {
			cameraAnimator.runtimeAnimatorController = twoOrLessCarsAnimControl;
		}
	}
	
	public void PlayPreRaceCamera() {
		cameraAnimator.speed = 1f;
		if(TrackBGControl.instance) {
			TrackBGControl.instance.SetPlayerCamera(cinematicCamera);
		}
	}
	
	public void PreRaceCameraFinished() {
		GameController.instance.PreRaceCinematicFinished();
		cinematicCamera.enabled = false;
		this.Invoke(Disable, 1f);
	}
	
	private void Disable() {
		gameObject.SetActive(false);
	}
}
