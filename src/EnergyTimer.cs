/*
 * Refills a car's energy, its player hit points, one point per refill period, anchoring the
 * countdown at timerStart so that elapsed wall-clock time is caught up in whole periods. Init must
 * set parent first, since every period and energy value is read from it. StartTimer and
 * RefreshTimer hand TimerFinished to Reinvoke; TimerFinished grants the whole periods that passed
 * and refreshes again. The start tick count round-trips through GetSaveString and LoadFromString.
 */
using System;
using UnityEngine;

public class EnergyTimer : MonoBehaviour
{
	[NonSerialized]
	public CarData parent;
	private DateTime timerStart;

	private bool running;
	public bool IsRunning { get { return running; } }

	private int RefillSeconds { get { return parent.GetFuelRefillTime(); } }
	private int CurrentEnergy { get { return parent.currentHitPointsForPlayer; } }
	private int MaxEnergy { get { return parent.hitPoints.CurrentValue; } }
	private bool EnergyIsFull { get { return parent.HasFullHitpoints(); } }

	public int NextRefillSeconds
	{
		get
		{
			return RefillSeconds - (int)(DateTime.Now - timerStart).TotalSeconds;
		}
		private set
		{
			// Back-dates timerStart so the getter returns the value that was set: with a
			// 300-second period, setting 120 puts timerStart 180 seconds in the past.
			timerStart = DateTime.Now.Subtract(TimeSpan.FromSeconds(RefillSeconds - value));
		}
	}

	public void Init(CarData parent)
	{
		this.parent = parent;
		timerStart = DateTime.Now;
	}

	public void StartTimer()
	{
		if(!running)
		{
			RestartTimer();
		}
		else
		{
			RefreshTimer();
		}
	}

	public void RestartTimer()
	{
		NextRefillSeconds = RefillSeconds;
		this.Reinvoke(TimerFinished, NextRefillSeconds);
		running = true;
		Save();
	}

	public void RefreshTimer()
	{
		//Called when the timer should be active. This will either make sure
		//the timer is running, or that it hasn't timed out.

		if(EnergyIsFull)
		{
			StopTimer();
		}

		else if(NextRefillSeconds < 0)
		{
			TimerFinished();
		}
		else
		{
			// Clamping covers a start time in the future, for example after the clock moved back,
			// which would otherwise give more than one full period.
			int uiRefillSeconds = Mathf.Clamp(NextRefillSeconds, 0, RefillSeconds);
			NextRefillSeconds = uiRefillSeconds;
			this.Reinvoke(TimerFinished, NextRefillSeconds);
			running = true;
		}
	}

	private void TimerFinished()
	{
		int newEnergy = CurrentEnergy;
		// For example, a 300-second period and 650 elapsed seconds give 651, which is two whole
		// periods with 51 left over, so two points are added and the next refill is 249 seconds
		// away.
		int sinceStart = (int)(DateTime.Now - timerStart).TotalSeconds + 1;
		int count = 0;

		for(int refillSeconds = RefillSeconds; sinceStart >= refillSeconds; sinceStart -= refillSeconds)
		{
			count++;
			newEnergy++;
		}

		int modRemainder = sinceStart;

		NextRefillSeconds = RefillSeconds - modRemainder;

		if(count > 0)
		{
			parent.AddHitpoints(count);
		}

		// RefreshTimer then stops the timer if energy is now full, or reschedules the rest of the
		// period.
		RefreshTimer();
		Save();
	}

	public int GetFullRefillTime()
	{
		int totalTime = NextRefillSeconds;
		int energyCount = CurrentEnergy;

		// Stops one short of full because NextRefillSeconds already covers the point in progress:
		// energy 2 of 5, with 100 seconds left and a 300-second period, gives 100 + 300 + 300 =
		// 700.
		while(energyCount < MaxEnergy - 1)
		{
			energyCount++;
			totalTime += RefillSeconds;
		}

		return totalTime;
	}

	public void StopTimer()
	{
		running = false;
		this.CancelInvoke(TimerFinished);
	}

	private void Save()
	{
		parent.Save(true);
	}

	public string GetSaveString()
	{
		return running ? timerStart.Ticks.ToString() : "0";
	}

	public void LoadFromString(string loadedString)
	{
		// Cancels every pending invoke on this component and reschedules nothing, so the timer
		// stays idle until StartTimer or RefreshTimer runs; an empty string leaves the state
		// unchanged, and any text other than 0 must parse as a tick count.
		CancelInvoke();

		if(!string.IsNullOrEmpty(loadedString))
		{
			if(loadedString == "0")
			{
				running = false;
			}
			else
			{
				timerStart = new DateTime(long.Parse(loadedString));
				running = true;
			}
		}
	}
}
