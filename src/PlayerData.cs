using System;
using UnityEngine;

/// <summary>
/// The player's wallet, XP and level, kept in PlayerPrefs. Level is zero-based and Xp counts
/// within the current level.
/// </summary>
public static class PlayerData
{
	private const string goldKey = "PlayerGold";
	private const string vipKey = "PlayerVip";
	private const string xpKey = "PlayerXp";
	private const string levelKey = "PlayerLevel";
	private const int xpPerLevel = 1000;

	public static event Action ChangedEvent;
	public static event Action InsufficientGoldEvent;
	public static event Action InsufficientVipEvent;

	public static int Gold { get; private set; }
	public static int Vip { get; private set; }
	public static int Xp { get; private set; }
	public static int Level { get; private set; }

	public static float LevelProgress
	{
		get { return (float)Xp / NextLevelXP(); }
	}

	/// <summary>
	/// Each level needs 1000 XP more than the one before: level 0 needs 1000, level 1 needs 2000.
	/// </summary>
	public static int NextLevelXP()
	{
		return (Level + 1) * xpPerLevel;
	}

	/// <summary>
	/// Needs the car data loaded, since cars unlock by the loaded level.
	/// </summary>
	public static void Load()
	{
		Gold = PlayerPrefs.GetInt(goldKey, 0);
		Vip = PlayerPrefs.GetInt(vipKey, 0);
		Xp = PlayerPrefs.GetInt(xpKey, 0);
		Level = PlayerPrefs.GetInt(levelKey, 0);
		DataManager.Instance.carDataManager.UnlockCarsByLevel(Level);
	}

	public static void AddExp(int exp)
	{
		int lastLevel = Level;
		Xp += exp;
		while (Xp >= NextLevelXP())
		{
			Xp -= NextLevelXP();
			Level++;
		}

		if (Level != lastLevel)
		{
			DataManager.Instance.carDataManager.UnlockCarsByLevel(Level);
		}
		Save();
	}

	public static void AddReward(Reward reward)
	{
		Gold += reward.Gold;
		Vip += reward.Vip;
		AddExp(reward.Exp);
	}

	public static bool CanSpendResources(Price price)
	{
		return Gold >= price.Gold && Vip >= price.Vip;
	}

	/// <summary>
	/// Spends both currencies of the price or neither, and raises an event for each one short.
	/// </summary>
	public static bool TrySpendingResources(Price price)
	{
		if (Gold < price.Gold && InsufficientGoldEvent != null)
		{
			InsufficientGoldEvent();
		}
		if (Vip < price.Vip && InsufficientVipEvent != null)
		{
			InsufficientVipEvent();
		}
		if (!CanSpendResources(price))
		{
			return false;
		}

		Gold -= price.Gold;
		Vip -= price.Vip;
		Save();
		return true;
	}

	private static void Save()
	{
		PlayerPrefs.SetInt(goldKey, Gold);
		PlayerPrefs.SetInt(vipKey, Vip);
		PlayerPrefs.SetInt(xpKey, Xp);
		PlayerPrefs.SetInt(levelKey, Level);
		PlayerPrefs.Save();

		if (ChangedEvent != null)
		{
			ChangedEvent();
		}
	}
}
