/*
 * Shows one car's stats and status, and runs the actions its buttons offer. Load stores the car,
 * makes an owned car the last chosen one and calls Refresh. Refresh derives a CarState from
 * ownership, unlock, repair delay and repairability, and uses it to set the buttons, price, lock
 * and new-car label. Buying and refilling first open a spend confirmation popup. Their confirm
 * callbacks try the spend again and act only if it succeeds, then reload or refresh the pane.
 */
using UnityEngine;

/// <summary>
/// One car up close: stats, fuel, buying, repair, upgrades and the fuel window. Opened from the
/// garage, so the play button stays hidden.
/// </summary>
public class CarDetailsPane : Pane
{
	public MenuCarShowcase carShowcase;
	public GameObject infoGroup;
	public TextMesh nameDisplay;
	public TextMesh powerDisplay;
	public CarStatBar speedBar;
	public CarStatBar accelerationBar;
	public CarStatBar nitroSpeedBar;
	public CarStatBar nitroAmountBar;
	public HitpointCarStatBar fuelBar;
	public CarDetailsButtons buttons;
	public CarDetailsPrice price;
	public CarDetailsLock carLock;
	public CarDetailsNewCarLabel newCarLabel;
	public CarDetailsUpgradeWindow upgradeWindow;
	public FuelWindow fuelWindow;

	/// <summary>
	/// The car on show. Load sets it and every other method reads it, so Load must run before
	/// Refresh or any action.
	/// </summary>
	private CarData car;

	public void Load(CarData car)
	{
		this.car = car;
		// An owned car looked at becomes the one to race with.
		if (car.IsOwned)
		{
			DataManager.Instance.carDataManager.LastChosen = car;
		}
		carShowcase.Show(car.model);
		newCarLabel.Init();
		Refresh();
	}

	public override void Refresh()
	{
		// The car refreshes its own data first, so the state and figures below are read after
		// that.
		car.Refresh(true);
		CarState state = GetState();
		buttons.SetForState(state, car.displayName, true);

		nameDisplay.text = car.displayName;
		powerDisplay.text = car.GetCurrentPower().ToString();
		speedBar.SetForActual(car.dtData.maxSpeed);
		accelerationBar.SetForActual(car.dtData.accelTime);
		nitroSpeedBar.SetForActual(car.nitroData.maxSpeed);
		nitroAmountBar.SetForActual(car.nitroData.tanks);
		fuelBar.SetForActual(car.hitPoints, car.RemainingPlayerHitpoints);

		if (!car.IsOwned)
		{
			price.SetPrice("Price", car.buyCost);
		}
		else if (state == CarState.BeingRepaired)
		{
			price.SetPriceAndTime("Skip", car.GetRefillSkipPrice(), car.RepairDelay);
			// Refreshes again when the repair is done, to leave the BeingRepaired state.
			this.Reinvoke(Refresh, car.RepairDelay);
		}
		else
		{
			price.Hide();
		}

		if (state == CarState.Locked)
		{
			carLock.ShowLevelLock(car.levelToUnlock, car.buyCost);
		}
		else if (car.HasRepairDelay() || car.HasUpgradeDelay())
		{
			carLock.ShowTimeLock(car.RepairDelay, car.LongestUpgradeDelay);
		}
		else
		{
			carLock.Hide();
		}

		// A car counts as new only when it is unlocked but not yet owned, and the car manager
		// returns the NewCarUnlocked marker for it.
		bool isNew = state == CarState.Unlocked && DataManager.Instance.carDataManager.FindCarIndex(car) == CarDataManager.NewCarUnlocked;
		// The label is toggled, and its animation played, only when the wanted state differs from
		// the current one, so repeated refreshes do not restart it.
		if (isNew != newCarLabel.IsActive())
		{
			newCarLabel.Toggle(isNew);
			if (isNew)
			{
				newCarLabel.Play();
			}
		}
	}

	/// <summary>
	/// Order matters: ownership is checked first, then an active repair delay before repairability,
	/// so a car under repair never reports Repairable.
	/// </summary>
	private CarState GetState()
	{
		if (!car.IsOwned)
		{
			return car.isUnlocked ? CarState.Unlocked : CarState.Locked;
		}
		if (car.HasRepairDelay())
		{
			return CarState.BeingRepaired;
		}
		return car.CanRepair() ? CarState.Repairable : CarState.Ready;
	}

	public void ToggleShowcaseMode()
	{
		infoGroup.SetActive(!infoGroup.activeSelf);
	}

	private void BuyAction()
	{
		// This only checks that the player can afford the car; the spend itself happens in
		// ConfirmBuy.
		if (PlayerData.CanSpendResources(car.buyCost))
		{
			PopupManager.CreateSpendConfirmPopup(car.buyCost, ConfirmBuy, null, "Buy", "Are you sure you want\n to buy this car?", "BUY");
		}
		else
		{
			PopupManager.CreateInsufficientFundsPopup(car.buyCost);
		}
	}

	private void ConfirmBuy()
	{
		// The spend is tried again on confirm, and the car is bought only if it succeeds.
		if (PlayerData.TrySpendingResources(car.buyCost))
		{
			SwrveReporter.ReportIngamePurchase(SwrveReporter.GetCarEventName(car), car.buyCost);
			car.Buy();
			// Reloading rather than just refreshing makes the now-owned car the last chosen one.
			Load(car);
		}
	}

	private void BuyIAPAction()
	{
		// The outcome arrives later through StoreManager's purchase callbacks, not here.
		StoreManager.PurchaseItem(car.purchaseId);
	}

	private void RepairAction()
	{
		if (car.CanRepair())
		{
			car.StartRepair();
			Refresh();
		}
	}

	/// <summary>
	/// Fills the tank now for the refill skip price, whether repairing or not.
	/// </summary>
	private void SkipAction()
	{
		Price skipPrice = car.GetRefillSkipPrice();
		if (PlayerData.CanSpendResources(skipPrice))
		{
			PopupManager.CreateSpendConfirmPopup(skipPrice, ConfirmSkip, null, "Refill", "Are you sure you want\n to refill the fuel?", "REFILL");
		}
		else
		{
			PopupManager.CreateInsufficientFundsPopup(skipPrice);
		}
	}

	private void ConfirmSkip()
	{
		// The skip price is fetched again here rather than reused from SkipAction.
		if (PlayerData.TrySpendingResources(car.GetRefillSkipPrice()))
		{
			car.SetPlayerHPToMax();
			fuelWindow.Hide();
			Refresh();
		}
	}

	private void FuelAction()
	{
		// The fuel upgrade is offered only for an owned car whose hit points have a next level.
		fuelWindow.SetUpgradeActive(car.IsOwned && car.hitPoints.HasNextLevel);
		fuelWindow.Show();
	}

	private void UpgradesAction()
	{
		if (car.IsOwned)
		{
			// The fuel window is closed first, so only the upgrade window is shown.
			fuelWindow.Hide();
			upgradeWindow.Load(car);
			upgradeWindow.Show();
		}
	}

	private void PreviousAction()
	{
		// The car manager picks the neighbouring owned car, and Load shows it and makes it the
		// last chosen one.
		Load(DataManager.Instance.carDataManager.ChoosePreviousOwned());
	}

	private void NextAction()
	{
		Load(DataManager.Instance.carDataManager.ChooseNextOwned());
	}
}
