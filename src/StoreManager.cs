/*
 * Connects in-app purchases to the game. Init registers the current platform's products with the
 * billing library and hooks its callbacks. PurchaseItem maps a game id to its sku and starts a
 * purchase, locking out others. On completion, the sku is mapped back to an id and the matching
 * grant is applied. Any extra reward and event follow, listeners are told, and the extras are
 * cleared. A failure only records and reports the attempt and clears the extras.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Store purchases through Unibill; ids are the game's iap ids, and the store sees their skus.
/// </summary>
public static class StoreManager
{
	/// <summary>
	/// Raised when the billing library reports that it is ready.
	/// </summary>
	public static event Action Initd;
	public static event Action<string> ItemPurchasedEvent;

	/// <summary>
	/// True from the start of a purchase until it completes, fails or transactions are restored.
	/// PurchaseItem does nothing while it is set.
	/// </summary>
	public static bool IsLocked { get; set; }

	/// <summary>
	/// Extras for a single purchase, read when it ends and then reset by ClearPurchaseExtras.
	/// </summary>
	public static string CurrencyEventOverride;
	public static string AdditionalPurchaseEvent;
	public static Reward AdditionalPurchaseReward = Reward.empty;

	private static ShopDataManager Shop
	{
		get { return DataManager.Instance.shopDataManager; }
	}

	public static void Init()
	{
		List<ProductDefinition> products = new List<ProductDefinition>();
		foreach (IAPDefinition iap in Shop.GetCurrentPlatformIAPs())
		{
			products.Add(new ProductDefinition(iap.sku, iap.type == IAPDefinition.IAPType.Consumable ? PurchaseType.Consumable : PurchaseType.NonConsumable));
		}

		// Each handler is removed before being added, so it stays subscribed once even when Init
		// runs more than once.
		Unibiller.onBillerReady -= BillerReady;
		Unibiller.onBillerReady += BillerReady;
		Unibiller.onPurchaseCompleteEvent -= PurchaseCompleted;
		Unibiller.onPurchaseCompleteEvent += PurchaseCompleted;
		Unibiller.onPurchaseFailed -= PurchaseFailed;
		Unibiller.onPurchaseFailed += PurchaseFailed;
		Unibiller.onTransactionsRestored -= TransactionsRestored;
		Unibiller.onTransactionsRestored += TransactionsRestored;
		Unibiller.Initialise(products);
	}

	public static string GetPriceStringFor(string id)
	{
		IAPDefinition iap = FindIAP(i => i.id == id);
		// Shows the reference price with invariant formatting, so 1.5 gives "$1.50"; an unknown id
		// gives an empty string.
		return iap != null ? "$" + iap.referencePrice.ToString("0.00", CultureInfo.InvariantCulture) : string.Empty;
	}

	public static void PurchaseItem(string id)
	{
		IAPDefinition iap = FindIAP(i => i.id == id);
		// A purchase started while another is pending is ignored, as is an unknown id.
		if (!IsLocked && iap != null)
		{
			IsLocked = true;
			Unibiller.initiatePurchase(iap.sku);
		}
	}

	public static bool IsCurrencyIAP(string id)
	{
		return Shop.GetData(id) != null;
	}

	public static bool IsCarPurchaseIAP(string id)
	{
		return DataManager.Instance.carDataManager.Find(cd => cd.purchaseId == id) != null;
	}

	public static bool IsCarUpgradeIAP(string id)
	{
		return DataManager.Instance.carDataManager.Find(cd => cd.upgradePurchaseId == id) != null;
	}

	public static bool IsModeUnlockIAP(string id)
	{
		return DataManager.Instance.chapterDataManager.Default.FindMode(m => m.purchaseId == id) != null;
	}

	public static bool IsPackIAP(string id)
	{
		return DataManager.Instance.promoPackManager.FindPack(p => p.iapId == id) != null;
	}

	private static IAPDefinition FindIAP(Predicate<IAPDefinition> match)
	{
		return Array.Find(Shop.GetCurrentPlatformIAPs(), match);
	}

	private static string GetId(PurchasableItem item)
	{
		// The reverse of PurchaseItem's lookup: the store reports skus, while the game works in
		// ids.
		return FindIAP(i => i.sku == item.Id).id;
	}

	private static void BillerReady(UnibillState state)
	{
		if (Initd != null)
		{
			Initd();
		}
	}

	private static void PurchaseCompleted(PurchaseEvent purchase)
	{
		IsLocked = false;
		string id = GetId(purchase.PurchasedItem);
		// The checks run in this order and only the first match is granted, so an id found in two
		// categories gets a single grant.
		if (IsCurrencyIAP(id))
		{
			ShopData data = Shop.GetData(id);
			PlayerData.AddReward(new Reward(data.softReward, data.hardReward, 0));
			DisableAdsIf(data.disablesAds);
			SwrveReporter.ReportSuccessfulCurrencyIAP(id, purchase.Receipt, null, CurrencyEventOverride);
		}
		else if (IsCarPurchaseIAP(id))
		{
			CarData car = DataManager.Instance.carDataManager.Find(cd => cd.purchaseId == id);
			car.Buy();
			DisableAdsIf(car.disableAdsWhenPurchasedViaIAP);
			SwrveReporter.ReportSuccessfulCarPurchaseIAP(id, purchase.Receipt, null);
		}
		else if (IsCarUpgradeIAP(id))
		{
			CarData car = DataManager.Instance.carDataManager.Find(cd => cd.upgradePurchaseId == id);
			car.UpgradeToMax();
			DisableAdsIf(car.disableAdsWhenUpgradedViaIAP);
			SwrveReporter.ReportSuccessfulCarUpgradeIAP(id, purchase.Receipt, null);
		}
		else if (IsModeUnlockIAP(id))
		{
			DataManager.Instance.chapterDataManager.Default.FindMode(m => m.purchaseId == id).Unlock();
			SwrveReporter.ReportSuccessfulModeUnlockIAP(id, purchase.Receipt, null);
		}
		else if (IsPackIAP(id))
		{
			// The pack's contents are granted by PromoPackManager on ItemPurchasedEvent.
			SwrveReporter.ReportSuccessfulPackIAP(id, purchase.Receipt, null);
		}

		// The extra reward is added after every completed purchase; it stays Reward.empty unless
		// something set it.
		PlayerData.AddReward(AdditionalPurchaseReward);
		SwrveReporter.ReportCurrencyGiven(AdditionalPurchaseReward);
		if (!string.IsNullOrEmpty(AdditionalPurchaseEvent))
		{
			SwrveReporter.ReportEvent(AdditionalPurchaseEvent);
		}

		// Listeners receive the game id after the grants are applied and before the extras are
		// cleared.
		if (ItemPurchasedEvent != null)
		{
			ItemPurchasedEvent(id);
		}
		ClearPurchaseExtras();
	}

	private static void PurchaseFailed(PurchasableItem item)
	{
		IsLocked = false;
		string id = GetId(item);
		SessionInfo.AddIAPFailedTime(id);
		SwrveReporter.ReportFailedIAP(id, CurrencyEventOverride);
		ClearPurchaseExtras();
	}

	private static void TransactionsRestored(bool success)
	{
		// A restore only releases the lock; nothing is granted here.
		IsLocked = false;
	}

	private static void DisableAdsIf(bool disablesAds)
	{
		if (disablesAds)
		{
			AdManager.Instance.AdsEnabled = false;
		}
	}

	/// <summary>
	/// The extras belong to one purchase, so they never carry over to the next.
	/// </summary>
	private static void ClearPurchaseExtras()
	{
		CurrencyEventOverride = null;
		AdditionalPurchaseEvent = null;
		AdditionalPurchaseReward = Reward.empty;
	}
}
