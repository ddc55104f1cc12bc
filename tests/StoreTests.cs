/*
 * Drives the store, promo pack, rater and deep-link flows through TestGame's static helpers,
 * beginning each test from StartMenu or Boot and asserting on gold, VIP, car state, popups and
 * what the Sdk records. Purchases in these tests are expected to fail unless
 * Unibiller.ApproveNextPurchase is called first, so approval is armed just before the single press
 * meant to succeed. Several tests quit the engine and start again on dataPath to check what
 * survives a restart through PlayerPrefs. The last tests call the IAP kind checks and SwrveBuckets
 * directly, with no UI involved.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class StoreTests
{
	/// <summary>
	/// Read on every use rather than cached, so each test sees the SDK of whatever component
	/// instance is current.
	/// </summary>
	static Swrve.SwrveSDK Sdk
	{
		get { return SwrveComponent.Instance.SDK; }
	}

	[Fact]
	public void ShopPurchaseRefusedGrantsNothingApprovedGrantsTheItemsCurrency()
	{
		StartMenu();
		Open(Pane(PaneType.Main), "ShowShopAction");
		ShopPane shop = (ShopPane)Pane(PaneType.Shop);
		// Array.Find returns null when no display has this id, so a missing gold_small shows up as
		// a null reference on the next line rather than as a failed assertion.
		ShopDisplay pile = Array.Find(shop.displays, d => d.id == "gold_small");
		Assert.Equal("Buy $0.99", pile.priceDisplay.text);
		int gold = PlayerData.Gold;

		// With no approval armed, this press must leave gold, the purchased window and the IAP log
		// untouched.
		Press(pile, "ClickedAction");
		Assert.Equal(gold, PlayerData.Gold);
		Assert.False(shop.purchasedWindow.IsActive());
		Assert.Empty(Sdk.IapPurchases);

		// Approval is armed only here, immediately before the press it is meant to let through.
		Unibiller.ApproveNextPurchase();
		Press(pile, "ClickedAction");
		Assert.Equal(gold + 5000, PlayerData.Gold);
		Assert.True(shop.purchasedWindow.IsActive());
		Assert.Equal("Pile of Gold", shop.purchasedWindow.nameDisplay.text);
		var iap = Assert.Single(Sdk.IapPurchases);
		// The expected product id carries the item name and its soft, hard and no_ads amounts, and
		// the soft 5000 matches the gold gained above.
		Assert.Equal("Inap.Pile of Gold.soft5000.hard0.no_ads0", iap.productId);
		Assert.Equal("5000", iap.rewards["soft"]["amount"]);
		// Compared to three decimal places because the price is a floating value.
		Assert.Equal(0.99, iap.price, 3);

		// The video item goes to the ads, which have no fill.
		int vip = PlayerData.Vip;
		// Only the first display with IsVideo is pressed, and the popup found afterwards is taken
		// as the sign that no reward came.
		Press(Array.Find(shop.displays, d => d.IsVideo), "ClickedAction");
		Assert.Equal(vip, PlayerData.Vip);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<Popup>());
	}

	[Fact]
	public void InsufficientFundsBuysTheBestItemAndEachTryIsReportedWithItsBucket()
	{
		StartMenu();
		int vip = PlayerData.Vip;
		// Three refused tries, each asking for 500 VIP more than the player owns.
		for (int tries = 1; tries <= 3; tries++)
		{
			PopupManager.CreateInsufficientFundsPopup(new Price(0, vip + 500), "tier.expert.unlock_vip.not_enough");
			Press(UnityEngine.Object.FindObjectOfType<InsufficientFundsPopup>(), "ConfirmAction");
		}
		var failed = Sdk.NamedEvents.Where(e => e.name == "tier.expert.unlock_vip.not_enough.purchase_failed").ToList();
		// Each failure reports a bucket taken from the try count: tries one and two fall in 1-2
		// and the third in 3-5, the same ranges BucketsPutValuesInTheirRanges checks.
		Assert.Equal(new[] { "1-2", "1-2", "3-5" }, failed.Select(e => e.payload["PurchaseFailedAmount"]));
		Assert.Equal(3, Sdk.NamedEvents.Count(e => e.name == "tier.expert.unlock_vip.not_enough.tap_buy"));
		Assert.Equal(vip, PlayerData.Vip);

		Unibiller.ApproveNextPurchase();
		PopupManager.CreateInsufficientFundsPopup(new Price(0, vip + 500), "tier.expert.unlock_vip.not_enough");
		Press(UnityEngine.Object.FindObjectOfType<InsufficientFundsPopup>(), "ConfirmAction");
		// A gain of 20 rather than the 500 asked for shows that the popup bought one item,
		// vip_small, not the whole shortfall.
		Assert.Equal(vip + 20, PlayerData.Vip);
		var success = Sdk.NamedEvents.Last(e => e.name.EndsWith(".purchase_success"));
		Assert.Equal("tier.expert.unlock_vip.not_enough.purchase_success", success.name);
		Assert.Equal("vip_small", success.payload["purchase_ID"]);
		// The test expects no currency event override to be left behind once the purchase
		// succeeds.
		Assert.Null(StoreManager.CurrencyEventOverride);
	}

	[Fact]
	public void PromoPackOfferedBoughtWithApprovalAndAnExpiredOneCleared()
	{
		StartMenu(keepOffer: true);
		PromoPackManager promo = DataManager.Instance.promoPackManager;
		Assert.Equal("starter", promo.CurrentPack.id);
		// Going to the background asks for a reminder three hours before the 48 hour offer ends.
		Notifications.Scheduled.Clear();
		// Pausing is what schedules the reminder; the 44.9 to 45.0 hour window is 48 minus 3, less
		// the little time the test has already run.
		EngineHost.Pause(true);
		var reminder = Assert.Single(Notifications.Scheduled);
		Assert.InRange((reminder.time - DateTime.Now).TotalHours, 44.9, 45.0);
		EngineHost.Pause(false);
		CarData car = DataManager.Instance.carDataManager.Find("c2");
		Assert.False(car.IsOwned);
		int gold = PlayerData.Gold;
		int vip = PlayerData.Vip;

		Unibiller.ApproveNextPurchase();
		// The offer popup that StartMenu left open with keepOffer is the one confirmed here.
		Press(UnityEngine.Object.FindObjectOfType<Popup>(), "ConfirmAction");
		Assert.Equal(gold + 10000, PlayerData.Gold);
		Assert.Equal(vip + 50, PlayerData.Vip);
		Assert.True(car.IsOwned);
		Assert.False(promo.IsPromoOngoing);
		// The starter pack gives no infinite energy: the tank still empties.
		car.AddHitpoints(-1);
		Assert.Equal(car.hitPoints.CurrentValue - 1, car.RemainingPlayerHitpoints);
		// After the purchase, the first three fields of the saved record are empty and only the
		// trailing 1 remains.
		Assert.Equal("|||1", PlayerPrefs.GetString("PromoPacks"));

		// An offer whose time runs out while the app is in the background.
		EngineHost.Pause(true);
		// The record has four fields separated by |: a pack id twice, the end time in DateTime
		// ticks, and a trailing 1. Ending it a minute ago and reloading gives a current pack with
		// zero seconds left.
		PlayerPrefs.SetString("PromoPacks", "buggy_pack|buggy_pack|" + DateTime.Now.AddMinutes(-1).Ticks + "|1");
		promo.Load();
		Assert.Equal("buggy_pack", promo.CurrentPack.id);
		Assert.Equal(0, promo.SecondsToEnd);
		MainPane main = (MainPane)Pane(PaneType.Main);
		// Refresh is expected to hide the promo display because the pack has already ended.
		main.promoDisplay.Refresh();
		Assert.False(main.promoDisplay.gameObject.activeSelf);
		EngineHost.Pause(false);
		Assert.False(promo.IsPromoOngoing);
	}

	[Fact]
	public void ADeclinedNewOfferStaysOnTheMainPaneWithItsCountdown()
	{
		StartMenu(keepOffer: true);
		MainPane main = (MainPane)Pane(PaneType.Main);
		Press(UnityEngine.Object.FindObjectOfType<Popup>(), "CloseAction");
		Assert.True(main.promoDisplay.gameObject.activeInHierarchy);
		Assert.Equal("10000", main.promoDisplay.goldDisplay.text);
		// Only hours and minutes are matched, so the seconds that pass during setup cannot break
		// the check on a fresh 48 hour offer.
		Assert.StartsWith("47h 59m", main.promoDisplay.timeDisplay.text);
	}

	[Fact]
	public void AnOfferWhoseTimeRanOutWhileTheGameWasClosedIsNotShownAtTheNextStart()
	{
		StartMenu();
		EngineHost.Quit();
		// The car pack, the last pack there is, ended a minute ago.
		PlayerPrefs.SetString("PromoPacks", "buggy_pack|buggy_pack|" + DateTime.Now.AddMinutes(-1).Ticks + "|1");
		PlayerPrefs.Save();
		StartMenu(dataPath, keepOffer: true);
		Assert.Null(UnityEngine.Object.FindObjectOfType<Popup>());
	}

	/// <summary>
	/// The lowest button answers "no" and asks again next session; the middle one thanks the player
	/// and, like the highest, is kept.
	/// </summary>
	[Theory]
	[InlineData("LowAction", "no", false, true)]
	[InlineData("midAction", "low", true, false)]
	[InlineData("HighAction", "high", false, false)]
	public void RaterShownOnItsTriggerAndAgainOnlyAfterALowAnswer(string button, string answer, bool thanks, bool asksAgain)
	{
		StartMenu();
		// The first trigger's default is a game won: none after a loss.
		SessionInfo.RemoveGameBalance();
		StandardRater.TryShowing(0);
		Assert.Null(UnityEngine.Object.FindObjectOfType<RaterPopup>());

		SessionInfo.AddGameCount();
		SessionInfo.AddGameBalance();
		StandardRater.TryShowing(0);
		RaterPopup popup = UnityEngine.Object.FindObjectOfType<RaterPopup>();
		Press(popup, button);
		// Assert.False on a Unity object uses its overridden bool conversion, which is false once
		// the object is destroyed, so every answer closes the popup.
		Assert.False(popup);
		Assert.Equal(new[] { answer }, StandardRater.Instance.Answers);
		Assert.Equal(thanks, UnityEngine.Object.FindObjectsOfType<Popup>().Any(p => p.bodyDisplay.text == "Thanks!"));

		// The next run counts its games from none.
		EngineHost.Quit();
		StartMenu(dataPath);
		StandardRater.TryShowing(0);
		Assert.Null(UnityEngine.Object.FindObjectOfType<RaterPopup>());
		SessionInfo.AddGameCount();
		SessionInfo.AddGameBalance();
		StandardRater.TryShowing(0);
		Assert.Equal(asksAgain, UnityEngine.Object.FindObjectOfType<RaterPopup>() != null);
	}

	[Fact]
	public void DeepLinkGivesCurrencyAndACarUpgrade()
	{
		StartMenu();
		Assert.IsType<SwrvePushNotifListener>(Sdk.PushNotificationListener);
		int gold = PlayerData.Gold;
		int vip = PlayerData.Vip;
		// gift_currency_soft and gift_currency_hard add to gold and VIP, and each grant is also
		// recorded in CurrenciesGiven as a currency and amount pair with a double amount.
		Sdk.GlobalCustomButtonListener.OnAction("swrve://?gift_currency_soft=150&gift_currency_hard=3");
		Assert.Equal(gold + 150, PlayerData.Gold);
		Assert.Equal(vip + 3, PlayerData.Vip);
		Assert.Contains(("soft", 150.0), Sdk.CurrenciesGiven);
		Assert.Contains(("hard", 3.0), Sdk.CurrenciesGiven);

		CarData car = DataManager.Instance.carDataManager.Find("c1");
		// The gift item is the car's event name followed by the upgrade name, and Speed2 is
		// expected to set max speed to level 2.
		Sdk.GlobalCustomButtonListener.OnAction("swrve://?gift_item=" + SwrveReporter.GetCarEventName(car) + "Speed2");
		Assert.Equal(2, car.dtData.maxSpeed.currLevel);
	}

	[Fact]
	public void DeepLinkActionsEachDoTheirPart()
	{
		StartMenu();
		Swrve.Messaging.ISwrveCustomButtonListener listener = Sdk.GlobalCustomButtonListener;
		CarData buggy = DataManager.Instance.carDataManager.Find("c3");
		string buggyName = SwrveReporter.GetCarEventName(buggy);
		GameModeData expert = DataManager.Instance.chapterDataManager.Default.FindMode(m => m.mode == GameMode.Expert);
		Assert.False(expert.isUnlocked);

		// All five links run before any assertion, so a failure here does not show which link
		// caused it.
		listener.OnAction("swrve://?gift_item=UnlockExpert");
		listener.OnAction("swrve://?gift_item=" + buggyName);
		listener.OnAction("swrve://?gift_item=" + buggyName + "all_upgrades");
		listener.OnAction("swrve://?event=campaign.opened");
		listener.OnAction("swrve://?remove_special_offer=true");
		Assert.True(expert.isUnlocked);
		Assert.True(buggy.IsOwned);
		Assert.True(buggy.IsFullyUpgraded());
		Assert.Contains(Sdk.NamedEvents, e => e.name == "campaign.opened");
		Assert.True(DataManager.Instance.promoPackManager.IsSuppressed);

		buggy.AddHitpoints(-1);
		// refill_fuel on a damaged car is expected to start a repair delay rather than refill at
		// once.
		listener.OnAction("swrve://?refill_fuel=" + buggyName);
		Assert.True(buggy.HasRepairDelay());

		// No video fill: the campaign's reward waits for a video that never comes.
		int vip = PlayerData.Vip;
		// The hard currency from the link is parked in RewardOverride to wait for a video, so VIP
		// stays where it was.
		listener.OnAction("swrve://?show_ad&currency_hard=5&event_successful_ad_shown=campaign.video");
		Assert.Equal(5, InstantVideo.RewardOverride.Vip);
		Assert.Equal(vip, PlayerData.Vip);
	}

	[Fact]
	public void RestoreFindsNothingAndFreesTheStore()
	{
		StartMenu();
		int gold = PlayerData.Gold;
		int answers = 0;
		Action<bool> seen = ok => answers++;
		// The handler is subscribed only around the press, so the counter sees just this restore,
		// which must answer once and leave the store unlocked.
		Unibiller.onTransactionsRestored += seen;
		Press(Pane(PaneType.Main), "Restore");
		Unibiller.onTransactionsRestored -= seen;
		Assert.Equal(1, answers);
		Assert.False(StoreManager.IsLocked);
		Assert.Equal(gold, PlayerData.Gold);
	}

	[Fact]
	public void DeepLinkCarPurchaseGrantsTheCarItsBonusAndRemovesAdsAsTheIapSheetSays()
	{
		StartMenu();
		CarData buggy = DataManager.Instance.carDataManager.Find("c3");
		int gold = PlayerData.Gold;
		Unibiller.ApproveNextPurchase();
		// One link carries the product id, an extra soft reward and the event to send on success;
		// the extra 500 must be paid and AdditionalPurchaseReward left empty afterwards.
		Sdk.GlobalCustomButtonListener.OnAction("swrve://?purchase_id=car_buggy&currency_soft=500&event_iap_successful=campaign.buggy");
		Assert.True(buggy.IsOwned);
		Assert.Equal(gold + 500, PlayerData.Gold);
		Assert.Contains(Sdk.NamedEvents, e => e.name == "campaign.buggy");
		Assert.Contains(Sdk.NamedEvents, e => e.name == "purchase.carc3.money.purchase_success");
		Assert.False(AdManager.Instance.AdsEnabled);
		Assert.True(StoreManager.AdditionalPurchaseReward.IsEmpty());
	}

	[Fact]
	public void PromoEligibilityFollowsTheRequirementsAndOffersTheStarterPackFirst()
	{
		Boot(null);
		PromoPackManager promo = DataManager.Instance.promoPackManager;
		Assert.Equal(1, SessionInfo.Session);
		PromoPackReq req = promo.GetCurrentReq();
		Assert.Same(promo.reqs[0], req);
		Assert.True(promo.CanShowAnyNewPromoPack());
		Assert.Equal("starter", promo.GetFirstValidPackData().id);

		// Each requirement is moved one step past the current state and back to find its boundary:
		// one game short blocks every new pack.
		req.minimumGames = SessionInfo.GameCounter + 1;
		Assert.False(promo.CanShowAnyNewPromoPack());
		req.minimumGames = SessionInfo.GameCounter;
		// An ask attempt on its own leaves the requirement unsatisfied even with enough games
		// played.
		promo.AddAskAttempt();
		Assert.False(promo.IsReqSatisfied(req));

		// Once the starter car is owned, the car pack comes once its race is reached.
		DataManager.Instance.carDataManager.Find("c2").Buy();
		PromoPackData carPack = promo.GetPackData("buggy_pack");
		int highestRace = DataManager.Instance.chapterDataManager.chapters[0].GetHighestPromoOrder();
		// A minimumRace above the highest race reached hides the car pack, and one equal to it
		// shows the pack.
		carPack.minimumRace = highestRace + 1;
		Assert.Null(promo.GetFirstValidPackData());
		carPack.minimumRace = highestRace;
		Assert.Equal("buggy_pack", promo.GetFirstValidPackData().id);

		// Once a pack has started, no further new pack is offered.
		promo.StartNewPack();
		Assert.False(promo.CanShowAnyNewPromoPack());
		Assert.Null(promo.GetFirstValidPackData());
	}

	[Fact]
	public void IapKindsFollowTheSheets()
	{
		Boot(null);
		Func<string, bool>[] kinds = { StoreManager.IsCurrencyIAP, StoreManager.IsCarPurchaseIAP, StoreManager.IsCarUpgradeIAP,
			StoreManager.IsModeUnlockIAP, StoreManager.IsPackIAP };
		string[] ids = { "vip_big", "car_muscle", "upgrade_buggy", "unlock_master", "pack_starter" };
		// Each checker must accept only the id at its own index and reject the rest along with an
		// unknown id, so both arrays have to stay in the same order.
		for (int k = 0; k < kinds.Length; k++)
		{
			for (int i = 0; i < ids.Length; i++)
			{
				Assert.Equal(i == k, kinds[k](ids[i]));
			}
			Assert.False(kinds[k]("no_such_iap"));
		}
	}

	[Fact]
	public void BucketsPutValuesInTheirRanges()
	{
		// Edge cases: zero IAP tries and a power of 5000 both give an empty string, 10 is the top
		// of video's 6-10 and 11 starts 11-Inf, and a time diff of -3 lands in -4--3.
		Assert.Equal(string.Empty, SwrveBuckets.GetIAPTimesBucketValue(0));
		Assert.Equal("1-2", SwrveBuckets.GetIAPTimesBucketValue(2));
		Assert.Equal("6-10", SwrveBuckets.GetIAPTimesBucketValue(7));
		Assert.Equal("11-Inf", SwrveBuckets.GetIAPTimesBucketValue(500));
		Assert.Equal("6-10", SwrveBuckets.GetInstantVideoBucketValue(10));
		Assert.Equal("11-Inf", SwrveBuckets.GetInstantVideoBucketValue(11));
		Assert.Equal("MinusInf--15", SwrveBuckets.GetTimeDiffBucketValue(-40));
		Assert.Equal("-4--3", SwrveBuckets.GetTimeDiffBucketValue(-3));
		Assert.Equal("15-Inf", SwrveBuckets.GetTimeDiffBucketValue(40));
		Assert.Equal("-200--101", SwrveBuckets.GetPowerBucketValue(-150));
		Assert.Equal("101-200", SwrveBuckets.GetPowerBucketValue(150));
		Assert.Equal(string.Empty, SwrveBuckets.GetPowerBucketValue(5000));
	}
}
