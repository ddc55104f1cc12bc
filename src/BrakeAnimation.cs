/*
 * Loops a brake hint forever: the hand shrinks to 0.75 scale while the brake icon fades in, then
 * grows back while the icon fades out. Each one-second ScaleTo names the other method as its
 * oncomplete, so the two methods keep calling each other.
 */
using UnityEngine;
 
public class BrakeAnimation : MonoBehaviour {
	
	public GameObject hand;
	public GameObject brakeIco;
 
// Use this for initialization
	void Start () {		
		// A zero-time fade makes the icon start invisible before the first cycle fades it in.
		iTween.FadeTo(brakeIco, iTween.Hash("alpha", 0.0f, "time", 0.0f));
		ScaleHandDown();
	}
 
// Update is called once per frame
	void Update () {
	
	}
 
	public void ScaleHandDown () {
		iTween.ScaleTo(hand, iTween.Hash("scale",  Vector3.one * 0.75f, "time", 1, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "ScaleHandUp", "oncompletetarget", this.gameObject));
		// The 0.3 s delay plus the 0.7 s fade ends together with the one-second hand tween.
		iTween.FadeTo(brakeIco, iTween.Hash("alpha", 1.0f, "time", 0.7f, "delay", 0.3f, "easetype", iTween.EaseType.easeOutSine));
	}
	
	public void ScaleHandUp () {
		iTween.ScaleTo(hand, iTween.Hash("scale", Vector3.one, "time", 1, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "ScaleHandDown", "oncompletetarget", this.gameObject));
		iTween.FadeTo(brakeIco, iTween.Hash("alpha", 0.0f, "time", 0.7f, "easetype", iTween.EaseType.easeOutSine));		
	}
}
