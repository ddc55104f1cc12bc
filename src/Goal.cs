/*
 * Tracks a race goal made of ordered steps, each with a threshold value, a reward, a completion
 * flag and a trophy, and turns a race result into rewards, trophies and a completion percent. Init
 * sets the comparison direction and the reward multiplier, and must run before any result is
 * checked. Each result check compares the achieved value with every step's threshold; the methods
 * that mark steps completed then recompute completionPercent. Completion flags are saved as one
 * bit per step and restored by Load.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Goal
{
	[System.Serializable]
	public class GoalStep
	{
		public int value;
		public Reward reward;
		public bool completed;
		public GoalTrophy trophy;
	}

	//misc
	public GoalType type;
	/// <summary>
	/// True only for Checkpoints goals, where a result meets a step when it is at least the step
	/// value; for every other type it must be at most the step value. Stays false until Init runs.
	/// </summary>
	private bool countingUpwards;

	//save/load
	public GoalStep[] steps;

	//display
	public int completionPercent;

	//reward multiplier
	private float completedRewardMultiplier;


	public Goal(GoalType type, GoalStep[] steps)
	{
		this.type = type;
		this.steps = steps;
	}

	public void Init()
	{
		countingUpwards = type == GoalType.Checkpoints;
	}

	public void Init(float rewardMult)
	{
		Init();
		completedRewardMultiplier = rewardMult;
	}

	public int TotalSteps
	{
		get { return steps.Length; }
	}

	public void CalcPercent()
	{
		int completedSteps = 0;

		for (int i = 0; i < steps.Length; i++)
		{
			if (steps[i].completed)
			{
				completedSteps++;
			}
		}

		// Example: 2 of 3 steps completed gives 2 / 3.0 * 100 = 66.67, rounded to 67.
		completionPercent = Mathf.RoundToInt(completedSteps / (float)steps.Length * 100);
	}

	public Reward GetTotalNotEarnedReward()
	{
		Reward totalReward = new Reward();

		for (int i = 0; i < steps.Length; i++)
		{
			if (!steps[i].completed)
			{
				totalReward += steps[i].reward;
			}
			else
			{
				totalReward += (steps[i].reward * completedRewardMultiplier);
			}
		}

		return totalReward;
	}

	/// <summary>
	/// Sums the rewards of every step the value meets: new steps give their full reward and already
	/// completed ones are scaled by completedRewardMultiplier. With markCompleted false nothing
	/// changes, so the call only previews.
	/// </summary>
	public Reward GetTotalEarnedReward(int achievedValue, bool markCompleted = true)
	{
		Reward reward = new Reward();

		for (int i = 0; i < steps.Length; i++)
		{
			if (CheckAchievedValue(achievedValue, steps[i].value))
			{
				if (!steps[i].completed)
				{
					reward += steps[i].reward;

					if (markCompleted)
					{
						steps[i].completed = true;
					}
				}
				else
				{
					reward += (steps[i].reward * completedRewardMultiplier);
				}
			}
		}

		if (markCompleted)
		{
			CalcPercent();
		}

		return reward;
	}

	public GoalTrophy GetEarnedTrophy(int achievedValue)
	{
		for (int i = 0; i < steps.Length; i++)
		{
			// The first step in array order that the value meets decides the trophy, so the order
			// of steps matters.
			if (CheckAchievedValue(achievedValue, steps[i].value))
			{
				return steps[i].trophy;
			}
		}
		
		return GoalTrophy.None;
	}

	/// <summary>
	/// Unlike GetTotalEarnedReward, returns a separate copy for each newly met step and skips
	/// completed ones.
	/// </summary>
	public Reward[] GetEarnedRewards(int achievedValue, bool markCompleted = true)
	{
		List<Reward> rewards = new List<Reward>();

		for (int i = 0; i < steps.Length; i++)
		{
			if (!steps[i].completed && CheckAchievedValue(achievedValue, steps[i].value))
			{
				rewards.Add(steps[i].reward.Copy());
				if (markCompleted)
				{
					steps[i].completed = true;
				}
			}
		}

		if (markCompleted)
		{
			CalcPercent();
		}

		return rewards.ToArray();
	}

	public void MarkCompleted(int achievedValue)
	{
		for (int i = 0; i < steps.Length; i++)
		{
			if (!steps[i].completed && CheckAchievedValue(achievedValue, steps[i].value))
			{
				steps[i].completed = true;
			}
		}

		CalcPercent();
	}

	private bool CheckAchievedValue(int achievedValue, int stepValue)
	{
		if (countingUpwards)
		{
			return achievedValue >= stepValue;
		}
		else
		{
			return achievedValue <= stepValue;
		}
	}

	public System.Text.StringBuilder AppendSaveTo(System.Text.StringBuilder builder)
	{
		for (int i = 0; i < steps.Length; i++)
		{
			builder.Append(steps[i].completed.ToBit());
		}

		return builder;
	}

	public void Load(string dataString)
	{
		bool[] data = Helper.ParseStringToBoolArray(dataString);

		// When the saved bit count differs from the step count, three saved bits are cut down to
		// the first, and any other count is widened to three copies of the first bit. The loop
		// below then copies only as many bits as both arrays hold.
		if (data.Length != steps.Length)
		{
			if (data.Length == 3)
			{
				bool[] newData = new bool[1];
				newData[0] = data[0];
				data = newData;
			}
			else
			{
				bool[] newData = new bool[3];
				newData[0] = newData[1] = newData[2] = data[0];
				data = newData;
			}
		}

		for (int i = 0; i < data.Length && i < steps.Length; i++)
		{
			steps[i].completed = data[i];
		}

		CalcPercent();
	}
	
	public GoalTrophy GetTrophy()
	{
		switch (type)
		{
			case GoalType.Position:
			case GoalType.Checkpoints:
				// Expects at least three steps, ordered gold, silver, bronze; the best completed
				// step wins.
				if (steps[0].completed)
				{
					return GoalTrophy.Gold;
				}
				else if (steps[1].completed)
				{
					return GoalTrophy.Silver;
				}
				else if (steps[2].completed)
				{
					return GoalTrophy.Bronze;
				}
				else
				{
					return GoalTrophy.None;
				}
			case GoalType.DuelWin:
				if (steps[0].completed)
				{
					return GoalTrophy.Gold;
				}
				else
				{
					return GoalTrophy.None;
				}
			default:
				return GoalTrophy.None;
		}
	}
}
