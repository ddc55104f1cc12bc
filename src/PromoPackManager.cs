/*
 * Picks, starts, ends and saves the time-limited promo pack offer. A pack is offered only if the
 * requirement tier for the current session count is met, no pack has started this session, and
 * GetFirstValidPackData finds an unowned pack. The starter pack comes first, and after it packs
 * are taken from the end of the array down to just past the last non-starter pack shown.
 * StartNewPack records the pack and its end time, then saves them to player prefs as one delimited
 * string. A pack ends when its in-app purchase completes, when its car is bought, or when its time
 * runs out and the app returns from pause.
 */
using UnityEngine;
using System;
using System.Text;

[Serializable]
public class PromoPackReq
{
	public int minimumSession;
	public int minimumGames;
	public int minimumGameBalance;
	/// <summary>
	/// Checked with a strict greater-than against the session's ask count, so a value of 0 never
	/// allows a pack.
	/// </summary>
	public int maxSessionAsks;
	
	public void Set(int minSession, int minGames, int minGameBalance, int maxSessionAsks)
	{
		this.minimumSession = minSession;
		this.minimumGames = minGames;
		this.minimumGameBalance = minGameBalance;
		this.maxSessionAsks = maxSessionAsks;
	}
}

public class PromoPackManager : MonoBehaviour
{
	private const string PrefsKey = "PromoPacks";
	private const char SaveSeparator = '|';
	
	public PromoPackReq[] reqs;
	public PromoPackData[] packs;
	
	/// <summary>
	/// Incremented only through AddAskAttempt and never reset by this class.
	/// </summary>
	private int timesAskedThisSession;
	
	/// <summary>
	/// Id of the last non-starter pack started; GetFirstValidPackData only looks at packs placed
	/// after it in the array.
	/// </summary>
	private string lastPackId;
	private bool starterPackShown;
	
	private string currentPackId;
	private DateTime currentPackEndDate;
	
	/// <summary>
	/// Set by StartNewPack, and it stops CanShowAnyNewPromoPack from allowing a second pack in the
	/// same session.
	/// </summary>
	private bool packStartedThisSession;
	
	private int HighestUnlockedRaceOrder
	{
		get
		{
			return DataManager.Instance.chapterDataManager.chapters[0].GetHighestPromoOrder();
		}
	}
	
	public bool IsPromoOngoing
	{
		get
		{
			return !string.IsNullOrEmpty(currentPackId);
		}
	}
	
	public int SecondsToEnd
	{
		get
		{
			// Clamped at zero, so an expired pack reads as 0 and never as a negative number.
			return IsPromoOngoing ? Math.Max((int)(currentPackEndDate - DateTime.Now).TotalSeconds, 0) : 0;
		}
	}
	
	public bool IsSuppressed { get; set; }
	
	public PromoPackData CurrentPack
	{
		get
		{
			return IsPromoOngoing ? GetPackData(currentPackId) : null;
		}
	}
	
	public void Init()
	{
		StoreManager.ItemPurchasedEvent += HandleItemPurchasedEvent;
		Load();
	}
	
	/// <summary>
	/// Reacts to a completed purchase whose id matches a pack's iapId. The cash and vip reward, the
	/// car and any infinite energy are granted only if the car is not owned yet. The pack is
	/// cleared either way.
	/// </summary>
	private void HandleItemPurchasedEvent(string id)
	{
		PromoPackData packData = Array.Find(packs, p => p.iapId == id);
		if (packData != null)
		{
			CarData carData = DataManager.Instance.carDataManager.Find(packData.carId);
			if (carData && !carData.IsOwned)
			{
				Reward reward = new Reward(packData.cashAmount, packData.vipAmount, 0);
				PlayerData.AddReward(reward);
				carData.Buy();
				
				if (packData.infiniteEnergy)
				{
					if (carData.lastUpgradeIsInfiniteEnergy)
					{
						carData.hitPoints.FullUpgrade();
						carData.SetPlayerHPToMax();
					}
					else
					{
						carData.SetInfiniteEnergy();
					}
				}
			}
			
			// Clears the pack only if it is the one running, because ClearPack compares the id
			// with currentPackId.
			ClearPack(packData.id);
		}
	}
	
	private void SetNotifs()
	{
		// Schedules a notification 3 hours (10800 s) before the end, and only if at least that
		// long is left; for example, 5 hours left gives a notification in 2 hours.
		if (IsPromoOngoing && SecondsToEnd >= 10800)
		{
			Notifications.CreateNotification(DateTime.Now.AddSeconds(SecondsToEnd - 10800), "Special offer is about to end!", "Don’t miss  the chance!");
		}
	}
	
	/// <summary>
	/// Runs on resume from pause. It clears an expired pack, or re-arms a single timer that calls
	/// Refresh again at the end time, and that call then clears the pack.
	/// </summary>
	private void Refresh()
	{
		if (IsPromoOngoing)
		{
			if (SecondsToEnd <= 0)
			{
				ClearPack();
			}
			else
			{
				CancelInvoke("Refresh");
				Invoke("Refresh", SecondsToEnd);
			}
		}
	}
	
	public PromoPackReq GetCurrentReq()
	{
		// Assumes reqs are sorted by ascending minimumSession and keeps the last tier already
		// reached. For example, with tiers 1, 3 and 5 and session 4, it returns the tier at index
		// 1. If no tier is reached, index 0 is used.
		int reqIndex = 0;
		for (int i = 0; i < reqs.Length; i++)
		{
			if (SessionInfo.Session >= reqs[i].minimumSession)
			{
				reqIndex = i;
			}
			else
			{
				break;
			}
		}
		
		return reqs[reqIndex];
	}
	
	public PromoPackData FindPack(Predicate<PromoPackData> predicate)
	{
		return Array.Find(packs, predicate);
	}
	
