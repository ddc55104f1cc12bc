/*
 * Describes one upgradable car property as five parallel per-level arrays of values, costs,
 * upgrade times, skip costs and power, all indexed by currLevel. The "next" getters clamp their
 * index, so at the top level they repeat the last entry instead of running past the array. Timing
 * works in steps: StartUpgrade stamps an end time, IsUpgradeFinishPending reports when it has
 * passed, and FinishUpgrade then raises the level. AppendTo writes the level and the end time into
 * a save string, and Load reads that string back.
 */
using System;
using System.Text;
using UnityEngine;
using System.Linq;

[Serializable]
public class DataProperty : IAppendable
{
	/// <summary>
	/// Separates the level from the end-time ticks in the save string, for example "3|0".
	/// </summary>
	private const char saveSeparator = '|';

	/// <summary>
	/// Prices to level up this property
	/// </summary>
	public Price[] levelCosts = new Price[1];
	/// <summary>
	/// Various values of this property
	/// </summary>
	public int[] levelValues = new int[1];
	/// <summary>
	/// Time in seconds to spend upgrading
	/// </summary>
	public int[] levelUpgradeTimes = new int[1];
	/// <summary>
	/// Price to skip upgrading this property to a higher level
	/// </summary>
	public Price[] levelUpgradeSkipCosts = new Price[1];
	/// <summary>
	/// Individual effect in upgrading to that level
	/// </summary>
	public int[] levelPower = new int[1];

	public int currLevel;
	private bool isUpgrading;
	/// <summary>
	/// Holds a real end time only while isUpgrading is set. Otherwise it is set to the current
	/// time, so UpgradeSecondsLeft reads 0.
	/// </summary>
	private DateTime upgradeEndTime;

	#region Level Properties
	public bool HasLevels
	{
		// A single entry means the property can't be upgraded.
		get { return levelValues.Length > 1;}
	}

	public bool HasNextLevel
	{
		get { return currLevel + 1 < levelValues.Length;}
	}

	public int LevelCount
	{
		get { return levelValues.Length; }
	}
	#endregion

	#region Value Properties
	public int CurrentValue
	{
		// The clamp handles a currLevel outside the array: with 3 values and currLevel 5, it
		// returns levelValues[2].
		get { return levelValues[Mathf.Clamp(currLevel, 0, levelValues.Length - 1)]; }
	}

	public float CurrentFloatValue
	{
		// Divides by Factor and rounds to two decimals. With a value of 125 and a Factor of 100,
		// this gives 1.25.
		get { return RoundToCentesimal(levelValues[currLevel] / Factor); }
	}

	public int CurrentPower
	{
		get{ return levelPower[Mathf.Clamp(currLevel, 0, levelPower.Length - 1)];}
	}

	public int NextValue
	{
		// At the last level the clamp repeats the current entry: with 3 values and currLevel 2,
		// this reads index 2.
		get {return levelValues[Mathf.Clamp(currLevel + 1, 0, levelValues.Length - 1)]; }
	}

	public float NextFloatValue
	{
		get {return RoundToCentesimal(levelValues[Mathf.Clamp(currLevel + 1, 0, levelValues.Length - 1)] / Factor); }
	}

	public int MaxValue
	{
		get { return levelValues[levelValues.Length - 1]; }
	}

	public float MaxFloatValue
	{
		get { return RoundToCentesimal(levelValues[levelValues.Length - 1] / Factor); }
	}

	public int MaxPower
	{
		get{ return levelPower[levelPower.Length - 1];}
	}

	#endregion

	#region Next Properties
	public Price NextPrice
	{
		get { return levelCosts[Mathf.Clamp(currLevel + 1, 0, levelCosts.Length - 1)]; }
	}
	public Price NextSkipPrice
	{
		get { return levelUpgradeSkipCosts[Mathf.Clamp(currLevel + 1, 0, levelUpgradeSkipCosts.Length - 1)];}
	}
	public int NextDelay
	{
		get { return levelUpgradeTimes[Mathf.Clamp(currLevel + 1, 0, levelUpgradeTimes.Length - 1)];}
	}
	public int NextPower
	{
		get { return levelPower[Mathf.Clamp(currLevel + 1, 0, levelPower.Length - 1)];}
	}

	#endregion

	#region Progress

	public float Progress
	{
		// Dividing by at least 1 avoids a division by zero when there is only one level. With 5
		// levels and currLevel 2, this gives 2/4 = 0.5.
		get { return (float)currLevel / Mathf.Max(levelValues.Length - 1, 1);}
	}
	public float NextProgress
	{
		get { return Mathf.Clamp01((float)(currLevel + 1) / Mathf.Max(levelValues.Length - 1, 1));}
	}

	#endregion

	#region Text

