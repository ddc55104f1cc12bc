/*
 * Describes a car's nitro as upgradeable speed and tank-count properties plus a tank duration, and
 * produces NitroParams from current levels, given upgrade levels, or a split of a total count.
 * Only maxSpeed and tanks are saved, upgraded and counted; timePerTank always uses its current
 * value. Save strings join the two with a period, in the order Load reads them.
 */
using System.Text;
using UnityEngine;

public struct NitroParams
{
	public float maxSpeed;
	public int tanks;
	public float timePerTank;

	public NitroParams(float maxSpeed, int tanks, float timePerTank)
	{
		// Uses the same scaling as the drivetrain but with 1.1 instead of 1.05, so 175 gives 22.
		this.maxSpeed = (maxSpeed * 0.2f / 1.75f) * 1.1f;
		this.tanks = tanks;
		this.timePerTank = timePerTank;
	}
}

[System.Serializable]
public class NitroData : System.Text.IAppendable
{
	private const char saveSeparator = '.';

	public FloatDataProperty maxSpeed = new FloatDataProperty();
	public IntDataProperty tanks = new IntDataProperty();
	public FloatDataProperty timePerTank = new FloatDataProperty();

	public void Load(string dataString, int dataVersion)
	{
		string[] separated = dataString.Split(saveSeparator);
		maxSpeed.Load(separated[0]);
		tanks.Load(separated[1]);
	}

	public StringBuilder AppendTo(StringBuilder builder)
	{
		builder.AppendExtended(maxSpeed).Append(saveSeparator);
		builder.AppendExtended(tanks);
		return builder;
	}

	public NitroParams GetCurrentParams()
	{
		return new NitroParams(maxSpeed.CurrentFloatValue, tanks.CurrentValue, timePerTank.CurrentFloatValue);
	}

	public NitroParams GetParams(CarUpgradeLevels upgradeLevels)
	{
		return new NitroParams(maxSpeed.GetFloatValueForLevel(upgradeLevels.nitroPower), tanks.GetValueForLevel(upgradeLevels.nitroTanks), timePerTank.CurrentFloatValue);
	}

	public NitroParams GetRandomParams(int upgradeCount)
	{
		// An odd total gives the extra level to tanks: 3 gives power level 1 and tanks level 2.
		int first = upgradeCount / 2;
		return new NitroParams(maxSpeed.GetFloatValueForLevel(first), tanks.GetValueForLevel(upgradeCount - first), timePerTank.CurrentFloatValue);
	}

	public bool CheckUpgrades()
	{
		// Taken before either FinishUpgrade call, so it reports what was pending on entry.
		bool upgradesFinished = maxSpeed.IsUpgradeFinishPending()
			|| tanks.IsUpgradeFinishPending();

		if(maxSpeed.IsUpgradeFinishPending())
		{
			maxSpeed.FinishUpgrade();
		}
		if(tanks.IsUpgradeFinishPending())
		{
			tanks.FinishUpgrade();
		}

		return upgradesFinished;
	}

	public int LongestUpgradeDelay
	{
		get
		{
			return Mathf.Max(maxSpeed.UpgradeSecondsLeft, tanks.UpgradeSecondsLeft);
		}
	}

	public bool IsFullyUpgraded()
	{
		return !maxSpeed.HasNextLevel && !tanks.HasNextLevel;
	}

	public int GetUpgradeCount()
	{
		return maxSpeed.currLevel + tanks.currLevel;
	}

	public int GetUpgradeCount(bool withUpgraded)
	{
		// An upgrade in progress counts as one extra level only when withUpgraded is true.
		return (maxSpeed.IsUpgrading() && withUpgraded ? maxSpeed.currLevel + 1 : maxSpeed.currLevel)
			+ (tanks.IsUpgrading() && withUpgraded ? tanks.currLevel + 1 : tanks.currLevel);
	}

	public int GetMaxUpgradeCount()
	{
		return maxSpeed.LevelCount + tanks.LevelCount;
	}
}
