using UnityEngine;
using System.Collections.Generic;
using Swrve.Messaging;
using System;

public class SwrveButtonEventListener : ISwrveCustomButtonListener
{
	public void OnAction(string customAction)
	{
		List<Param> actionParameters = new List<SwrveButtonEventListener.Param>();

		//remove "swrve://"
		string action = customAction.StartsWith("swrve://") ? customAction.Replace("swrve://", string.Empty) : customAction;

		//remove leading question mark
		action = action.StartsWith("?") ? action.Substring(1, action.Length-1) : action;

		if(String.IsNullOrEmpty(action))
			return;

		// For example, "purchase_id=pack1&currency_soft=100" gives [purchase_id:pack1] and
		// [currency_soft:100]. A piece with no '=' keeps val null, and anything after a second '='
		// is dropped.
		string[] paramsPacked = action.Split(new char[] { '&' });

		for(int i = 0; i < paramsPacked.Length; i++) {
			string[] pair = paramsPacked[i].Split(new char[] { '=' });
			Param custom = new Param();
			custom.name = pair[0];
			if(pair.Length > 1) {
				custom.val = pair[1];
			}

			actionParameters.Add(custom);
		}

		if(actionParameters.Count > 0) {
			// Only the first parameter picks the action, and names not listed here are ignored.
			switch ( actionParameters[0].name ) {
			case "purchase_id":
				InitiatePurchase(actionParameters);
				break;
			case "gift_item":
				GiveItem(actionParameters);
				break;
			case "gift_currency_hard":
			case "gift_currency_soft":
				GiveCurrency(actionParameters);
				break;
			case "goto":
				GoToMenu(actionParameters);
				break;
			case "event":
				ReportEvent(actionParameters);
				break;
			case "refill_fuel":
				RefillFuel(actionParameters);
				break;
			case "remove_special_offer":
				SuppressSpecialOffer(actionParameters);
				break;
			case "show_ad":
				ShowExtraCurrencyAd(actionParameters);
				break;
			}
		}

	}

	/// <summary>
	/// An optional soft and hard currency reward, plus an optional success event name, are stored
	/// on StoreManager before PurchaseItem runs. This happens only when the reward is not empty.
	/// The purchase itself starts whenever purchase_id is present.
	/// </summary>
	private void InitiatePurchase(List<Param> actionParameters) {
		Param nameParam = actionParameters.Find(p => p.name == "purchase_id");
		if(nameParam != null) {
			string purchaseId = nameParam.val;
			Reward instantReward = GetRewardFromParameters(actionParameters, "currency_soft", "currency_hard");
			if(!instantReward.IsEmpty()) {
				Param customPurchaseEvent = actionParameters.Find(p => p.name == "event_iap_successful");
				if(customPurchaseEvent != null) {
					StoreManager.AdditionalPurchaseEvent = customPurchaseEvent.val;
				}
				StoreManager.AdditionalPurchaseReward = instantReward;
			}

			StoreManager.PurchaseItem(purchaseId);
		}
	}

	/// <summary>
	/// Item ids that start with "Unlock" unlock a game mode; any other id must start with a car's
	/// event name. After the car name, "all_upgrades" maxes the car, nothing at all buys it, and
	/// anything else is a stat name followed by a level, for example the car name plus "Speed3".
	/// </summary>
	private void GiveItem(List<Param> actionParameters) {
		Param nameParam = actionParameters.Find(p => p.name == "gift_item");
		if(nameParam != null) {
			string itemId = nameParam.val;
			Param amountParam = actionParameters.Find(p => p.name == "item_amount");
			int amount = amountParam != null ? amountParam.IntVal : 1;
			if(itemId.StartsWith("Unlock")) {
				// Beginner marks "no match", so an Unlock id not listed below changes nothing.
				GameMode mode = GameMode.Beginner;
				switch(itemId) {
					case "UnlockStandard":
						mode = GameMode.Standard;
						break;
					case "UnlockExpert":
						mode = GameMode.Expert;
						break;
					case "UnlockMaster":
						mode = GameMode.Master;
						break;
				}
				if(mode != GameMode.Beginner) {
					GameModeData chosenMode = DataManager.Instance.chapterDataManager.Default.FindMode(m => m.mode == mode);
					if(chosenMode) {
						chosenMode.Unlock();
						RefreshIfMenu();
					}
				}
			} else {
				// Picks a car whose event name is a prefix of the item id; if no car matches,
				// nothing happens.
				CarData chosenCar = DataManager.Instance.carDataManager.Find(cd => itemId.StartsWith(SwrveReporter.GetCarEventName(cd)));
				if( chosenCar ) {
					string swrveCarId = SwrveReporter.GetCarEventName(chosenCar);

					if( itemId.EndsWith("all_upgrades") ) {
						chosenCar.UpgradeToMax();
						RefreshIfMenu();
					} else if( itemId != swrveCarId ) {
						string upgradeString = itemId.Replace(swrveCarId, string.Empty);

						// The last character is the level and the rest is the stat name, so
						// "NTanks2" gives "NTanks" and "2". This means only levels 0 to 9 can be
						// written.
						string upgradeTypeString = upgradeString.Substring(0, upgradeString.Length - 1);
						string upgradeLevelString = upgradeString.Substring(upgradeString.Length - 1, 1);

						// A stat name not listed below is treated like "Fuel" and upgrades
						// HitPoints.
						CarStatType upgradeType = CarStatType.HitPoints;
						switch( upgradeTypeString ) {
							case "Fuel":
								upgradeType = CarStatType.HitPoints;
								break;
							case "Speed":
								upgradeType = CarStatType.MaxSpeed;
								break;
							case "ACC":
								upgradeType = CarStatType.Acceleration;
								break;
							case "NOS":
								upgradeType = CarStatType.NitroSpeed;
								break;
							case "NTanks":
								upgradeType = CarStatType.NitroAmount;
								break;
						}

						// int.Parse throws if the last character is not a digit.
						int upgradeLevel = int.Parse(upgradeLevelString);

						chosenCar.ForceUpgrade(upgradeType, upgradeLevel);
						RefreshIfMenu();
					} else {
						chosenCar.Buy();
						RefreshIfMenu();
					}
				}
			}
		}
	}

