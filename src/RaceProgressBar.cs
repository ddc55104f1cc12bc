/*
 * Places one indicator per racer along a horizontal bar between xMin and xMax, using the track
 * controller's progress clamped to 0..1. Indicators beyond the racer count are hidden on Start.
 * EliminationUpdate instead rescales progress between the slowest and fastest active racers and
 * eases each indicator toward its place. RemoveRacer hides an indicator and drops it from that
 * active list.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceProgressBar : MonoBehaviour {

	public float xMin;
	public float xMax;
	private float length;
	
	public Transform[] racerIndicators;
	
	private TrackController trackController;

	private int racerCount;

	private List<int> activeRacers;
	private float[] activeRacerProgresses;

	private int frame;

	// Use this for initialization
	void Start () {
		
		trackController = TrackController.instance;
		racerCount = trackController.racerCount;

		// activeRacers starts with every racer id from 0 up to racerCount.
		activeRacers = Helper.GetOrderedIntList(0, racerCount);
		activeRacerProgresses = new float[racerCount];
		
		for(int i = racerCount; i < racerIndicators.Length; i++) {
			racerIndicators[i].gameObject.SetActive(false);
		}
		
		length = xMax - xMin;
	}
	
	// Update is called once per frame
	void Update () {
		for(int i = 0; i < racerCount; i++) {
			// For example, progress 0.5 on a bar from -1 to 3 gives x = -1 + 4 * 0.5 = 1.
			racerIndicators[i].SetLocalPositionX(xMin + length * Mathf.Clamp01(trackController.GetRacerProgress(i)));
		}
	}

	void EliminationUpdate() {

		// Starting at the float extremes lets the first active racer set both bounds.
		float min = float.MaxValue;
		float max = float.MinValue;
		
		int index;
		
		for(int i = 0; i < activeRacers.Count; i++) {

			index = activeRacers[i];

			float progress = Mathf.Clamp01(trackController.GetRacerProgress(index));
			activeRacerProgresses[index] = progress;
			
			if(min > progress) {
				min = progress;
			}
			if (max < progress) {
				max = progress;
			}
		}

		for(int i = 0; i < activeRacers.Count; i++) {

			index = activeRacers[i];
			
			float relativeProgress = Helper.ProgressWithinBounds(activeRacerProgresses[index], min, max);
			
			// A result that is not a number maps to the bar start, and an infinite one maps to its
			// end.
			if(float.IsNaN(relativeProgress)) {
				relativeProgress = 0f;
			}
			if(float.IsInfinity(relativeProgress)) {
				relativeProgress = 1f;
			}			

			// Each call moves an indicator a tenth of the remaining distance, which smooths out
			// jumps.
			float newXPosition = Mathf.Lerp(racerIndicators[index].transform.localPosition.x, xMin + length * relativeProgress, 0.1f);
			
			racerIndicators[index].SetLocalPositionX(newXPosition);
		}
	}

	public void RemoveRacer(int id) {
		racerIndicators[id].gameObject.SetActive(false);
		activeRacers.Remove(id);
	}
}
