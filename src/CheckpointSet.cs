/*
 * Tracks the player through an ordered ring of checkpoints over several laps. Init must supply the
 * player, laps, timeout and display before StartRace. Update then tests only the next checkpoint
 * each frame, and every pass restarts the timeout. Finishing all passes, or missing a checkpoint,
 * writes the pass count into the player's result and ends the race.
 */
using System;
using UnityEngine;

/// <summary>
/// The checkpoints of a checkpoint race, passed in order once per lap. Each must be reached within
/// the timeout; a miss ends the race.
/// </summary>
public class CheckpointSet : MonoBehaviour
{
	const string checkpointSetDirPath = "TrackLayouts/Checkpoints/";

	public static event Action<int> CheckpointsChangedEvent;

	public Checkpoint[] checkpoints;

	private Transform player;
	private int laps;
	private float timeout;
	private CheckpointCountdownDisplay countdownDisplay;
	private int passedCount;
	private bool running;

	public int Count
	{
		// Total passes needed: 5 checkpoints over 3 laps give 15.
		get { return checkpoints.Length * laps; }
	}

	public static CheckpointSet Create(string prefabName)
	{
		return CreationHelper.Spawn<CheckpointSet>(checkpointSetDirPath + prefabName, Vector3.zero);
	}

	public void Init(Transform player, int laps, float timeout, CheckpointCountdownDisplay countdownDisplay)
	{
		this.player = player;
		this.laps = laps;
		this.timeout = timeout;
		this.countdownDisplay = countdownDisplay;
	}

	public void StartRace()
	{
		running = true;
		StartTimer();
	}

	void StartTimer()
	{
		countdownDisplay.CountdownFrom((int)timeout);
		this.Reinvoke(Missed, timeout);
	}

	void Update()
	{
		// The modulo wraps back to the first checkpoint on each new lap. For example, pass 7 of a
		// 5-checkpoint set tests index 2.
		if (running && checkpoints[passedCount % checkpoints.Length].IsPassedBy(player.position))
		{
			Checkpoint.Pass(passedCount, true);
			passedCount++;
			if (CheckpointsChangedEvent != null)
			{
				CheckpointsChangedEvent(passedCount);
			}
			if (passedCount == Count)
			{
				Finish();
			}
			else
			{
				StartTimer();
			}
		}
	}

	void Missed()
	{
		Checkpoint.Pass(passedCount, false);
		Finish();
	}

	void Finish()
	{
		running = false;
		// The pending timeout is cancelled so that Missed cannot run after the race has ended.
		this.CancelInvoke(Missed);
		RaceData.current.racerResults[0].otherGoalCount = passedCount;
		TrackController.instance.EndRace();
	}
}
