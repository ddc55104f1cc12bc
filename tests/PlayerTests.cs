/*
 * Tests of the player's cars and wallet through the menu. Helpers open the garage and a car's
 * details through their buttons, confirm spend popups and find upgrade groups by stat type. The
 * tests cover buying, timed upgrades and skips, fuel and its refill timer, XP and level-up
 * unlocks, all-or-nothing spending, repair, infinite energy and the chosen car, and several of
 * them restart on dataPath to check what each car saves. Timers run on the wall clock, so tests
 * rewrite saved ticks to make a timer look finished instead of waiting.
 */
using System;
using UnityEngine;
using Xunit;
using static TestGame;

public class PlayerTests
{
	static CarData Car(string id)
	{
		return DataManager.Instance.carDataManager.Find(id);
	}

	/// <summary>
	/// Main pane → garage; the car's card there.
	/// </summary>
	static GarageCarDisplay OpenGarage(CarData car)
	{
		Open(Pane(PaneType.Main), "ShowGarageAction");
		// Cards are matched by the name they display, so the result is null if no card shows the
		// car's displayName.
		return Array.Find(((GaragePane)Pane(PaneType.Garage)).carDisplays, d => d.carNameDisplay.text == car.displayName);
	}

	/// <summary>
	/// The car's details, reached by a tap on its card in the garage.
	/// </summary>
	static CarDetailsPane OpenCar(CarData car)
	{
		Open(OpenGarage(car), "PressedAction");
		// Checks that the tap opened the car details before the pane is used.
		Assert.Equal(PaneType.CarDetails, MenuControl.instance.GetCurrentPaneType());
		return MenuControl.instance.carDetailsPane;
	}

	static void ConfirmSpend()
	{
		Press(UnityEngine.Object.FindObjectOfType<SpendPopup>(), "ConfirmAction");
	}

	static CarDetailsUpgradeGroup Group(CarDetailsPane pane, CarStatType type)
	{
		// Groups are matched by the stat type of their current stat bar; the result is null if
		// none matches.
		return Array.Find(pane.upgradeWindow.groups, g => g.currentStatBar.statType == type);
	}

	[Fact]
	public void CarIsBoughtWithEnoughGoldAndRefusedWithout()
	{
		StartMenu();
		CarData car = Car("c2");
		// The running pack offers c2, which lets the end of the offer be checked after the
		// purchase.
		Assert.Equal("c2", DataManager.Instance.promoPackManager.CurrentPack.carId);
		Assert.False(car.IsOwned);
		CarDetailsPane pane = OpenCar(car);
		Assert.True(pane.buttons.buyButton.gameObject.activeSelf);

		// With no gold, buying opens the insufficient funds popup and nothing is bought.
		Press(pane, "BuyAction");
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<InsufficientFundsPopup>());
		Assert.False(car.IsOwned);
		ClosePopups();

