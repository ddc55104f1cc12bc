/*
 * Tracks achievement progress in PlayerPrefs and raises static events when achievements complete
 * and when rewards are claimed. Init must run first to sort the achievements and load their saved
 * bits. Check completes any achievement whose target a count meets, counting either gold trophies
 * or persisted clean races. MarkRewardsClaimed flags every completed achievement after
 * GetTotalUnclaimedReward has summed its reward.
 */
using System;
using UnityEngine;

public class AchievementManager : MonoBehaviour
{
	private const string prefsKey = "Achievement";
	private const string cleanRacesKey = "CleanRaces";

	public static event Action<AchievementID> AchievementCompleted;
	public static event Action AchievementsClaimed;

	public Achievement[] achievements;

	public int Count
	{
		get
		{
			return achievements.Length;
		}
	}

	/// <summary>
	/// Sorts by the sheet order, then loads the saved state ("completed claimed" bits, e.g. "10").
	/// </summary>
	public void Init()
	{
		// Sorting first makes checks, events and rewards follow the sheet order.
		Array.Sort(achievements, (a1, a2) => a1.order.CompareTo(a2.order));
		foreach (Achievement a in achievements)
		{
			string saved = PlayerPrefs.GetString(prefsKey + a.id);
			if (!string.IsNullOrEmpty(saved))
			{
				bool[] data = Helper.ParseStringToBoolArray(saved);
				a.completed = data[0];
				a.rewardClaimed = data[1];
			}
		}
	}

	public void CheckForTrophies()
	{
		Check(false, DataManager.Instance.chapterDataManager.GetGoldTrophyCount());
	}

	public void IncrementNoDamageRaces()
	{
		// The counter persists: a stored 2 becomes 3, which completes every clean-race achievement
		// with a target of 3 or less.
		int cleanRaces = PlayerPrefs.GetInt(cleanRacesKey, 0) + 1;
		PlayerPrefs.SetInt(cleanRacesKey, cleanRaces);
		Check(true, cleanRaces);
	}

	private void Check(bool cleanRaces, int count)
	{
		foreach (Achievement a in achievements)
		{
			// Already completed achievements are skipped, so each one completes and raises its
			// event only once.
			if (!a.completed && a.countsCleanRaces == cleanRaces && count >= a.target)
			{
				a.completed = true;
				Save(a);
				if (AchievementCompleted != null)
				{
					AchievementCompleted(a.id);
				}
			}
		}

		PlayerPrefs.Save();
	}

	public Reward GetTotalUnclaimedReward()
	{
		Reward total = new Reward();
		foreach (Achievement a in achievements)
		{
			if (a.completed && !a.rewardClaimed)
			{
				total += a.reward;
			}
		}

		return total;
	}

	public bool HasAnyUnclaimed()
	{
		return Array.Exists(achievements, a => a.completed && !a.rewardClaimed);
	}

	public void MarkRewardsClaimed()
	{
		foreach (Achievement a in achievements)
		{
			if (a.completed && !a.rewardClaimed)
			{
				a.rewardClaimed = true;
				Save(a);
			}
		}

		PlayerPrefs.Save();
		// Raised even when nothing was left to claim.
		if (AchievementsClaimed != null)
		{
			AchievementsClaimed();
		}
	}

	private void Save(Achievement a)
	{
		// The "" forces string concatenation, so the two bits are saved side by side, e.g. "10".
		PlayerPrefs.SetString(prefsKey + a.id, a.completed.ToBit() + "" + a.rewardClaimed.ToBit());
	}
}
