/*
 * Holds one chapter's unlock rules and its ordered game modes, indexes the modes by type, and
 * totals their completion, gold trophies and promo order. Init must run once before anything else,
 * because it fills gameModesByType and initializes each mode with this chapter, and CalcPercent
 * divides by that dictionary's count. Refresh recomputes each mode's percentage and then the
 * chapter average, which the manager reads when deciding whether the next chapter unlocks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChapterData : MonoBehaviour
{
	private const char saveSeparator = ':';
	public string id;
	public string displayName;
	public string picName;
	public int percentComplete;
	public bool unlockable;
	public bool isUnlocked;

	public int levelToUnlock;
	public Price costToUnlock;
	public int percentPreviousToUnlock;

	public GameModeData[] gameModes;

	public Dictionary<GameMode, GameModeData> gameModesByType = new Dictionary<GameMode, GameModeData>();

	public void Init()
	{
		foreach(GameModeData gameMode in gameModes)
		{
			// Add throws on a second mode of the same type, so each mode type may appear only once
			// in gameModes.
			gameModesByType.Add(gameMode.mode, gameMode);
			gameMode.Init(this);
		}
	}

	public void Refresh()
	{
		CalcPercent();
	}

	public void CalcPercent()
	{
		percentComplete = 0;
		for(int i = 0; i < gameModes.Length; i++)
		{
			gameModes[i].CalcPercent();
			percentComplete += gameModes[i].percentComplete;
		}

		// Integer average over the modes: 100, 50 and 0 give 150 / 3 = 50, while 75 and 50 give
		// 62.5, which RoundToInt rounds to the even 62.
		percentComplete = Mathf.RoundToInt((float)percentComplete / gameModesByType.Count);
	}

	public GameModeData FindMode(Predicate<GameModeData> match)
	{
		return Array.Find(gameModes, match);
	}

	public int ModeCount
	{
		get
		{
			return gameModes.Length;
		}
	}

	public bool IsLevelReqMet(int playerLevel)
	{
		// A requirement of zero or less means there is none; otherwise the player's level must be
		// at least levelToUnlock, so 5 passes at level 5 but not at level 4.
		return levelToUnlock <= 0 || !(levelToUnlock > playerLevel);
	}

	public bool IsPreviousCompletionReqMet(int previousCompletion)
	{
		return percentPreviousToUnlock <= 0 || !(percentPreviousToUnlock > previousCompletion);
	}

	/// <summary>
	/// Returns -1 when the mode is not in this chapter, 0 for the first mode, and otherwise the
	/// percentComplete of the mode just before it in array order.
	/// </summary>
	public int GetPreviousModeCompletion(GameModeData gameMode)
	{
		int index = Array.IndexOf(gameModes, gameMode);
		if(index == -1)
		{
			return -1;
		}

		index--;
		if(index < 0)
		{
			return 0;
		}

		return gameModes[index].percentComplete;
	}

	public GameModeData GetGameMode(GameMode mode)
	{
		// The dictionary indexer throws KeyNotFoundException when this chapter has no mode of that
		// type.
		return gameModesByType[mode];
	}

	public bool CanUnlockAnyModes(int level)
	{
		bool hasSubLevels = false;
		for(int i = 0; i < this.ModeCount; i++)
		{
			if(gameModes[i].CanUnlock(level))
				hasSubLevels = true;
		}
		return hasSubLevels;
	}

	public int GetGoldTrophyCount()
	{
		int count = 0;
		for(int i = 0; i < this.ModeCount; i++)
		{
			count += gameModes[i].GetGoldTrophyCount();
		}

		return count;
	}

	public int GetHighestPromoOrder()
	{
		int highestPromoOrder = 0;
		for(int i = 0; i < gameModes.Length; i++)
		{
			highestPromoOrder = Mathf.Max(highestPromoOrder, gameModes[i].GetHighestPromoOrder());
		}

		return highestPromoOrder;
	}

	public GameModeData GetLastUnlockedMode()
	{
		// Searches from the end so the unlocked mode with the highest index wins; returns null
		// when no mode is unlocked.
		for(int i = gameModes.Length - 1; i >= 0; i--)
		{
			if(gameModes[i].isUnlocked)
			{
				return gameModes[i];
			}
		}

		return null;
	}
}
