/*
 * Shows a text countdown such as 3, 2, 1, GO!, with a fade-and-scale pulse each second. Init
 * caches the transform, material, text mesh and initial scale and must run before Play. Play
 * activates the object, and OnEnable then starts PlayRoutine, which deactivates the object when
 * the count ends.
 */
using UnityEngine;
using System.Collections;

public class Countdown : MonoBehaviour
{
	private Transform tf;
	private GameObject go;
	private Vector3 initialScale;

	private Material mat;

	private TextMesh display;

	public AudioClip[] soundClips;
	private AudioSource audioSource;

	private int seconds;

	private Hashtable fadeFromParams = iTween.Hash (
						"amount", 0f,
						"time", 0.15f);
	private Hashtable scaleParams = iTween.Hash (
						"scale", new Vector3(0.5f, 0.5f, 0.5f),
						"time", 0.3f,
						"islocal", true);
	private Hashtable fadeToParams = iTween.Hash (
						"amount", 0f,
						"time", 0.15f,
						"delay", 0.2f);

	public void Init() {

		tf = transform;
		go = gameObject;
		display = GetComponent<TextMesh>();

		mat = renderer.material;

		initialScale = tf.localScale;
	}
	
	public void Play(int seconds = 4) {

		// SetActive fires OnEnable before seconds is assigned, which works because PlayRoutine
		// first reads seconds after its one-second wait.
		go.SetActive(true);
		this.seconds = seconds;
	}

	void OnEnable() {
		this.RestartCoroutine(PlayRoutine);
	}

	IEnumerator PlayRoutine() {

		mat.SetAlpha(0);
	
		yield return new WaitForSeconds(1f);
		
		// With the default of 4, i runs 3, 2, 1, 0, so the texts are 3, 2, 1 and GO!, one per
		// second.
		int firstNumber = seconds - 1;

		for(int i = firstNumber; i >= 0; i--) {

			// The scale is restored each step so every pulse ends at the original size.
			tf.localScale = initialScale;

			if(i != 0) {
				display.text = i + "";
			} else {
				display.text = "GO!";
			}

			mat.SetAlpha(1f);
			
			iTween.FadeFrom(go, fadeFromParams);
			iTween.ScaleFrom(go, scaleParams);
			iTween.FadeTo(go, fadeToParams);

			yield return new WaitForSeconds(1f);
			
		}
		
		go.SetActive(false);
	}

	public void Reset() {

		go.SetActive(false);
		iTween.Stop(go);
	}
}
