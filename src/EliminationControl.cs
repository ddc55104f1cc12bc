using System;
using UnityEngine;

/// <summary>
/// Elimination races: every stepTime seconds the last racer is out, until one is left or the
/// player is out.
/// </summary>
public class EliminationControl : MonoBehaviour
{
	public static event Action<int> EliminationStepStarted;

	public int stepTime = 15;
	public RaceProgressBar progressBar;

	public void StartStep()
	{
		if (EliminationStepStarted != null)
		{
			EliminationStepStarted(stepTime);
		}
		this.Invoke(Eliminate, stepTime);
	}

	void Eliminate()
	{
		TrackController track = TrackController.instance;
		int last = track.GetLastRacer();
		progressBar.RemoveRacer(last);
		track.RemoveRacer(last, false);
		if (track.IsRunning)
		{
			StartStep();
		}
	}
}
