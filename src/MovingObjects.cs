/*
 * Moves the objects child back and forth by offset in local space forever, with each one-second
 * MoveTo naming the opposite method as its oncomplete.
 */
using UnityEngine;
 
public class MovingObjects : MonoBehaviour {
	
	public GameObject objects;
	public Vector3 offset = Vector3.zero;
 
// Use this for initialization
	void Start () {
		MoveIn();
	}
 
// Update is called once per frame
	void Update () {
	
	}
 
	public void MoveIn () {
		// The end point is computed at call time from the current local position, so each leg
		// moves one offset away from where the previous leg stopped.
		iTween.MoveTo(objects, iTween.Hash("position", objects.transform.localPosition + offset, "time", 1, "islocal", true, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "MoveOut", "oncompletetarget", gameObject));
	}
	
	public void MoveOut () {
		iTween.MoveTo(objects, iTween.Hash("position", objects.transform.localPosition - offset, "time", 1, "islocal", true, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "MoveIn", "oncompletetarget", gameObject));
	}
}
