/*
 * Keeps one car's content values, which DataLoader fills, beside the player's state with that car,
 * and turns them into the CarParams a race uses. Save writes the state to PlayerPrefs under
 * saveKey as one separated string, and Load reads it back in the same field order. Load ends in
 * Refresh, which also runs later to finish upgrades and repairs whose time is up. Fuel is stored
 * as currentHitPointsForPlayer, capped by the hit point stat, and the EnergyTimer component
 * refills it while the tank is not full. Every state change saves at once, and buying a car also
 * tells the promo pack manager.
 */
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// One car of the roster: content filled by DataLoader, and the player's progress with it (owned,
/// upgrades, fuel as hit points, repair) saved in PlayerPrefs under saveKey.
/// </summary>
public class CarData : MonoBehaviour
{
	/// <summary>
	/// Splits the saved fields: version, owned, unlocked, drivetrain, nitro, fuel level, fuel
	/// left, fuel timer, repair end ticks and infinite energy, e.g. "1,1,1,2|0.1|0,0|0.0|0,0|0,4,0,0,0".
	/// </summary>
	private const char separator = ',';
	private const int saveVersion = 1;

	public string id;
	public int order;
	public string displayName;
	public CarModel model;
	public int basePower;
	public Price buyCost = new Price();
	public string prefabPath;
	public string saveKey;
	public string purchaseId;
	public string upgradePurchaseId;
	public bool disableAdsWhenPurchasedViaIAP;
	public bool disableAdsWhenUpgradedViaIAP;

	public int levelToUnlock;
	public bool isUnlocked;

	public DrivetrainData dtData = new DrivetrainData();
	public NitroData nitroData = new NitroData();
	public IntDataProperty hitPoints = new IntDataProperty();
	public ExtraFuelData[] extraFuelData = new ExtraFuelData[0];
	public bool lastUpgradeIsInfiniteEnergy;
	public int currentHitPointsForPlayer;
	public EnergyTimer energyTimer;

	private bool isOwned;
	private bool hasInfiniteEnergy;
	private bool isRepairing;
	private DateTime repairEndTime;

	/// <summary>
	/// The timer has to exist and be initialized before any Save or Load, because both read and
	/// write its save string.
	/// </summary>
	void Awake()
	{
		if (!energyTimer)
		{
			energyTimer = gameObject.AddComponent<EnergyTimer>();
		}
		energyTimer.Init(this);
	}

	public bool IsOwned
	{
		get { return isOwned; }
	}

	public void Buy()
	{
		isOwned = true;
		isUnlocked = true;
		Save(true);
		DataManager.Instance.promoPackManager.CarBought(id);
	}

	public void Unlock()
	{
		isUnlocked = true;
		Save(true);
	}

	public bool CanAutoUnlock(int level)
	{
		return level >= levelToUnlock;
	}

	#region Stats

	/// <summary>
	/// Any stat type without a case, hit points included, falls through to the hit point property.
	/// </summary>
	public DataProperty GetProperty(CarStatType statType)
	{
		switch (statType)
		{
			case CarStatType.MaxSpeed:
				return dtData.maxSpeed;
			case CarStatType.Acceleration:
				return dtData.accelTime;
			case CarStatType.NitroSpeed:
				return nitroData.maxSpeed;
			case CarStatType.NitroAmount:
				return nitroData.tanks;
		}
		return hitPoints;
	}

	public int GetCurrentPower()
	{
		return basePower + dtData.maxSpeed.CurrentPower + dtData.accelTime.CurrentPower + nitroData.maxSpeed.CurrentPower
			+ nitroData.tanks.CurrentPower + hitPoints.CurrentPower;
	}

	public bool IsFullyUpgraded()
	{
		return dtData.IsFullyUpgraded() && nitroData.IsFullyUpgraded() && !hitPoints.HasNextLevel;
	}

	public void UpgradeToMax()
	{
		dtData.maxSpeed.FullUpgrade();
		dtData.accelTime.FullUpgrade();
		nitroData.maxSpeed.FullUpgrade();
		nitroData.tanks.FullUpgrade();
		hitPoints.FullUpgrade();
		SetPlayerHPToMax();
	}

	/// <summary>
	/// Comparing the property with hitPoints is a reference check; it is needed because a new fuel
	/// level must refill the tank, and SetPlayerHPToMax saves as well.
	/// </summary>
	public void ForceUpgrade(CarStatType statType, int level)
	{
		DataProperty property = GetProperty(statType);
		property.currLevel = level;
		if (property == hitPoints)
		{
			SetPlayerHPToMax();
		}
		else
		{
			Save(true);
		}
	}

	public bool HasUpgradeDelay()
	{
		return LongestUpgradeDelay > 0;
	}

