/*
 * Rocks the object about z between 15 and -35 degrees forever. Start swings to 15 in one second,
 * then RotateRight and RotateLeft each take two seconds and call each other on completion, with no
 * target given, so the call goes to this same object.
 */
using UnityEngine;
 
public class Rotation : MonoBehaviour {
 
// Use this for initialization
	void Start () {
		iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(0, 0, 15), "time", 1f, "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "RotateRight"));
	}
 
// Update is called once per frame
	void Update () {
	
	}
 
	public void RotateLeft () {
		iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(0, 0, 15), "time", 2, "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "RotateRight"));
	}
	
	public void RotateRight () {
		iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(0, 0, -35), "time", 2, "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "RotateLeft"));		
	}
}