	/// <summary>
	/// The trigger parameter carries the amount itself; for example,
	/// "gift_currency_soft=500&amp;gift_currency_hard=5" grants 500 soft and 5 hard. The reward is
	/// added first and reported after.
	/// </summary>
	private void GiveCurrency(List<Param> actionParameters) {
		Reward currencyReward = GetRewardFromParameters(actionParameters, "gift_currency_soft", "gift_currency_hard");

		PlayerData.AddReward(currencyReward);
		SwrveReporter.ReportCurrencyGiven(currencyReward);
	}

	private void GoToMenu(List<Param> actionParameters) {
	}

    private void ReportEvent(List<Param> actionParameters) {
        // The first parameter is the "event" entry, and its value is the event name sent on.
        SwrveReporter.ReportEvent(actionParameters[0].val);
    }

    private void RefillFuel(List<Param> actionParameters) {
        Param carNameParam = actionParameters.Find(p => p.name == "refill_fuel");
        string swrveCarId = carNameParam != null ? carNameParam.val : null;
        // Needs an exact match between the car's event name and the parameter value; with no
        // match, no repair starts.
        CarData fuelCar = DataManager.Instance.carDataManager.Find(cd => SwrveReporter.GetCarEventName(cd) == swrveCarId);
        if (fuelCar) {
            fuelCar.StartRepair();
        }
    }

    private void SuppressSpecialOffer(List<Param> actionParameters) {
        Param suppressedParam = actionParameters.Find(p => p.name == "remove_special_offer");
        if (suppressedParam != null) {
            // Only the exact text "true" turns suppression on. Any other value, including a
            // missing one, turns it off.
            DataManager.Instance.promoPackManager.IsSuppressed = suppressedParam.val == "true";
        }
    }

	private void ShowExtraCurrencyAd(List<Param> actionParameters) {
		Param videoFinishedEvent = actionParameters.Find(p => p.name == "event_successful_ad_shown");
		// The reward override and the event name are set before the video is requested. A missing
		// event parameter leaves the name as an empty string.
		InstantVideo.RewardOverride = GetRewardFromParameters(actionParameters, "currency_soft", "currency_hard");
		InstantVideo.VideoFinishedEventName = videoFinishedEvent != null ? videoFinishedEvent.val : String.Empty;
		MIVEFEN.MoPubLib.AdManagerBase<AdManager>.Instance.PlayVideoAd();
	}

	//utils

	private void RefreshIfMenu() {
		// Refreshes the current pane only while a menu controller exists.
		if(MenuControl.instance) {
			MenuControl.instance.RefreshCurrentPane();
		}
	}

	/// <summary>
	/// A missing key or a value that is not a number counts as 0, and the third Reward argument is
	/// always 0.
	/// </summary>
	private Reward GetRewardFromParameters(List<Param> actionParameters, string softKey, string hardKey) {
		Param softParam = actionParameters.Find(p => p.name == softKey);
		int soft = softParam != null ? softParam.IntVal : 0;
		Param hardParam = actionParameters.Find(p => p.name == hardKey);
		int hard = hardParam != null ? hardParam.IntVal : 0;
		return new Reward(soft, hard, 0);
	}

	private string GetTag() {
		return "[SwrveDeeplink] ";
	}

	private class Param {
		public string name;
		public string val;

		/// <summary>
		/// TryParse turns a null value or text such as "abc" into 0 instead of throwing.
		/// </summary>
		public int IntVal {
			get {
				int result;
				if(Int32.TryParse(val, out result)) {
					return result;
				}

				return 0;
			}
		}
	}
}
