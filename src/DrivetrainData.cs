/*
 * Describes a car's drivetrain as upgradeable properties and turns them into DrivetrainParams for
 * driving, using current levels, given upgrade levels, or a split of a total upgrade count. Only
 * maxSpeed and accelTime are saved, finished or counted as upgrades; reverse, brake and steering
 * always use their current values. Save strings hold those two properties joined by a period, and
 * Load reads them back in the same order.
 */
using System.Text;
using UnityEngine;

public struct DrivetrainParams
{
	public float maxSpeed;
	public float accelPower;
	public float revPower;
	public float brakePower;
	public float steeringAngle;
	public DrivetrainType type;
	public float driftThreshold;
	public float driftMaxSteerFactor;
	public float driftSpeedReductionFactor;

	public float driftThesholdAI;
	public float driftMaxSteerFactorAI;
	public float driftSpeedReductionFactorAI;

	public DrivetrainParams(float maxSpeed, float accelTime, float revPower, float brakePower, float steeringAngle, DrivetrainType type, float driftThreshold, float driftMaxSteerFactor, float driftSpeedReductionFactor)
	{
		// Scales the raw speed value: 175 gives 175 * 0.2 / 1.75 * 1.05 = 21.
		this.maxSpeed = (maxSpeed * 0.2f / 1.75f) * 1.05f;
		// Power is inverse to the acceleration time, so a time of 4 gives 5 and a time of 2 gives
		// 10.
		this.accelPower = 20 / accelTime;
		this.revPower = revPower;
		this.brakePower = brakePower;
		this.steeringAngle = steeringAngle;
		this.type = type;
		this.driftThreshold = driftThreshold;
		this.driftMaxSteerFactor = driftMaxSteerFactor;
		this.driftSpeedReductionFactor = driftSpeedReductionFactor;

		// The AI drift values are fixed here and are not taken from the constructor arguments.
		this.driftThesholdAI = 0.5f;
		this.driftMaxSteerFactorAI = 1.5f;
		this.driftSpeedReductionFactorAI = 0.2f;
	}
}

[System.Serializable]
public class DrivetrainData : System.Text.IAppendable
{
	private const char saveSeparator = '.';

	public DrivetrainType type;

	public FloatDataProperty maxSpeed = new FloatDataProperty();
	public FloatDataProperty accelTime = new FloatDataProperty();
	public FloatDataProperty revPower = new FloatDataProperty();
	public FloatDataProperty brakePower = new FloatDataProperty();
	public FloatDataProperty steeringAngle = new FloatDataProperty();

	public float driftThreshold = 0.5f;
	public float driftMaxSteerFactor = 1.5f;
	public float driftSpeedReductionFactor = 0.2f;

	public void Load(string dataString, int dataVersion)
	{
		// Expects at least two period-separated parts, maxSpeed first and accelTime second,
		// matching the order AppendTo writes.
		string[] separated = dataString.Split(saveSeparator);
		maxSpeed.Load(separated[0]);
		accelTime.Load(separated[1]);
	}

	public StringBuilder AppendTo(StringBuilder builder)
	{
		builder.AppendExtended(maxSpeed).Append(saveSeparator);
		builder.AppendExtended(accelTime);
		return builder;
	}

	public DrivetrainParams GetCurrentParams()
	{
		return new DrivetrainParams(maxSpeed.CurrentFloatValue, accelTime.CurrentFloatValue, revPower.CurrentFloatValue, brakePower.CurrentFloatValue, steeringAngle.CurrentFloatValue, type, driftThreshold, driftMaxSteerFactor, driftSpeedReductionFactor);
	}

	public DrivetrainParams GetParams(CarUpgradeLevels upgradeLevels)
	{
		return new DrivetrainParams(maxSpeed.GetFloatValueForLevel(upgradeLevels.speed), accelTime.GetFloatValueForLevel(upgradeLevels.accel), revPower.CurrentFloatValue, brakePower.CurrentFloatValue, steeringAngle.CurrentFloatValue, type, driftThreshold, driftMaxSteerFactor, driftSpeedReductionFactor);
	}

	public DrivetrainParams GetRandomParams(int upgradeCount)
	{
		// Splits the total between speed and acceleration, with any odd level going to
		// acceleration: 5 gives speed level 2 and accel level 3.
		int first = upgradeCount / 2;
		return new DrivetrainParams(maxSpeed.GetFloatValueForLevel(first), accelTime.GetFloatValueForLevel(upgradeCount - first), revPower.CurrentFloatValue, brakePower.CurrentFloatValue, steeringAngle.CurrentFloatValue, type, driftThreshold, driftMaxSteerFactor, driftSpeedReductionFactor);
	}

	public bool CheckUpgrades()
	{
		// The flag is taken before either FinishUpgrade call, so it reports what was pending on
		// entry.
		bool upgradesFinished = maxSpeed.IsUpgradeFinishPending()
			|| accelTime.IsUpgradeFinishPending();

		if(maxSpeed.IsUpgradeFinishPending())
		{
			maxSpeed.FinishUpgrade();
		}
		if(accelTime.IsUpgradeFinishPending())
		{
			accelTime.FinishUpgrade();
		}

		return upgradesFinished;
	}

	public int LongestUpgradeDelay
	{
		get
		{
			return Mathf.Max(maxSpeed.UpgradeSecondsLeft, accelTime.UpgradeSecondsLeft);
		}
	}

	public bool IsFullyUpgraded()
	{
		return !maxSpeed.HasNextLevel && !accelTime.HasNextLevel;
	}

	public int GetUpgradeCount()
	{
		return maxSpeed.currLevel + accelTime.currLevel;
	}

	public int GetUpgradeCount(bool withUpgraded)
	{
		// With withUpgraded true, an upgrade in progress counts as its target level: speed at
		// level 2 and upgrading, plus accel at level 1, gives 4 instead of 3.
		return (maxSpeed.IsUpgrading() && withUpgraded ? maxSpeed.currLevel + 1 : maxSpeed.currLevel)
			+ (accelTime.IsUpgrading() && withUpgraded ? accelTime.currLevel + 1 : accelTime.currLevel);
	}

	public int GetMaxUpgradeCount()
	{
		return maxSpeed.LevelCount + accelTime.LevelCount;
	}
}