	public float ParamToCurrentFactor(float param)
	{
		// Float division: a param of 50 against a CurrentValue of 200 gives 0.25.
		return param / CurrentValue;
	}

	protected float RoundToCentesimal(float val)
	{
		// Rounds to two decimals: 1.236 becomes 124, which gives 1.24.
		return Mathf.RoundToInt(val * 100) / 100.0f;
	}

	public virtual string ParamToCurrentString(int param, string suffix = null)
	{
		// A null suffix adds nothing. A param of 3 with suffix "s" and CurrentValue 5 gives
		// "3s/5s".
		return param + suffix + "/" + CurrentValue + suffix;
	}

	public virtual string ParamToNextString(int param, string suffix = null)
	{
		return param + suffix + "/" + NextValue + suffix;
	}

	public virtual string CurrentToMaxString(string suffix = null)
	{
		return CurrentValue + "/" + MaxValue + suffix;
	}

	public virtual string ValueString(string suffix = null)
	{
		return CurrentValue + suffix;
	}
	
	public virtual string NextValueString(string suffix = null)
	{
		return NextValue + suffix;
	}

	public virtual string MaxValueString(string suffix = null)
	{
		return MaxValue + suffix;
	}

	/// <summary>
	/// Factor to use for display purposes of the property
	/// </summary>
	/// <value>The factor.</value>
	protected virtual float Factor
	{
		get { return 1f; }
	}

	#endregion

	#region Specific

	public int GetValueForLevel(int level)
	{
		return levelValues[level];
	}

	public float GetFloatValueForLevel(int level)
	{
		// Unlike the Float properties, this result is not rounded and the level is not clamped.
		return levelValues[level] / Factor;
	}

	public int GetPowerForLevel(int level)
	{
		return levelPower[level];
	}

	#endregion


	#region Upgrade timing

	public void StartUpgrade()
	{
		isUpgrading = true;
		// The delay is the next level's upgrade time, measured on the local clock. The level
		// itself only rises when FinishUpgrade is called.
		upgradeEndTime = DateTime.Now.AddSeconds(NextDelay);
	}

	/// <summary>
	/// Finishes upgrade, can be when time countdown ends or when user pays the 'finish now' fee.
	/// </summary>
	public void FinishUpgrade()
	{
		isUpgrading = false;
		upgradeEndTime = DateTime.Now;
		currLevel++;
	}

	/// <summary>
	/// Calling this function is identical to calling FinishUpgrade() a few times, could be useful as cheat
	/// </summary>
	public void FullUpgrade()
	{
		isUpgrading = false;
		upgradeEndTime = DateTime.Now;
		currLevel = levelValues.Length - 1;
	}

	/// <summary>
	/// Seconds left until upgrade process is finished
	/// </summary>
	/// <value>The upgrade seconds left.</value>
	public int UpgradeSecondsLeft
	{
		// Once the end time has passed, the negative remainder clamps to 0, and whole seconds are
		// taken by flooring.
		get { return Mathf.FloorToInt(Mathf.Clamp( (float)(upgradeEndTime - DateTime.Now).TotalSeconds, 0, int.MaxValue)); }
	}

	public bool IsUpgrading()
	{
		return isUpgrading;
	}

	public bool IsUpgradeFinishPending()
	{
		// Nothing here finishes the upgrade by itself. This only reports that the end time has
		// passed while an upgrade is running, and FinishUpgrade still has to be called.
		return isUpgrading && !(UpgradeSecondsLeft > 0);
	}

	#endregion

	protected void Resize(int size)
	{
		// All five arrays are resized together so they stay parallel. Array.Resize cuts entries
		// off or pads with default values.
		if(size != LevelCount)
		{
			Array.Resize(ref levelCosts, size);
			Array.Resize(ref levelValues, size);
			Array.Resize(ref levelUpgradeTimes, size);
			Array.Resize(ref levelUpgradeSkipCosts, size);
			Array.Resize(ref levelPower, size);
		}
	}

	public StringBuilder AppendTo(StringBuilder builder)
	{
		builder.Append(currLevel).Append(saveSeparator);
    	// Writing 0 ticks marks "not upgrading", and Load reads it back that way.
    	builder.Append(isUpgrading ? upgradeEndTime.Ticks : 0);
    	return builder;
	}

	public void Load(string saveString)
	{
		// Expects the two fields that AppendTo writes.
		string[] saveData = saveString.Split(saveSeparator);

		currLevel = int.Parse(saveData[0]);
		// Any second field other than "0" is read as ticks for a pending end time.
		isUpgrading = saveData[1] != "0";
		if(isUpgrading)
		{
			upgradeEndTime = new DateTime(long.Parse(saveData[1]));
		}
		else
		{
			upgradeEndTime = DateTime.Now;
		}
	}
}
