/*
 * Owns the chapter list, indexes it by id, refreshes completion and unlock state across chapters,
 * and persists the default chapter index in PlayerPrefs. Init must run before Refresh or any
 * lookup, so that chaptersByID and each chapter's modes are set up.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChapterDataManager : MonoBehaviour
{
	private const string prefsKey = "SavedChapterIndex";
	private const int baseChapterCount = 1;

	public ChapterData[] chapters;
	private int defaultChapterIndex;

	public Dictionary<string, ChapterData> chaptersByID = new Dictionary<string, ChapterData>();

	public void Init()
	{
		// Clamping to the range -1 to 0 means only -1 (no default) or 0 can survive loading,
		// whatever index was saved.
		defaultChapterIndex = Mathf.Clamp(PlayerPrefs.GetInt(prefsKey, 0), -1, 0);
		foreach(ChapterData chapter in chapters)
		{
			chaptersByID.Add(chapter.id, chapter);
			chapter.Init();
		}
	}

	public void Refresh()
	{
		foreach(ChapterData chapter in chapters)
		{
			chapter.Refresh();
		}

		// Starts at one because each later chapter unlocks from its own rules plus the previous
		// chapter's just-refreshed completion, so all chapters are refreshed first; the first
		// chapter's isUnlocked is left unchanged.
		for(int i = 1; i < chapters.Length; i++)
		{
			ChapterData controlChap = chapters[i];

			controlChap.isUnlocked = controlChap.unlockable && controlChap.IsLevelReqMet(PlayerData.Level) && controlChap.IsPreviousCompletionReqMet(chapters[i - 1].percentComplete);
		}
	}

	public int Count
	{
		get
		{
			return chapters.Length;
		}
	}

	public ChapterData this[int index]
	{
		get
		{
			return chapters[index];
		}
		set
		{
			chapters[index] = value;
		}
	}

	public int FindChapterIndex(ChapterData chapter)
	{
		int result = System.Array.IndexOf(chapters, chapter);
		// A chapter not in the list maps to index 0, so the Default setter then saves the first
		// chapter.
		if(result == -1)
		{
			result = 0;
		}

		return result;
	}

	public bool HasDefaultChapter()
	{
		return defaultChapterIndex >= 0;
	}

	public ChapterData Default
	{
		get
		{
			return chapters[defaultChapterIndex];
		}
		set
		{
			defaultChapterIndex = FindChapterIndex(value);
			PlayerPrefs.SetInt(prefsKey, defaultChapterIndex);
			PlayerPrefs.Save();
		}
	}

	public MapData GetMap(string chapterID, GameMode gameMode, string mapID)
	{
		// Each dictionary step throws when the chapter id or the mode type is missing.
		return chaptersByID[chapterID].GetGameMode(gameMode).GetMap(mapID);
	}

	public int GetGoldTrophyCount()
	{
		int count = 0;
		for(int i = 0; i < this.Count; i++)
		{
			count += chapters[i].GetGoldTrophyCount();
		}

		return count;
	}
}