		// The reward is the cost plus 10 gold and the exact VIP cost, so buying leaves 10 gold and
		// 0 VIP.
		PlayerData.AddReward(new Reward(car.buyCost.Gold + 10, car.buyCost.Vip, 0));
		Press(pane, "BuyAction");
		ConfirmSpend();
		Assert.True(car.IsOwned);
		Assert.Equal(10, PlayerData.Gold);
		Assert.Equal(0, PlayerData.Vip);
		Assert.False(pane.buttons.buyButton.gameObject.activeSelf);
		// A bought car becomes the last chosen car.
		Assert.Same(car, DataManager.Instance.carDataManager.LastChosen);
		// The running starter pack offered this car: buying it ends the offer.
		Assert.False(DataManager.Instance.promoPackManager.IsPromoOngoing);
	}

	[Fact]
	public void UpgradeIsStartedSkippedForVipAndFinishedByTheTimer()
	{
		StartMenu();
		CarData car = Car("c1");
		CarDetailsPane pane = OpenCar(car);
		Press(pane, "UpgradesAction");
		Assert.True(pane.upgradeWindow.IsActive());

		DataProperty speed = car.dtData.maxSpeed;
		Price upgradePrice = speed.NextPrice;
		Price skipPrice = speed.NextSkipPrice;
		DataProperty accel = car.dtData.accelTime;
		// The funds cover exactly the speed upgrade, its skip and the acceleration upgrade, so the
		// gold ends at 0.
		PlayerData.AddReward(new Reward(upgradePrice.Gold + accel.NextPrice.Gold, upgradePrice.Vip + skipPrice.Vip + accel.NextPrice.Vip, 0));

		Press(Group(pane, CarStatType.MaxSpeed), "Upgrade");
		ConfirmSpend();
		Assert.True(speed.IsUpgrading());
		Assert.True(car.HasUpgradeDelay());
		// The last user update sent records the car's upgrade count under its upgrades key.
		Assert.Equal("1", SwrveComponent.Instance.SDK.UserUpdates[^1]["1_Hatchback_c1_upgrades"]);
		Assert.Equal(skipPrice.Vip + accel.NextPrice.Vip, PlayerData.Vip);

		// Skipping finishes the running upgrade at once for VIP.
		Press(Group(pane, CarStatType.MaxSpeed), "Skip");
		ConfirmSpend();
		Assert.False(speed.IsUpgrading());
		Assert.Equal(1, speed.currLevel);
		Assert.Equal(accel.NextPrice.Vip, PlayerData.Vip);

		// The delay is read before the upgrade starts, while NextDelay still refers to level 1.
		int delay = accel.NextDelay;
		Press(Group(pane, CarStatType.Acceleration), "Upgrade");
		ConfirmSpend();
		Assert.True(accel.IsUpgrading());
		Assert.Equal(0, accel.currLevel);
		// The wall clock is not stepped: the upgrade is read back as one that ended just now.
		accel.Load("0|" + DateTime.Now.Ticks);
		// Stepping past the delay lets the timer check see the finished upgrade and move the stat
		// to level 1.
		EngineHost.StepSeconds(delay + 2);
		Assert.False(accel.IsUpgrading());
		Assert.Equal(1, accel.currLevel);
		Assert.Equal(0, PlayerData.Gold);
	}

	[Fact]
	public void FuelIsSpentAndRefilledByTheTimer()
	{
		StartMenu();
		CarData car = Car("c1");
		int max = car.hitPoints.CurrentValue;
		// Spending fuel below the maximum starts the refill timer.
		car.AddHitpoints(-2);
		Assert.Equal(max - 2, car.RemainingPlayerHitpoints);
		Assert.True(car.energyTimer.IsRunning);

		// One refill period (and a second) has passed since the timer started.
		car.energyTimer.LoadFromString(DateTime.Now.AddSeconds(-car.GetFuelRefillTime() - 1).Ticks.ToString());
		// Opening the garage refreshes the car, which adds one unit for the elapsed period.
		GarageCarDisplay display = OpenGarage(car);
		Assert.Equal(max - 1, car.RemainingPlayerHitpoints);
		Assert.Equal((max - 1) + "/" + max, display.hitPointDisplay.text);
		Assert.True(car.energyTimer.IsRunning);
		// One unit is still missing, so the full refill time is within one period.
		Assert.InRange(car.energyTimer.GetFullRefillTime(), 1, car.GetFuelRefillTime());

		Notifications.Scheduled.Clear();
		// Pausing schedules the fuel-full notification.
		EngineHost.Pause(true);
		Assert.Contains(Notifications.Scheduled, n => n.title == "Your fuel is full");
		EngineHost.Pause(false);

		// The fuel window closes with its button; its refill is paid in VIP and fills the tank at once.
		Open(display, "PressedAction");
		CarDetailsPane pane = MenuControl.instance.carDetailsPane;
		Press(pane, "FuelAction");
		Press(pane.fuelWindow, "Hide");
		Assert.False(pane.fuelWindow.IsActive());
		Press(pane, "FuelAction");
		Assert.True(pane.fuelWindow.IsActive());
		// The reward is exactly the refill skip price, so VIP returns to 0.
		PlayerData.AddReward(new Reward(0, car.GetRefillSkipPrice().Vip, 0));
		Press(pane.fuelWindow, "SkipAction");
		ConfirmSpend();
		Assert.True(car.HasFullHitpoints());
		Assert.False(car.energyTimer.IsRunning);
		Assert.Equal(0, PlayerData.Vip);
		Assert.False(pane.fuelWindow.IsActive());
	}

	[Fact]
	public void XpRaisesTheLevelOpensTheLevelUpWindowAndUnlocksTheCarLockedByIt()
	{
		MenuControl menu = StartMenu();
		CarData buggy = Car("c3");
		CarDetailsPane pane = OpenCar(buggy);
		Assert.True(pane.buttons.unlockButton.gameObject.activeSelf);
		Assert.False(pane.buttons.buyButton.gameObject.activeSelf);
		// The lock shows 2 while the player is at level 0, and the level-up window shows 2 at
		// level 1, so displayed levels are one above the stored value.
		Assert.Equal("2", pane.carLock.levelDisplay.text);
		Assert.Equal(0, PlayerData.Level);
		// Adding 50 XP past the threshold leaves 50 XP in the new level.
		PlayerData.AddExp(PlayerData.NextLevelXP() + 50);
		EngineHost.Step();
		Assert.Equal(1, PlayerData.Level);
		Assert.Equal(50, PlayerData.Xp);
		// The next threshold is 2000, shown with a space as the group separator.
		Assert.Equal("50 / 2 000", menu.playerInfoBar.GetComponentInChildren<XPDisplayBar>().display.text);
		Assert.True(menu.levelUpWindow.IsActive());
		Assert.Equal("2", menu.levelUpWindow.levelDisplay.text);
		// The player bar's level text updates only after a delay.
		EngineHost.StepSeconds(2f);
		Assert.Equal("2", menu.playerInfoBar.levelDisplay.display.text);

		// Closing the window shows the car unlocked at this level as new.
		Press(menu.levelUpWindow, "Hide");
		// Closing the window sets NewCarUnlocked to 2 and shows c3 as buyable and new.
		Assert.Equal(2, CarDataManager.NewCarUnlocked);
		Assert.True(pane.buttons.buyButton.gameObject.activeSelf);
		Assert.True(pane.newCarLabel.IsActive());
		Assert.False(pane.carLock.gameObject.activeSelf);

		EngineHost.Quit();
		StartMenu(dataPath);
		Assert.Equal(1, PlayerData.Level);
		// 50 of 2000 XP gives a level progress of 0.025 after the reload.
		Assert.Equal(0.025f, PlayerData.LevelProgress);
	}

	[Fact]
	public void SpendingTakesBothCurrenciesOrNeither()
	{
		StartMenu();
		PlayerData.AddReward(new Reward(100, 5, 0));
		int goldShort = 0;
		int vipShort = 0;
		Action onGold = () => goldShort++;
		Action onVip = () => vipShort++;
		PlayerData.InsufficientGoldEvent += onGold;
		PlayerData.InsufficientVipEvent += onVip;
		try
		{
			// The VIP is 1 short, so nothing is taken and only the VIP event fires.
			Assert.False(PlayerData.TrySpendingResources(new Price(50, 6)));
			Assert.Equal(100, PlayerData.Gold);
			Assert.Equal(5, PlayerData.Vip);
			Assert.Equal(0, goldShort);
			Assert.Equal(1, vipShort);

			Assert.True(PlayerData.TrySpendingResources(new Price(50, 5)));
			Assert.Equal(50, PlayerData.Gold);
			Assert.Equal(0, PlayerData.Vip);
		}
		finally
		{
			// The handlers are removed in finally because the events are static and would
			// otherwise stay attached for later tests.
			PlayerData.InsufficientGoldEvent -= onGold;
			PlayerData.InsufficientVipEvent -= onVip;
		}
	}

	[Fact]
	public void CarIsSavedAndLoadedAcrossARestart()
	{
		StartMenu();
		CarData car = Car("c2");
		// Changes several saved fields at once: ownership, a level, a running upgrade, fuel and a
		// repair.
		car.Buy();
		car.dtData.maxSpeed.FinishUpgrade();
		car.nitroData.tanks.StartUpgrade();
		car.AddHitpoints(-1);
		int fuel = car.RemainingPlayerHitpoints;
		car.StartRepair();

		EngineHost.Quit();
		StartMenu(dataPath);
		car = Car("c2");
		Assert.True(car.IsOwned);
		Assert.True(car.isUnlocked);
		Assert.Equal(1, car.dtData.maxSpeed.currLevel);
		Assert.True(car.nitroData.tanks.IsUpgrading());
		Assert.Equal(fuel, car.RemainingPlayerHitpoints);
		Assert.True(car.HasRepairDelay());
		Assert.True(car.energyTimer.IsRunning);
		// An untouched car stays unowned after the reload.
		Assert.False(Car("c3").IsOwned);
	}

	[Fact]
	public void RepairAndUpgradeDelaysHoldTheCarInTheGarage()
	{
		StartMenu();
		CarData car = Car("c1");
		car.AddHitpoints(-1);
		Assert.True(car.CanRepair());
		GarageCarDisplay display = OpenGarage(car);

		Press(display, "RepairAction");
		Assert.True(car.HasRepairDelay());
		Assert.False(car.CanRepair());
		// The repair delay equals one fuel refill period.
		Assert.Equal(car.GetFuelRefillTime(), car.RepairDelay);
		Assert.Equal("Repairing", display.lockOverlay.label.text);

		// Saved with the repair's end a second ago, then loaded again.
		string[] saved = PlayerPrefs.GetString(car.saveKey).Split(',');
		// Index 8 of the comma-separated save string holds the repair end in ticks.
		saved[8] = DateTime.Now.AddSeconds(-1).Ticks.ToString();
		PlayerPrefs.SetString(car.saveKey, string.Join(",", saved));
		car.Load();
		// A repair end in the past restores full fuel on load.
		Assert.False(car.HasRepairDelay());
		Assert.True(car.HasFullHitpoints());

		car.dtData.accelTime.StartUpgrade();
		int delay = car.LongestUpgradeDelay;
		// A second may pass after the upgrade starts, hence the range.
		Assert.InRange(delay, car.dtData.accelTime.NextDelay - 1, car.dtData.accelTime.NextDelay);
		// Refresh and one frame let the overlay switch to the upgrade.
		display.Refresh();
		EngineHost.Step();
		Assert.Equal("Upgrading", display.lockOverlay.label.text);
		Assert.Equal(Helper.SecondsToTimeString(car.LongestUpgradeDelay), display.lockOverlay.timeDisplay.text);

		Notifications.Scheduled.Clear();
		// Pausing with an upgrade running schedules the all-upgrades-finished notice.
		EngineHost.Pause(true);
		Assert.Contains(Notifications.Scheduled, n => n.title == "All your car upgrades have been finished!");
	}

	[Fact]
	public void InfiniteEnergyKeepsTheTankFull()
	{
		StartMenu();
		CarData infCar = Car("c3");
		Assert.True(infCar.lastUpgradeIsInfiniteEnergy);
		infCar.Buy();
		// Upgrading c3 to the maximum reaches its last upgrade, which gives infinite energy.
		infCar.UpgradeToMax();
		infCar.AddHitpoints(-5);
		// Fuel stays at 100 and no refill timer runs.
		Assert.Equal(100, infCar.RemainingPlayerHitpoints);
		Assert.True(infCar.HasFullHitpoints());
		Assert.False(infCar.energyTimer.IsRunning);

		CarData car = Car("c1");
		// Infinite energy set directly on c1 is kept across the restart, while c2 still loses
		// fuel.
		car.SetInfiniteEnergy();
		car.AddHitpoints(-2);
		Assert.True(car.HasFullHitpoints());

		EngineHost.Quit();
		StartMenu(dataPath);
		Car("c1").AddHitpoints(-2);
		Assert.True(Car("c1").HasFullHitpoints());
		Car("c2").AddHitpoints(-2);
		Assert.False(Car("c2").HasFullHitpoints());
	}

	[Fact]
	public void PreviousAndNextSkipCarsNotOwnedAndTheChoiceIsKept()
	{
		StartMenu();
		Car("c3").Buy();
		CarDetailsPane pane = OpenCar(Car("c1"));
		// Next goes from c1 to c3, skipping the unowned c2, and then wraps back to c1.
		Press(pane, "NextAction");
		Assert.Equal(Car("c3").displayName, pane.nameDisplay.text);
		Press(pane, "NextAction");
		Assert.Equal(Car("c1").displayName, pane.nameDisplay.text);
		Press(pane, "PreviousAction");
		Assert.Equal(Car("c3").displayName, pane.nameDisplay.text);

		// The car last shown is kept as the chosen car across the restart.
		EngineHost.Quit();
		StartMenu(dataPath);
		Assert.Same(Car("c3"), DataManager.Instance.carDataManager.LastChosen);
	}
}
