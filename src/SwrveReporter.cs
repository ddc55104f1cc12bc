/*
 * Turns game actions (real-money purchases and their failures, in-game currency spending,
 * upgrades, promo pack views, race results and power warnings) into named analytics events with
 * string payloads, and sends them through SwrveManager.Instance. Event names are built from
 * records looked up through DataManager (shop, car, mode and pack data), and many payload values
 * are grouped by SwrveBuckets. First-purchase flags, the newest map id and a race counter are kept
 * in PlayerPrefs, so they survive restarts. A successful currency IAP sets the after-IAP flags
 * that ReportIngamePurchase later clears, and SetNewestRace resets the counter that
 * ReportRaceEvent increments. A per-session list of successful currency event names lets
 * ReportModePurchase choose which success event to send.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
public static class SwrveReporter
{	
	#region internal vars
	/// <summary>
	/// Event names of successful currency IAPs in this process run; it is not persisted and never
	/// cleared here, so it grows with each purchase and may hold duplicates. It is filled by
	/// ReportSuccessfulCurrencyIAP and only read by ReportModePurchase.
	/// </summary>
	private static List<string> sessionSuccessfulCurrencyEvents = new List<string >();
	#endregion
	
	#region properties
	/// <summary>
	/// Defaults to 1 when the key is absent, so a fresh install counts as not yet having made a
	/// gold purchase. Unlike the after-IAP flags, the setter does not call PlayerPrefs.Save.
	/// </summary>
	private static bool IsFirstSoftPurchase
	{
		get{ return PlayerPrefs.GetInt("SwrveFirstSoft", 1) == 1; }
		set{ PlayerPrefs.SetInt("SwrveFirstSoft", value ? 1 : 0); }
	}
	
	/// <summary>
	/// Defaults to 0, so it only reads true after a successful soft-currency IAP has set it; the
	/// setter saves at once so the flag survives a crash before the next spend.
	/// </summary>
	private static bool IsFirstSoftPurchaseAfterIAP
	{
		get{ return PlayerPrefs.GetInt("SwrveFirstSoftAfterIAP", 0) == 1; }
		set
		{
			PlayerPrefs.SetInt("SwrveFirstSoftAfterIAP", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
	
	private static bool IsFirstHardPurchase
	{	
		get{ return PlayerPrefs.GetInt("SwrveFirstHard", 1) == 1; }
		set{ PlayerPrefs.SetInt("SwrveFirstHard", value ? 1 : 0); }
	}
	
	private static bool IsFirstHardPurchaseAfterIAP
	{
		get{ return PlayerPrefs.GetInt("SwrveFirstHardAfterIAP", 0) == 1; }
		set
		{
			PlayerPrefs.SetInt("SwrveFirstHardAfterIAP", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Compared in SetNewestRace to detect when the newest map changes.
	/// </summary>
	private static string LatestMapId
	{
		get{ return PlayerPrefs.GetString("SwrveLatestMap"); }
		set{ PlayerPrefs.SetString("SwrveLatestMap", value); }
	}
	
	/// <summary>
	/// Races finished since the newest map last changed; the key defaults to 0.
	/// </summary>
	private static int FarmRaceCount
	{
		get{ return PlayerPrefs.GetInt("SwrveFarmRaceCount"); }
		set{ PlayerPrefs.SetInt("SwrveFarmRaceCount", value); }
	}
	#endregion
	
	#region common events
	public static void ReportEvent(string eventName, Dictionary<string, string> payload = null)
	{
		SwrveManager.Instance.ReportEvent(eventName, payload);
	}
	
	public static void ReportUserUpdate(Dictionary<string, string> payload)
	{
		SwrveManager.Instance.ReportUserEvent(payload);
	}
	#endregion
	
	#region currency
	/// <summary>
	/// The ad view count is grouped with the IAP-times buckets, while ReportInstantVideoClick
	/// groups the same count with the instant-video buckets.
	/// </summary>
	public static void ReportVideoWatched()
	{
		Dictionary<string, string> payload = new Dictionary<string, string>()
		{
			{ "VipBalance", PlayerData.Vip.ToString() },
			{ "AdSessionCount", SwrveBuckets.GetIAPTimesBucketValue(SessionInfo.TimesViewedVideoAd) },
		};
		SwrveManager.Instance.ReportEvent("shop.watchVideo", payload);
	}
	
	/// <summary>
	/// Sends two events for one currency purchase: a named success event with balance and progress
	/// data, then a revenue event with the rewards granted. Nothing is sent when purchaseId has no
	/// shop record. With no override and shop order 3 the first name is
	/// "shop.inap3.purchase_success"; with override "x" it is "x.purchase_success".
	/// </summary>
	public static void ReportSuccessfulCurrencyIAP(string purchaseId, string receipt, string appleTransactionId, string overriddenEvent = null)
	{
		ShopData shopData = DataManager.Instance.shopDataManager.GetData(purchaseId);
		if (shopData != null)
		{
			float refPrice = DataManager.Instance.shopDataManager.GetReferencePrice(purchaseId);
			
			string eventName = !string.IsNullOrEmpty(overriddenEvent) ? overriddenEvent + ".purchase_success" : "shop.inap" + shopData.order + ".purchase_success";
			
			SwrveManager.Instance.ReportEvent(eventName, GetSuccessfulIAPPayload(purchaseId));
			// Recorded so ReportModePurchase can tell whether this session's purchase came from a
			// not-enough-funds prompt.
			sessionSuccessfulCurrencyEvents.Add(eventName);
			
			// Soft is checked first, so a record that is both only sets the soft flag, and one
			// that is neither sets no flag.
			if (shopData.IsSoftCurrency())
			{
				IsFirstSoftPurchaseAfterIAP = true;
			}
			else if (shopData.IsHardCurrency())
			{
				IsFirstHardPurchaseAfterIAP = true;
			}
			IapRewards iapRewards = new IapRewards();
			if (shopData.softReward > 0)
			{
				iapRewards.AddCurrency("soft", shopData.softReward);
			}
			if (shopData.hardReward > 0)
			{
				iapRewards.AddCurrency("hard", shopData.hardReward);
			}
			// The revenue name encodes the package contents; displayName "Pile", softReward 500,
			// hardReward 0 and disablesAds true give "Inap.Pile.soft500.hard0.no_ads1". The amount
			// is the reference price from shop data, always labelled USD.
			SwrveManager.Instance.ReportIAPEvent("Inap." + shopData.displayName + ".soft" + shopData.softReward + ".hard" + shopData.hardReward + ".no_ads" + (shopData.disablesAds ? 1 : 0), "USD", refPrice, iapRewards, receipt, appleTransactionId); 
		}
	}
	

	#endregion
	
	#region iaps
	/// <summary>
	/// The car is matched by its purchase id; when no car matches, nothing is reported. The revenue
	/// event grants one item named from GetCarEventName plus "Purchase".
	/// </summary>
	public static void ReportSuccessfulCarPurchaseIAP(string purchaseId, string receipt, string appleTransactionId)
	{
		CarData carData = DataManager.Instance.carDataManager.Find(cd => cd.purchaseId == purchaseId);
		if (carData)
		{
			float refPrice = DataManager.Instance.shopDataManager.GetReferencePrice(purchaseId);
			
			SwrveManager.Instance.ReportEvent("purchase.car" + carData.id + ".money.purchase_success", GetSuccessfulIAPPayload(purchaseId));
			
			string eventName = GetCarEventName(carData) + "Purchase";
			
			IapRewards iapRewards = new IapRewards();
			iapRewards.AddItem(eventName, 1);
			SwrveManager.Instance.ReportIAPEvent(eventName, "USD", refPrice, iapRewards, receipt, appleTransactionId);
		}
	}
	
	/// <summary>
	/// Same flow as a car purchase, but the car is matched by its upgrade purchase id and the
	/// granted item ends in "FullUpgrade".
	/// </summary>
	public static void ReportSuccessfulCarUpgradeIAP(string purchaseId, string receipt, string appleTransactionId)
	{
		CarData carData = DataManager.Instance.carDataManager.Find(cd => cd.upgradePurchaseId == purchaseId);
		if (carData)
		{
			float refPrice = DataManager.Instance.shopDataManager.GetReferencePrice(purchaseId);
			
			SwrveManager.Instance.ReportEvent("purchase.car" + carData.id + ".upgrade.all.money.purchase_success", GetSuccessfulIAPPayload(purchaseId));
			
			string eventName = GetCarEventName(carData) + "FullUpgrade";;
			
			IapRewards iapRewards = new IapRewards();
			iapRewards.AddItem(eventName, 1);
			SwrveManager.Instance.ReportIAPEvent(eventName, "USD", refPrice, iapRewards, receipt, appleTransactionId);
		}
	}
	
	/// <summary>
	/// The mode is searched only in the default chapter; nothing is reported when no mode there has
	/// this purchase id.
	/// </summary>
	public static void ReportSuccessfulModeUnlockIAP(string purchaseId, string receipt, string appleTransactionId)
	{
		GameModeData mode = DataManager.Instance.chapterDataManager.Default.FindMode(m => m.purchaseId == purchaseId);
		if (mode)
		{
			float refPrice = DataManager.Instance.shopDataManager.GetReferencePrice(purchaseId);
			
			SwrveManager.Instance.ReportEvent("tier." + GetModeName(mode) + ".unlock_cash.success", GetSuccessfulIAPPayload(purchaseId));
			
			string eventName = string.Empty;
			// Modes other than the three listed still produce a revenue event, with the item
			// "InvalidMode".
			switch (mode.mode)
			{
				case GameMode.Standard:
					eventName = "UnlockStandard";
					break;
				
				case GameMode.Expert:
					eventName = "UnlockExpert";
					break;
				
				case GameMode.Master:
					eventName = "UnlockMaster";
					break;
				
				default:
					eventName = "InvalidMode";
					break;
			}
			IapRewards iapRewards = new IapRewards();
			iapRewards.AddItem(eventName, 1);
			SwrveManager.Instance.ReportIAPEvent(eventName, "USD", refPrice, iapRewards, receipt, appleTransactionId);
		}
	}
	
	/// <summary>
	/// If the pack's car is not found, the revenue event still carries the pack's currency rewards
	/// but no car item.
	/// </summary>
	public static void ReportSuccessfulPackIAP(string purchaseId, string receipt, string appleTransactionId)
	{
		PromoPackData pack = DataManager.Instance.promoPackManager.FindPack(p => p.iapId == purchaseId);
		if (pack != null)
		{
			float refPrice = DataManager.Instance.shopDataManager.GetReferencePrice(purchaseId);
			
			SwrveManager.Instance.ReportEvent("CarPack_" + pack.id + ".purchase_success", GetSuccessfulIAPPayload(purchaseId));
			
			CarData carData = DataManager.Instance.carDataManager.Find(pack.carId);

			IapRewards iapRewards = new IapRewards();
			if (carData)
			{
				iapRewards.AddItem(GetCarEventName(carData), 1);
			}
			if (pack.cashAmount > 0)
			{
				iapRewards.AddCurrency("soft", pack.cashAmount);
			}
			if (pack.vipAmount > 0)
			{
				iapRewards.AddCurrency("hard", pack.vipAmount);
			}
			SwrveManager.Instance.ReportIAPEvent("CarPack_" + pack.id, "USD", refPrice, iapRewards, receipt, appleTransactionId);
		}
	}
	
	/// <summary>
	/// The StoreManager checks are tried in order and only the first matching kind is reported; an
	/// id matching none, or whose record is not found, sends nothing. The currency branch counts
	/// failures by shop record id, while the others count by purchaseId.
	/// </summary>
	public static void ReportFailedIAP(string purchaseId, string overriddenCurrencyEvent = null)
	{
        if (StoreManager.IsCurrencyIAP(purchaseId))
        {
            ShopData shopData = DataManager.Instance.shopDataManager.GetData(purchaseId);
            if (shopData != null)
            {
                Dictionary<string, string> payload = new Dictionary<string, string>()
                {
                    { "purchase_ID", purchaseId },
                    { "PurchaseFailedAmount", SwrveBuckets.GetIAPTimesBucketValue(SessionInfo.GetIAPFailedTimes(shopData.id)) },
                };
                
                string eventName = !string.IsNullOrEmpty(overriddenCurrencyEvent) ? overriddenCurrencyEvent + ".purchase_failed" : "shop.inap" + shopData.order + ".purchase_failed";
                
                SwrveManager.Instance.ReportEvent(eventName, payload);
            }
        }
        else if (StoreManager.IsCarPurchaseIAP(purchaseId))
		{

			CarData carData = DataManager.Instance.carDataManager.Find(cd => cd.purchaseId == purchaseId);
			if (carData)
			{
				Dictionary<string, string> payload = new Dictionary<string, string>()
				{
					{ "PurchaseFailedAmount", SwrveBuckets.GetIAPTimesBucketValue(SessionInfo.GetIAPFailedTimes(purchaseId)) },
				};
				SwrveManager.Instance.ReportEvent("purchase.car" + carData.id + ".money.purchase_failed", payload);
			}
		}
		else if (StoreManager.IsCarUpgradeIAP(purchaseId))
		{
			CarData carData = DataManager.Instance.carDataManager.Find(cd => cd.upgradePurchaseId == purchaseId);
			if (carData)
			{
				Dictionary<string, string> payload = new Dictionary<string, string>()
				{
					{ "PurchaseFailedAmount", SwrveBuckets.GetIAPTimesBucketValue(SessionInfo.GetIAPFailedTimes(purchaseId)) },
				};
				SwrveManager.Instance.ReportEvent("purchase.car" + carData.id + ".upgrade.all.money.purchase_failed", payload);
			}
		}
		else if (StoreManager.IsModeUnlockIAP(purchaseId))
		{
			GameModeData mode = DataManager.Instance.chapterDataManager.Default.FindMode(m => m.purchaseId == purchaseId);
			if (mode)
			{
				Dictionary<string, string> payload = new Dictionary<string, string>()
				{
					{ "PurchaseFailedAmount", SwrveBuckets.GetIAPTimesBucketValue(SessionInfo.GetIAPFailedTimes(purchaseId)) },
				};
				SwrveManager.Instance.ReportEvent("tier." + GetModeName(mode) + ".unlock_cash.failed", payload);
			}
		}
		else if (StoreManager.IsPackIAP(purchaseId))
		{
			PromoPackData pack = DataManager.Instance.promoPackManager.FindPack(p => p.iapId == purchaseId);
			if (pack != null)
			{
				Dictionary<string, string> payload = new Dictionary<string, string>()
				{
					{ "PurchaseFailedAmount", SwrveBuckets.GetIAPTimesBucketValue(SessionInfo.GetIAPFailedTimes(purchaseId)) },
				};
				SwrveManager.Instance.ReportEvent("CarPack_" + pack.id + ".purchase_failed", payload);
			}
		}
	}
	#endregion
	
	#region race Upgrade
	public static void ReportInstantVideoClick()
	{
		Dictionary<string, string> payload = new Dictionary<string, string>()
		{
			{ "VipBalance", PlayerData.Vip.ToString() },
			{ "AdSessionCount", SwrveBuckets.GetInstantVideoBucketValue(SessionInfo.TimesViewedVideoAd) },
		};
		SwrveManager.Instance.ReportEvent("ad.slider_show", payload);
	}

	/// <summary>
	/// Uses lowercase short stat names; a stat outside the five listed becomes "none". Car id "7",
	/// Acceleration and level 3 give "upgrade.car7.acc3_purchase".
	/// </summary>
	public static void ReportUpgradePurchase(CarData car, CarStatType statType, int level)
	{
		string statInmame = "none";
        switch (statType)
		{
			case CarStatType.HitPoints : statInmame = "fuel"; break;
			case CarStatType.Acceleration : statInmame = "acc"; break;
			case CarStatType.MaxSpeed : statInmame = "speed"; break;
			case CarStatType.NitroSpeed : statInmame = "nos"; break;
			case CarStatType.NitroAmount : statInmame = "tanks"; break;
			default : break;
		}
		
		Dictionary<string, string> payload = new Dictionary<string, string>()
		{
			{ "HighiestUnlockedRaceID", GetBestMapId() },
		};
		
		// Only fuel upgrades also carry the VIP balance.
		if (statType == CarStatType.HitPoints)
		{
			payload.Add("VipBalance", PlayerData.Vip.ToString());
		}
		
		SwrveManager.Instance.ReportEvent("upgrade.car" + car.id + "." + statInmame + level + "_purchase", payload);
	}
	#endregion
	
	#region promoPack
	/// <summary>
	/// Both promo pack reports read the pack that is current now and send nothing when there is
	/// none.
	/// </summary>
	public static void ReportPromoPackClick()
	{
		PromoPackData pack = DataManager.Instance.promoPackManager.CurrentPack;
		if (pack != null)
		{
			Dictionary<string, string> payload = new Dictionary<string, string>()
			{
				{ "HighiestUnlockedRaceID", GetBestMapId() },
			};
			SwrveManager.Instance.ReportEvent("CarPack_" + pack.id + ".checkIt", payload);
		}
	}
	
	public static void ReportPromoPackLeft()
	{
		PromoPackData pack = DataManager.Instance.promoPackManager.CurrentPack;
		if (pack != null)
		{
			SwrveManager.Instance.ReportEvent("CarPack_" + pack.id + ".showed", null);
		}
	}
	#endregion
	
	#region ingame economy
	public static void ReportCurrencyGiven(Reward reward)
	{
		ReportCurrencyGiven(reward.Gold, reward.Vip);
	}
	
	/// <summary>
	/// Zero amounts are skipped so no empty grant is sent; negative amounts are passed through
	/// unchanged.
	/// </summary>
	public static void ReportCurrencyGiven(int softAmount, int hardAmount)
	{
		if (softAmount != 0)
		{
			SwrveManager.Instance.ReportCurrencyGiven("soft", softAmount);
		}
		if (hardAmount != 0)
		{
			SwrveManager.Instance.ReportCurrencyGiven("hard", hardAmount);
		}
	}
		
	/// <summary>
	/// A gold price selects the soft branch; any other price, including one with no gold part, is
	/// reported as hard currency. The "ingame" and "after_inap" first-purchase events can both fire
	/// on the same call, and each flag is cleared once its event is sent.
	/// </summary>
	public static void ReportIngamePurchase(string id, Price price)
	{
		if (price.HasGoldPrice())
		{
			if (IsFirstSoftPurchase)
			{
				SwrveManager.Instance.ReportEvent("first.cash_purchase.ingame", new Dictionary<string, string>(){{ "FirstPurchaseCashID", id }});
				IsFirstSoftPurchase = false;
			}
			
			if (IsFirstSoftPurchaseAfterIAP)
			{
				SwrveManager.Instance.ReportEvent("first.cash_purchase.after_inap", new Dictionary<string, string>(){{ "FirstPurchaseCashIDAfterIap", id }});
				IsFirstSoftPurchaseAfterIAP = false;
			}
			SwrveManager.Instance.ReportEconomyEvent(id, "soft", price.Gold, 1);
		}
		else
		{
			if (IsFirstHardPurchase)
			{
				SwrveManager.Instance.ReportEvent("first.vip_purchase.ingame", new Dictionary<string, string>(){{ "FirstPurchaseVipID", id }});
				IsFirstHardPurchase = false;
			}
			
			if (IsFirstHardPurchaseAfterIAP)
			{
				SwrveManager.Instance.ReportEvent("first.vip_purchase.after_inap", new Dictionary<string, string>(){{ "FirstPurchaseVipIdAfterIAP", id }});
				IsFirstHardPurchaseAfterIAP = false;
			}
			SwrveManager.Instance.ReportEconomyEvent(id, "hard", price.Vip, 1);
		}
	}
	
	/// <summary>
	/// Builds the item id from the car name, an optional "Skip" and a capitalised stat name, with
	/// the level shifted by one; car order 2, model "GT", id "5", NitroSpeed, level 3 and isSkip
	/// true give "2_GT_5SkipNOS4". ReportUpgradePurchase puts the level in unchanged.
	/// </summary>
	public static void ReportIngameUpgradePurchase(CarData car, CarStatType statType, int level, Price price, bool isSkip)
	{
		string statInmame = "none";
        switch (statType)
		{
			case CarStatType.HitPoints : statInmame = "Fuel"; break;
			case CarStatType.Acceleration : statInmame = "ACC"; break;
			case CarStatType.MaxSpeed : statInmame = "Speed"; break;
			case CarStatType.NitroSpeed : statInmame = "NOS"; break;
			case CarStatType.NitroAmount : statInmame = "NTanks"; break;
			default : break;
		}
		
		ReportIngamePurchase(GetCarEventName(car) + (isSkip ? "Skip" : string.Empty) + statInmame + (level + 1), price);
	}
	
	/// <summary>
	/// For mode "Expert" the base is "tier.expert.unlock_vip". If a currency IAP this session was
	/// reported with override "tier.expert.unlock_vip.not_enough", its success name matches and the
	/// event becomes "...not_enough.purchase_success.tier_unlock_success"; otherwise it is
	/// "tier.expert.unlock_vip.success". The spend is then reported as item "UnlockExpert".
	/// </summary>
	public static void ReportModePurchase(GameModeData mode)
	{
		string enableEvent = "tier." + GetModeName(mode) + ".unlock_vip";
		
		string failedEvent = enableEvent + ".not_enough.purchase_success";
		
		string succeededEvent;
		if (sessionSuccessfulCurrencyEvents.Contains(failedEvent))
		{
			succeededEvent = failedEvent + ".tier_unlock_success";
		}
		else
		{
			succeededEvent = enableEvent + ".success";
		}
		
		ReportEvent(succeededEvent);
		
		ReportIngamePurchase("Unlock" + mode.modeName, mode.costToUnlock);
	}
	#endregion
	
	#region race events
	/// <summary>
	/// Sends nothing when no race is current. The power gap is the map's recommended power minus
	/// the power of racers[0], grouped by SwrveBuckets.
	/// </summary>
	public static void ReportRaceEvent(string eventName)
	{
		RaceData raceData = RaceData.current;
		if (raceData != null)
		{
			int powerDiff = raceData.map.mapAIData.recommendedPower - raceData.racers[0].carParams.power;
		
			Dictionary<string, string> payload = new Dictionary<string, string>()
			{
				{ "PowerAmountDiference", SwrveBuckets.GetPowerBucketValue(powerDiff) },
			};
		
			// Finish events get the 1-based position appended, so "finish" for second place
			// becomes "finish2". The time gap is added only when the player's result index is not
			// 0.
			if (eventName.StartsWith("finish"))
			{
				int playerPosition = raceData.GetPlayerResultIndex(); // zero based;
				eventName += (playerPosition + 1);
				if (playerPosition != 0)
				{
					float timeDiff = raceData.racerResults[0].time - raceData.racerResults[playerPosition].time;
					payload.Add("PlayerAiTimeDiference", SwrveBuckets.GetTimeDiffBucketValue(Mathf.RoundToInt(timeDiff)));
				}
				// Incremented before the payload reads it, so a finish event's count includes the
				// race just finished; other race events only read the count.
				FarmRaceCount++;
			}
			
			payload.Add("RaceAmountFarmingCount", FarmRaceCount.ToString());
		
			string prefix = GetRaceEventPrefix(raceData.map);
			if (raceData.playerIgnoredPowerWarning)
			{
				prefix += "warning.race_anyway.";
			}
			// Example full name: "race.expert.map3_drag.warning.race_anyway.finish2", where the
			// warning segment appears only if the player raced despite the power warning.
			prefix += eventName;
		
			SwrveManager.Instance.ReportEvent(prefix, payload);
		}
	}
	
	/// <summary>
	/// Uses the chosen car's current power rather than race data, and reads the race counter
	/// without changing it.
	/// </summary>
	public static void ReportInsufficientPowerDecision(string eventName, MapData map, CarData car)
	{
		int powerDiff =  map.mapAIData.recommendedPower - car.GetCurrentPower();
		Dictionary<string, string> payload = new Dictionary<string, string>()
		{
			{ "PowerAmountDiference", SwrveBuckets.GetPowerBucketValue(powerDiff) },
			{ "RaceAmountFarmingCount", FarmRaceCount.ToString() },
		};
		string prefix = GetRaceEventPrefix(map);
		prefix += "warning.";
		prefix += eventName;
	
		SwrveManager.Instance.ReportEvent(prefix, payload);
	}
	
	/// <summary>
	/// The counter is reset only when the id differs from the stored one, so repeating the same id
	/// keeps counting.
	/// </summary>
	public static void SetNewestRace(string id)
	{
		if (id != LatestMapId)
		{
			LatestMapId = id;
			FarmRaceCount = 0;
		}
	}
	#endregion
	
	#region utils

	/// <summary>
	/// The map number is its 1-based index in its parent mode's map array; the third map of mode
	/// "Expert" with race type Drag gives "race.expert.map3_drag.". A map missing from that array
	/// yields "map0".
	/// </summary>
	private static string GetRaceEventPrefix(MapData map)
	{
		GameModeData mode = map.parent;
		int mapOrder = Array.IndexOf(mode.maps, map);
		string raceType = map.raceType.ToString().ToLowerInvariant();
		return "race." + GetModeName(mode) + ".map" + (mapOrder + 1) + "_" + raceType + ".";
	}
	
	/// <summary>
	/// Joins order, model and id with underscores, such as "2_GT_5".
	/// </summary>
	public static string GetCarEventName(CarData carData)
	{
		return carData.order + "_" + carData.model + "_" + carData.id;
	}
	
	private static string GetBestCarId()
	{
		return DataManager.Instance.carDataManager.FindBestOwnedCar().id;
	}
	
	/// <summary>
	/// Describes progress as 1-based positions in the default chapter; the second mode's fourth map
	/// gives "tier2race4".
	/// </summary>
	private static string GetBestMapId()
	{
		ChapterData chapter = DataManager.Instance.chapterDataManager.Default;
		GameModeData mode = chapter.GetLastUnlockedMode();
		MapData map = mode.GetLastUnlockedMap();
		int modeOrder = Array.IndexOf(chapter.gameModes, mode);
		int raceOrder = Array.IndexOf(mode.maps, map);
		return "tier" + (modeOrder + 1) + "race" + (raceOrder + 1);
	}
	
	/// <summary>
	/// Balances are read at the moment of the call, so they show whatever the player holds when the
	/// report is made.
	/// </summary>
	private static Dictionary<string, string> GetSuccessfulIAPPayload(string purchaseId)
	{
		Dictionary<string, string> payload = new Dictionary<string, string>()
		{
			{ "purchase_ID", purchaseId },
			{ "VipBalance", PlayerData.Vip.ToString() },
			{ "SoftBalance", PlayerData.Gold.ToString() },
			{ "HighiestTierId", GetBestMapId() },
			{ "HighiestOwnedCarID", GetBestCarId() },
		};
		return payload;
	}
	
	public static string GetModeName(GameModeData mode)
	{
		return mode.modeName.ToLowerInvariant();
	}
	
	/// <summary>
	/// The shop entry is chosen for gold when the price has a gold part and for VIP otherwise; each
	/// gap is the absolute difference between a balance and that part of the price.
	/// </summary>
	private static Dictionary<string, string> GetInsufficientFundsPayload(Price price)
	{
		ShopData shopData = DataManager.Instance.shopDataManager.GetBestDataWhenInsufficientResources(price.HasGoldPrice() ? CurrencyType.Gold : CurrencyType.Vip);
		Dictionary<string, string> payload = new Dictionary<string, string>()
		{
              { "NotEnough", shopData.id },
              { "NotEnoughCashPurchaseID", Mathf.Abs(PlayerData.Gold - price.Gold).ToString() },
              { "NotEnoughVipPurchaseID", Mathf.Abs(PlayerData.Vip - price.Vip).ToString() },
        };
        return payload;
	}
	#endregion
}