	public PromoPackData GetPackData(string id)
	{
		return Array.Find(packs, p => p.id == id);
	}
	
	public PromoPackData GetFirstValidPackData()
	{
		CarDataManager carDataManager = DataManager.Instance.carDataManager;
		
		if (!starterPackShown)
		{
			int starterPackIndex = Array.FindIndex(packs, p => p.isStarter);
			if (starterPackIndex != -1)
			{
				PromoPackData starterPack = packs[starterPackIndex];
				if (carDataManager.Find(starterPack.carId).IsOwned)
				{
					// The starter car is already owned, so the starter pack is marked as shown and
					// skipped from now on.
					starterPackShown = true;
				}
				else
				{
					return starterPack;
				}
			}
		}
		
		// If lastPackId is not found, FindIndex returns -1, so the loop below scans the whole
		// array.
		int lastPackIndex = Array.FindIndex(packs, p => p.id == lastPackId);
		int highestUnlockedRaceOrder = HighestUnlockedRaceOrder;
		// Scans downward from the end and stops after the last shown pack; with 5 packs and the
		// last shown pack at index 2, only indices 4 and 3 are checked.
		for (int i = packs.Length - 1; i > lastPackIndex; i--)
		{
			PromoPackData pack = packs[i];
			if (!pack.isStarter && highestUnlockedRaceOrder >= pack.minimumRace && !carDataManager.Find(pack.carId).IsOwned)
			{
				return pack;
			}
		}
		
		return null;
	}
	
	public bool CanShowAnyNewPromoPack()
	{
		PromoPackReq req = GetCurrentReq();
		PromoPackData packDataToLoad = GetFirstValidPackData();
				
		if (req == null || packDataToLoad == null)
		{
			return false;
		}
		
		if (packStartedThisSession)
		{
			return false;
		}
		
		if (!IsReqSatisfied(req))
		{
			return false;
		}
		
		return true;
	}
	
	public void AddAskAttempt()
	{
		timesAskedThisSession++;
	}
	
	public bool IsReqSatisfied(PromoPackReq req)
	{
		return req.minimumSession <= SessionInfo.Session &&
			req.minimumGames <= SessionInfo.GameCounter &&
			req.minimumGameBalance <= SessionInfo.GameBalance &&
			req.maxSessionAsks > timesAskedThisSession;
	}
	
	public void StartNewPack()
	{
		StartNewPack(GetFirstValidPackData());
	}
	
	public void StartNewPack(string id)
	{
		StartNewPack(GetPackData(id));
	}
	
	/// <summary>
	/// The starter pack only sets its flag and leaves lastPackId unchanged, so the position for
	/// later packs stays where it was.
	/// </summary>
	public void StartNewPack(PromoPackData packData)
	{
		if (!packData.isStarter)
		{
			lastPackId = packData.id;
		}
		else
		{
			starterPackShown = true;
		}
		currentPackId = packData.id;
		// The end time uses local DateTime.Now, and it is stored in ticks and compared with
		// DateTime.Now again in SecondsToEnd.
		currentPackEndDate = DateTime.Now.AddHours(packData.durationHours);
		packStartedThisSession = true;
		
		Save();
	}
	
	public void CarBought(string carId)
	{
		// Ends the running pack when its car is bought by some other way.
		if (IsPromoOngoing && GetPackData(currentPackId).carId == carId)
		{
			ClearPack();
		}
	}
	
	public void ClearPack()
	{
		ClearPack(currentPackId);
	}
	
	public void ClearPack(string packId)
	{
		if (currentPackId == packId)
		{
			currentPackId = string.Empty;
			Save();
		}
	}
	
	//format:
	//lastpackId|currentPackId|currentPackEndDate Tick|starterPackShown
	public string GetSaveString()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append(lastPackId);
		if (IsPromoOngoing)
		{
			sb.Append(SaveSeparator).Append(currentPackId);
			sb.Append(SaveSeparator).Append(currentPackEndDate.Ticks);
		}
		else
		{
			// With no running pack, the id and the tick fields are written empty; for example,
			// lastPackId "p3" with the flag set gives "p3", then "||" and "|" plus the flag.
			sb.Append(SaveSeparator).Append(SaveSeparator);
		}
		sb.Append(SaveSeparator).Append(starterPackShown.ToBit());
		
		return sb.ToString();
	}
	
	public void Save()
	{
		PlayerPrefs.SetString(PrefsKey, GetSaveString());
	}
	
	public void Load()
	{
		string loadedString = PlayerPrefs.GetString(PrefsKey);
		LoadFromString(loadedString);
	}
	
	public void LoadFromString(string loadedString)
	{		
		if (!string.IsNullOrEmpty(loadedString))
		{
			string[] loadedData = loadedString.Split(SaveSeparator);
			
			lastPackId = loadedData[0];
			currentPackId = loadedData[1];
			// An empty saved id means no running pack, so the ticks field is not parsed and the
			// end date is set to now.
			currentPackEndDate = IsPromoOngoing ? new DateTime(long.Parse(loadedData[2])) : DateTime.Now;
			// Saves with only three fields leave starterPackShown unchanged; the flag is true only
			// when the fourth field is exactly "1".
			if (loadedData.Length > 3) // for old save formatting support
			{
				starterPackShown = loadedData[3] == "1";
			}
		}
	}
	
	/// <summary>
	/// On pause it schedules the ending notification, and on resume it checks whether the pack has
	/// expired while the app was away.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if (!paused)
		{
			Refresh();
		}
		else
		{
			SetNotifs();
		}
	}
	
	void OnApplicationQuit()
	{
		SetNotifs();
	}
	
	private string GetTag()
	{
		return "[PromoPackManager] ";
	}
}
