/*
 * Holds one map's configuration and the player's progress on it: unlock state, a play cooldown and
 * its goal. Init links the map to its parent GameModeData and passes the completed-reward
 * multiplier to the goal. Methods that use the parent, such as Save, CanAutoUnlock and GetIndex,
 * need Init to have run first. AppendSaveTo writes the unlock bit, the cooldown end ticks (0 if
 * there is none) and the goal bits, joined by '.', and Load reads them back in that order. Goal
 * results pass through to Goal: GetGoalReward only previews, and CompleteGoal marks steps.
 */
using UnityEngine;
using System;
using System.Text;

public class MapData : MonoBehaviour
{
	private const char separator = '.';
	private const int saveVersion = 1;

	[HideInInspector]
	public GameModeData parent;

	//general info
	public string id;
	public string displayName;
	public int promoOrder;
	public int picID;
	public RaceType raceType;
	public int laps = 1;
	public Goal goal;

	//unlocking
	public bool unlockable;
	public bool isUnlocked;
	public int levelToUnlock;
	public int prevTrophysToUnlock;
	public Price costToUnlock;

	//delays
	private bool hasCooldown;
	/// <summary>
	/// Local time at which the cooldown ends; it is saved as ticks only while hasCooldown is set.
	/// </summary>
	private DateTime delayEndTime;
	public float cooldownInMinutes;
	public Price costToSkipDelay;
	public Price costToPlay;

	//collectables
	public MapBonusDataSet bonusSet;

	//specifics
	public bool isReverse;
	public TrackType track;
	public string startSetPrefabName;
	public string checkpointsPrefabName;
	public float checkpointTimeout = 0;
	public int pathVariant;
	public string movingObjectSetPrefabName;

	public MapAIData mapAIData;

	//tutorial
	public bool showTutorial;


	public int energyCost;


	public int CooldownSeconds
	{
		get
		{
			// Remaining time, clamped to 0 once the end has passed and then floored; for example,
			// 89.7 seconds left reads as 89.
			var secs = Mathf.Clamp((float)(delayEndTime - DateTime.Now).TotalSeconds, 0, Int32.MaxValue);
			return Mathf.FloorToInt(secs);
		}
		// Setting the value restarts the countdown from now; setting 0 makes the end time now.
		set { delayEndTime = DateTime.Now.AddSeconds(value); }
	}
	
	public int CompletionPercent
	{
		get { return goal.completionPercent; }
	}

	public bool HasCooldown
	{
		get { return hasCooldown; }
	}

	public void Init(GameModeData parent)
	{
		this.parent = parent;
		goal.Init(parent.completedRewardMultiplier);
	}

	public void Refresh()
	{
		// Drops the flag once the countdown has run out, so HasCooldown stops reporting it.
		if (HasCooldown && CooldownSeconds <= 0)
		{
			ClearCooldown();
		}
	}

	public Reward GetGoalReward(int achievedValue)
	{
		return goal.GetTotalEarnedReward(achievedValue, false);
	}

	public GoalTrophy GetGoalTrophy(int achievedValue)
	{
		return goal.GetEarnedTrophy(achievedValue);
	}

	public void CompleteGoal(int achievedValue)
	{
		goal.MarkCompleted(achievedValue);
	}

	public int GetCollectableGold()
	{
		return bonusSet.goldBonus.amount;
	}

	public int GetCollectableExp()
	{
		return bonusSet.expBonus.amount;
	}

	public int GetCollectableHitPoints()
	{
		return bonusSet.repairBonus.amount;
	}

	public void StartCooldown()
	{
		if (cooldownInMinutes > 0)
		{
			hasCooldown = true;

			// Converts minutes to whole seconds: 1.5 minutes gives 90.
			CooldownSeconds = ((int) (cooldownInMinutes*60));

			// Saves at once so that the new end time persists.
			Save();
		}
	}

	public void ClearCooldown()
	{
		hasCooldown = false;
		CooldownSeconds = 0;
	}

	public bool CanAutoUnlock()
	{
		int groupTrophyAcquired = parent.GetPrevMapTrophyValue(this);

		// A value of -1 from the parent unlocks the map without a check; otherwise the previous
		// map's trophy value must reach prevTrophysToUnlock.
		return groupTrophyAcquired == -1 ? true : prevTrophysToUnlock <= groupTrophyAcquired;
	}

	public void Unlock()
	{
		isUnlocked = true;
		// Reports the unlock before the state is saved.
		SwrveUserProperties.MapUnlocked(this);
		Save();
	}

	public void Save()
	{
		parent.Save();
	}

	public void Load(string dataString, int loadVersion)
	{
		string[] data = dataString.Split(separator);

		isUnlocked = data[0] == "1";

		// A saved "0" means there was no cooldown. Otherwise the stored ticks are restored, and
		// the cooldown counts only if it still ends in the future, so one that expired between
		// sessions is dropped.
		if (data[1] == "0")
		{
			delayEndTime = DateTime.Now;
			hasCooldown = false;
		}
		else
		{
			delayEndTime = new DateTime(Int64.Parse(data[1]));
			hasCooldown = delayEndTime > DateTime.Now;
		}

		goal.Load(data[2]);
	}

	public System.Text.StringBuilder AppendSaveTo(System.Text.StringBuilder builder)
	{
		builder.Append(isUnlocked.ToBit()).Append(separator);
		// Writing 0 while no cooldown is active matches the "0" check in Load, so a stale end time
		// is never saved.
		builder.Append(hasCooldown ? delayEndTime.Ticks : 0).Append(separator);
		goal.AppendSaveTo(builder);

		return builder;
	}
	
	public bool IsGoldTrophyAcquired()
	{
		return goal.GetTrophy() == GoalTrophy.Gold;
	}

	/// <summary>
	/// Maps trophies to 3, 2, 1 and 0; GetTrophyByValue reverses this, and any unknown value gives
	/// None.
	/// </summary>
	public int GetAcquiredTrophyValue()
	{
		switch (goal.GetTrophy())
		{
			case GoalTrophy.Gold:
				return 3;
			case GoalTrophy.Silver:
				return 2;
			case GoalTrophy.Bronze:
				return 1;
			case GoalTrophy.None:
				return 0;
			default:
				return 0;
		}
	}

	public GoalTrophy GetTrophyByValue(int trophyVal)
	{
		switch (trophyVal)
		{
			case 3:
				return GoalTrophy.Gold;
			case 2:
				return GoalTrophy.Silver;
			case 1:
				return GoalTrophy.Bronze;
			case 0:
				return GoalTrophy.None;
			default:
				return GoalTrophy.None;
		}
	}

	public GoalTrophy GetPrevMapRequiredTrophy()
	{
		return GetTrophyByValue(parent.GetPrevMapTrophyValue(this));
	}
	
	public bool HasMovingObjects()
	{
		return !String.IsNullOrEmpty(movingObjectSetPrefabName);
	}

	public int GetIndex()
	{
		return parent.GetMapIndex(this);
	}

	public bool HasBonuses()
	{
		return !String.IsNullOrEmpty(bonusSet.bonusSetPrefabName);
	}

	public bool HasStartSet()
	{
		return !String.IsNullOrEmpty(startSetPrefabName);
	}
}