	public int LongestUpgradeDelay
	{
		get { return Mathf.Max(Mathf.Max(dtData.LongestUpgradeDelay, nitroData.LongestUpgradeDelay), hitPoints.UpgradeSecondsLeft); }
	}

	#endregion

	#region Race params

	public CarParams GetCurrentParams()
	{
		CarUpgradeLevels levels = new CarUpgradeLevels();
		levels.hp = hitPoints.currLevel;
		levels.speed = dtData.maxSpeed.currLevel;
		levels.accel = dtData.accelTime.currLevel;
		levels.nitroPower = nitroData.maxSpeed.currLevel;
		levels.nitroTanks = nitroData.tanks.currLevel;
		return GetParams(levels);
	}

	/// <summary>
	/// Any count from 0 to twice the top level, spread as DrivetrainData.GetRandomParams does.
	/// </summary>
	public CarParams GetRandomParams()
	{
		// Counts are split by the GetRandomParams overload below.
		return GetRandomParams(UnityEngine.Random.Range(0, dtData.GetMaxUpgradeCount() - 1));
	}

	/// <summary>
	/// Half goes to speed and nitro power, and the rest to acceleration and nitro tanks. For
	/// example, 5 gives first = 2, so speed and nitro power are 2 and acceleration and tanks are 3,
	/// for an upgradeCount of 10. The hp level keeps the value a new CarUpgradeLevels starts with.
	/// </summary>
	public CarParams GetRandomParams(int upgradeCount)
	{
		int first = upgradeCount / 2;
		CarUpgradeLevels levels = new CarUpgradeLevels();
		levels.speed = levels.nitroPower = first;
		levels.accel = levels.nitroTanks = upgradeCount - first;
		return GetParams(levels);
	}

	/// <summary>
	/// Power adds each stat's power at its given level to basePower. Only the hit point value
	/// itself is read here; drivetrain and nitro parts come from their own data.
	/// </summary>
	public CarParams GetParams(CarUpgradeLevels levels)
	{
		CarParams carParams = new CarParams();
		carParams.prefabName = prefabPath;
		carParams.displayName = displayName;
		carParams.upgradeCount = levels.speed + levels.accel + levels.nitroPower + levels.nitroTanks;
		carParams.power = basePower + dtData.maxSpeed.GetPowerForLevel(levels.speed) + dtData.accelTime.GetPowerForLevel(levels.accel)
			+ nitroData.maxSpeed.GetPowerForLevel(levels.nitroPower) + nitroData.tanks.GetPowerForLevel(levels.nitroTanks)
			+ hitPoints.GetPowerForLevel(levels.hp);
		carParams.hitPoints = hitPoints.GetValueForLevel(levels.hp);
		carParams.dtParams = dtData.GetParams(levels);
		carParams.nitroParams = nitroData.GetParams(levels);
		return carParams;
	}

	#endregion

	#region Fuel

	/// <summary>
	/// Infinite energy comes from a promo pack, or from reaching an "inf" last fuel level.
	/// </summary>
	private bool HasInfiniteEnergy
	{
		get { return hasInfiniteEnergy || (lastUpgradeIsInfiniteEnergy && !hitPoints.HasNextLevel); }
	}

	public int RemainingPlayerHitpoints
	{
		// With infinite energy this always equals the full value, so HasFullHitpoints is true and
		// the refill timer stays stopped.
		get { return HasInfiniteEnergy ? hitPoints.CurrentValue : currentHitPointsForPlayer; }
	}

	public bool HasFullHitpoints()
	{
		return RemainingPlayerHitpoints >= hitPoints.CurrentValue;
	}

	/// <summary>
	/// A negative amount spends fuel. The refill timer runs while the tank is not full.
	/// </summary>
	public void AddHitpoints(int amount)
	{
		// The clamp keeps fuel between 0 and the current maximum. For example, 3 of 5 with -4
		// gives 0 and starts the timer, and 3 of 5 with +10 gives 5 and stops it.
		currentHitPointsForPlayer = Mathf.Clamp(currentHitPointsForPlayer + amount, 0, hitPoints.CurrentValue);
		if (HasFullHitpoints())
		{
			energyTimer.StopTimer();
		}
		else
		{
			energyTimer.StartTimer();
		}
		Save(true);
	}

	/// <summary>
	/// Fills the tank, which also ends a repair.
	/// </summary>
	public void SetPlayerHPToMax()
	{
		currentHitPointsForPlayer = hitPoints.CurrentValue;
		isRepairing = false;
		energyTimer.StopTimer();
		Save(true);
	}

	public void SetInfiniteEnergy()
	{
		hasInfiniteEnergy = true;
		SetPlayerHPToMax();
	}

