/*
 * Pops up a white "Checkpoint!" or a red "Miss!" label each time Checkpoint.PassedEvent fires,
 * scaling it up from near zero, then shrinking it away and deactivating it. Init caches the scale,
 * subscribes to the event and builds both tween tables. The pop tween's oncomplete calls PlayHide,
 * and the hide tween's oncomplete calls Hide. Init may be called before Awake, and the initialized
 * flag stops a second subscription.
 */
using UnityEngine;
using System.Collections;

public class CheckpointNotification : MonoBehaviour {

	public TextMesh display;
	private Transform displayTf;
	private Vector3 initialScale;
	
	private bool initialized;
	
	private Hashtable popTween;
	
	private Hashtable hideTween;
	
	void Awake() {
		if(!initialized) {
			Init();
		}
	}
	
	public void Init() {
		initialized = true;
		
		displayTf = display.transform;
		initialScale = displayTf.localScale;
		
		Checkpoint.PassedEvent += CheckpointPassed;
		
		popTween = iTween.Hash("scale", initialScale,
				"time", 0.5f,
				"easetype", iTween.EaseType.easeOutBack,
				"oncompletetarget", gameObject,
				"oncomplete", "PlayHide");
		
		hideTween = iTween.Hash("scale", 1e-3f * Vector3.one,
				"time", 0.5f,
				"easetype", iTween.EaseType.easeInBack,
				"oncompletetarget", gameObject,
				"oncomplete", "Hide");
	}
	
	void OnDestroy() {
		Checkpoint.PassedEvent -= CheckpointPassed;
	}
	
	void CheckpointPassed(int checkpointNum, bool success) {
		if(success) {
			ShowSuccess();
		} else {
			ShowMiss();
		}
	}
	
	void ShowSuccess() {
		display.color = Color.white;
		display.text = "Checkpoint!";
		PlayPop();
	}
	
	void ShowMiss() {
		display.color = Color.red;
		display.text = "Miss!";
		PlayPop();
	}
	
	void PlayPop() {
		
		// Stopping any running tween and invoke lets a new checkpoint restart the pop, even in the
		// middle of a hide.
		iTween.Stop(display.gameObject);
		CancelInvoke();
		
		// The pop starts at 0.001 scale, the same size the hide tween ends at.
		displayTf.localScale = 1e-3f * Vector3.one;
		display.gameObject.SetActive(true);
		
		iTween.ScaleTo(display.gameObject, popTween);
	}
	
	void PlayHide() {
		iTween.Stop(display.gameObject);
		
		iTween.ScaleTo(display.gameObject, hideTween);
	}
	
	void Hide() {
		display.gameObject.SetActive(false);
	}
}
