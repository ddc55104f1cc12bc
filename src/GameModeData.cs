/*
 * Holds one game mode of a chapter: its maps, unlock rules and completion. Init must be called
 * with the owning chapter first. It initialises each map, reads the saved string under a key built
 * from the chapter id and mode, and computes the percentage. Save writes a version, the unlock
 * flag and each map's own text, joined by '|'. Load splits that string back and hands each map its
 * part along with the version.
 */
using System;
using System.Text;
using UnityEngine;

public class GameModeData : MonoBehaviour
{
	private const char separator = '|';
	private const int saveVersion = 1;

	[HideInInspector]
	public ChapterData parent;

	public GameMode mode;
	public string modeName;
	public string picId;
	public float completedRewardMultiplier;
	public MapData[] maps;

	//unlocking
	public bool isUnlocked;
	public bool isNew;
	public int levelToUnlock;
	public int previousCompletionToUnlock;
	public Price costToUnlock;
	public string purchaseId;

	public int percentComplete;

	public int MapCount
	{
		get
		{
			return maps.Length;
		}
	}

	private string SaveKey
	{
		get
		{
			// The enum is concatenated by name, so chapter id 2 with Expert gives "2_Expert".
			return parent.id + "_" + mode;
		}
	}

	public void Init(ChapterData parent)
	{
		this.parent = parent;
		foreach (MapData map in maps)
		{
			map.Init(this);
		}

		Load();
		CalcPercent();
	}

	public string GetDisplayName()
	{
		return modeName;
	}

	public bool CanUnlock(int level)
	{
		// All three must hold: the mode is still locked, the player's level is at least
		// levelToUnlock, and the previous mode's completion is at least
		// previousCompletionToUnlock.
		return !isUnlocked && levelToUnlock <= level && previousCompletionToUnlock <= parent.GetPreviousModeCompletion(this);
	}

	public void Unlock()
	{
		isUnlocked = true;
		isNew = true;
		Save();
	}

	public void CalcPercent()
	{
		int total = 0;
		foreach (MapData map in maps)
		{
			total += map.CompletionPercent;
		}

		// Rounded average of the map percentages: maps at 100, 50 and 25 give 175 / 3 = 58.33,
		// which rounds to 58.
		percentComplete = Mathf.RoundToInt((float)total / maps.Length);
	}

	public int GetGoldTrophyCount()
	{
		return Array.FindAll(maps, m => m.IsGoldTrophyAcquired()).Length;
	}

	public int GetHighestPromoOrder()
	{
		int highestPromoOrder = 0;
		foreach (MapData map in maps)
		{
			if (map.isUnlocked)
			{
				// Locked maps are ignored; with none unlocked, the result stays 0.
				highestPromoOrder = Mathf.Max(highestPromoOrder, map.promoOrder);
			}
		}

		return highestPromoOrder;
	}

	public MapData GetLastUnlockedMap()
	{
		// Null when no map is unlocked.
		return Array.FindLast(maps, m => m.isUnlocked);
	}

	public MapData GetMap(string id)
	{
		return Array.Find(maps, m => m.id == id);
	}

	public int GetMapIndex(MapData map)
	{
		// -1 when the map is not in this mode.
		return Array.IndexOf(maps, map);
	}

	/// <summary>
	/// -1 for the first map, which has no previous map.
	/// </summary>
	public int GetPrevMapTrophyValue(MapData map)
	{
		int index = GetMapIndex(map);
		// A map outside this mode also has index -1, so it also gives -1.
		return index > 0 ? maps[index - 1].GetAcquiredTrophyValue() : -1;
	}

	/// <summary>
	/// Saves the mode and its maps under one key, for example "1|1|1.0.110|0.0.000".
	/// </summary>
	public void Save()
	{
		StringBuilder builder = new StringBuilder();
		// Load reads the unlock flag back by comparing it with "1".
		builder.Append(saveVersion).Append(separator).Append(isUnlocked.ToBit());
		foreach (MapData map in maps)
		{
			map.AppendSaveTo(builder.Append(separator));
		}

		PlayerPrefs.SetString(SaveKey, builder.ToString());
		PlayerPrefs.Save();
	}

	private void Load()
	{
		string saved = PlayerPrefs.GetString(SaveKey);
		// With nothing saved, the inspector's values stay as they are.
		if (string.IsNullOrEmpty(saved))
		{
			return;
		}

		string[] data = saved.Split(separator);
		int loadVersion = int.Parse(data[0]);
		isUnlocked = data[1] == "1";
		// Map parts start at index 2. The bound on data.Length lets a save holding fewer maps
		// load, leaving the extra maps untouched.
		for (int i = 0; i < maps.Length && i + 2 < data.Length; i++)
		{
			maps[i].Load(data[i + 2], loadVersion);
		}
	}
}