	public int GetFuelRefillTime()
	{
		// extraFuelData needs an entry for every hit point level, since the current level indexes
		// it directly.
		return extraFuelData[hitPoints.currLevel].refillTime;
	}

	public Price GetRefillSkipPrice()
	{
		return extraFuelData[hitPoints.currLevel].skipRefillCost;
	}

	#endregion

	#region Repair

	/// <summary>
	/// A repair fills the tank after one refill period.
	/// </summary>
	public void StartRepair()
	{
		isRepairing = true;
		// Starting a repair does not fill the tank; Refresh does that once this time has passed.
		repairEndTime = DateTime.Now.AddSeconds(GetFuelRefillTime());
		Save(true);
	}

	public bool CanRepair()
	{
		return isOwned && !isRepairing && !HasFullHitpoints();
	}

	public bool HasRepairDelay()
	{
		return RepairDelay > 0;
	}

	public int RepairDelay
	{
		// Rounding up keeps a delay until the time is fully gone. For example, 0.2 seconds left
		// gives 1, so HasRepairDelay is still true.
		get { return Mathf.CeilToInt((float)GetRepairTime()); }
	}

	public double GetRepairTime()
	{
		// Clamping at 0 stops an overdue repair from giving a negative time.
		return isRepairing ? Math.Max((repairEndTime - DateTime.Now).TotalSeconds, 0) : 0;
	}

	#endregion

	/// <summary>
	/// Finishes the upgrades and the repair whose time has run out, and keeps the fuel timer
	/// running while the tank is not full.
	/// </summary>
	public void Refresh(bool save)
	{
		// The single | makes both CheckUpgrades calls run even when the first one reports a
		// change.
		bool changed = dtData.CheckUpgrades() | nitroData.CheckUpgrades();
		if (hitPoints.IsUpgradeFinishPending())
		{
			hitPoints.FinishUpgrade();
			currentHitPointsForPlayer = hitPoints.CurrentValue;
			changed = true;
		}
		if (isRepairing && !HasRepairDelay())
		{
			isRepairing = false;
			currentHitPointsForPlayer = hitPoints.CurrentValue;
			changed = true;
		}

		if (HasFullHitpoints())
		{
			energyTimer.StopTimer();
		}
		else
		{
			energyTimer.StartTimer();
		}

		if (changed && save)
		{
			Save(true);
		}
	}

	public void Save(bool writeToDisk)
	{
		StringBuilder builder = new StringBuilder();
		builder.Append(saveVersion).Append(separator);
		builder.Append(isOwned.ToBit()).Append(separator);
		builder.Append(isUnlocked.ToBit()).Append(separator);
		builder.AppendExtended(dtData).Append(separator);
		builder.AppendExtended(nitroData).Append(separator);
		builder.AppendExtended(hitPoints).Append(separator);
		builder.Append(currentHitPointsForPlayer).Append(separator);
		builder.Append(energyTimer.GetSaveString()).Append(separator);
		// Ticks stand for an active repair, and 0 for none; Load relies on this when it reads
		// field 8.
		builder.Append(isRepairing ? repairEndTime.Ticks : 0).Append(separator);
		builder.Append(hasInfiniteEnergy.ToBit());

		// Nothing goes to disk until PlayerPrefs.Save, so a false writeToDisk leaves the string
		// only in memory.
		PlayerPrefs.SetString(saveKey, builder.ToString());
		if (writeToDisk)
		{
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// With nothing saved the car keeps its content values, and a car without a price is owned.
	/// </summary>
	public void Load()
	{
		string saveString = PlayerPrefs.GetString(saveKey, string.Empty);
		if (string.IsNullOrEmpty(saveString))
		{
			isOwned = buyCost.HasNoPrices();
			isUnlocked |= isOwned;
		}
		else
		{
			// Indices 0 to 9 follow Save's order: version, owned, unlocked, drivetrain, nitro, hit
			// points, fuel, timer, repair ticks and infinite energy.
			string[] data = saveString.Split(separator);
			int loadVersion = int.Parse(data[0]);
			isOwned = data[1] == "1";
			isUnlocked = data[2] == "1";
			dtData.Load(data[3], loadVersion);
			nitroData.Load(data[4], loadVersion);
			hitPoints.Load(data[5]);
			currentHitPointsForPlayer = int.Parse(data[6]);
			energyTimer.LoadFromString(data[7]);
			isRepairing = data[8] != "0";
			if (isRepairing)
			{
				repairEndTime = new DateTime(long.Parse(data[8]));
			}
			hasInfiniteEnergy = data[9] == "1";
		}

		// This finishes whatever ran out while the game was closed and saves only if something
		// changed.
		Refresh(true);
	}
}
