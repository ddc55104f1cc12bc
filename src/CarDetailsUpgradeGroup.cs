/*
 * Drives one stat's row in the upgrade window: current and next stat bars, the upgrade gain,
 * price, wait time and one button whose role depends on whether the stat can upgrade, is upgrading
 * or is maxed. Refresh is the hub. It rereads the DataProperty, applies an upgrade whose time has
 * passed, and while an upgrade runs it ticks a countdown and schedules itself to run again at the
 * end. Purchases go through confirm popups and spend resources, then the parent window saves the
 * car and reacts.
 */
using UnityEngine;

public class CarDetailsUpgradeGroup : MonoBehaviour 
{
	public CarDetailsUpgradeWindow parent;

	private DataProperty currentDataProperty;

	public CarStatBar currentStatBar;
	public CarStatBar nextUpgradeStatBar;

	public TextMesh powerDisplay;

	public GameObject timeGroup;
	public TextMesh timeDisplay;

	public GameObject priceGroup;
	public TextMesh priceDisplay;
	public SpriteRenderer priceIcon;

	private int currentValue = -1;
	private int secondsToGo;
	/// <summary>
	/// Once Refresh(int) has run, every later Refresh passes the stored value to the stat bars.
	/// Set(property) does not clear it.
	/// </summary>
	private bool hasCurrentValue;
	private Price currentPrice;

	public ColoredMenuButtonWithLabel button;
	public GameObject exclamationMark;

	public bool showChangeInsteadOfPower;

	private enum UpgradeState
	{
		ReadyToUpgrade,
		Upgrading,
		CantUpgrade,
	}
	
	public void Set(DataProperty property, int currentValue)
	{
		currentDataProperty = property;
		Refresh(currentValue);
	}

	public void Set(DataProperty property)
	{
		currentDataProperty = property;
		Refresh();
	}

	public void Refresh(int currentValue)
	{
		hasCurrentValue = true;

		this.currentValue = currentValue;

		Refresh();
	}

	private CarStatType GetCurrentStatType()
	{ 
		return currentStatBar.statType;
	}

	public void Refresh()
	{
		// Cancels both the tick and any scheduled Refresh, so repeated refreshes do not stack
		// timers.
		CancelInvoke();

		if (!hasCurrentValue)
		{
			currentStatBar.SetForNext(currentDataProperty);
		}
		else
		{
			currentStatBar.SetForNext(currentDataProperty, currentValue);
		}

		if (currentDataProperty.HasNextLevel)
		{
			if (!hasCurrentValue)
			{
				nextUpgradeStatBar.SetForUpgrade(currentDataProperty);
			}
			else
			{
				nextUpgradeStatBar.SetForUpgrade(currentDataProperty, currentValue);
			}

			priceGroup.SetActive(true);
			timeGroup.SetActive(true);

			if (powerDisplay)
			{
				if (showChangeInsteadOfPower)
				{
					// The gain is the difference to the next level, in raw value or in power. For
					// example, power 40 going to 46 shows "+6".
					powerDisplay.text = "+" + (currentDataProperty.NextValue - currentDataProperty.CurrentValue);
				}
				else
				{
					powerDisplay.text = "+" + (currentDataProperty.NextPower - currentDataProperty.CurrentPower);
				}
			}

			if (currentDataProperty.IsUpgrading())
			{
				if (currentDataProperty.IsUpgradeFinishPending())
				{
					// A finished timer is applied here, and Refresh then runs again to draw the
					// new level, which may be another upgrade or MAX.
					currentDataProperty.FinishUpgrade();

					if (GetCurrentStatType() == CarStatType.HitPoints) parent.HPUpgradeFinished();

					Refresh();
				}
				else
				{
					StartTicker(currentDataProperty.UpgradeSecondsLeft);
					
					SetPrice(currentDataProperty.NextSkipPrice);
					SetButton(UpgradeState.Upgrading);
				}
			}
			else
			{
				StopTicker();
				SetUpgradeTime(currentDataProperty.NextDelay);

				SetButton(UpgradeState.ReadyToUpgrade);
				SetPrice(currentDataProperty.NextPrice);

				// The mark is shown only when the next upgrade's price can be paid now.
				if (exclamationMark) exclamationMark.SetActive(PlayerData.CanSpendResources(currentDataProperty.NextPrice));
			}
		}
		else
		{
			nextUpgradeStatBar.SetForMax();

			priceGroup.SetActive(false);
			timeGroup.SetActive(false);

			SetButton(UpgradeState.CantUpgrade);
			if (exclamationMark) exclamationMark.SetActive(false);

			if (powerDisplay)
			{
				powerDisplay.text = "MAX";
			}
		}
	}

	public void RefreshForInf()
	{
		Refresh();
		// This runs after Refresh, which would otherwise redraw the current bar.
		currentStatBar.SetForInf();
		
		if (powerDisplay)
		{
			powerDisplay.text = "-";
		}
	}

	public void RefreshForNextInf()
	{
		Refresh();

		if (powerDisplay)
		{
			powerDisplay.text = "INF";
		}
	}

	public void StartTicker(int seconds)
	{
		secondsToGo = seconds;

		Tick();
		this.ReinvokeRepeating(Tick, 1, 1);

		// Tick has already shown the start value and decremented it. For 5 seconds, the display
		// shows 5, then 4 down to 0, and Refresh fires at 5 s to take the finish branch.
		this.Reinvoke(Refresh, secondsToGo + 1);
	}

	private void Tick()
	{
		SetUpgradeTime(secondsToGo);

		if (secondsToGo > 0) secondsToGo--;
	}

	public void StopTicker()
	{
		this.CancelInvoke(Tick);
	}

	public void SetUpgradeTime(int upgradeSeconds)
	{
		timeDisplay.text = Timer.FormatSeconds(upgradeSeconds);
	}

	public void SetPrice(Price price)
	{
		currentPrice = price;

		if (price.HasGoldPrice())
		{
			priceIcon.sprite = SpriteManager.Instance.menuGoldLight;
			priceDisplay.text = price.Gold.ToString();
		}
		else if (price.HasVipPrice())
		{
			priceIcon.sprite = SpriteManager.Instance.menuVipLight;
			priceDisplay.text = price.Vip.ToString();
		}
	}

	private void SetButton(UpgradeState state)
	{
		switch (state)
		{
		case UpgradeState.ReadyToUpgrade:
			button.Set(this, "Upgrade", MenuButtonColor.Green, "Upgrade");
			break;

		case UpgradeState.Upgrading:
			button.Set(this, "Skip", MenuButtonColor.Yellow, "Skip");
			break;

		case UpgradeState.CantUpgrade:
			button.Toggle(false);
			break;
		}
	}

	private void Upgrade()
	{
		// An affordable price goes through a confirm popup to ConfirmUpgrade. Otherwise a funds
		// popup is shown.
		if (PlayerData.CanSpendResources(currentPrice))
			PopupManager.CreateSpendConfirmPopup(currentPrice, ConfirmUpgrade, null, "Upgrade", "Are you sure you want\n to upgrade this stat?", "UPGRADE");
		else
		{
			// HitPoints uses a car-specific key and other stats a generic one, plus a currency
			// suffix. For car 3 with a gold price: "purchase.car3.upgrade.fuel.not_enough.cash".
			string statId = currentStatBar.statType == CarStatType.HitPoints ? "purchase.car" + parent.Car.id + ".upgrade.fuel.not_enough" : "purchase.upgrade.part.not_enough";
			statId += currentPrice.HasGoldPrice() ? ".cash" : ".vip";
			PopupManager.CreateInsufficientFundsPopup(currentPrice, statId);
		}
	}

	private void ConfirmUpgrade()
	{
		if (PlayerData.CanSpendResources(currentPrice))
			SwrveReporter.ReportUpgradePurchase(parent.Car, currentStatBar.statType, currentDataProperty.currLevel + 1);

		if (PlayerData.TrySpendingResources(currentPrice)) 
		{
			SwrveReporter.ReportIngameUpgradePurchase(parent.Car, currentStatBar.statType, currentDataProperty.currLevel + 1, currentPrice, false);
			currentDataProperty.StartUpgrade();

			parent.SaveCar();
			parent.UpgradeChanged();
			Notifications.AskForNotifs();

			SwrveUserProperties.CarUpgraded(parent.Car);
		}
	}

	public void FullUpgrade()
	{
		currentDataProperty.FullUpgrade();

		parent.SaveCar();
		Refresh();	
	}

	private void Skip()
	{
		if (PlayerData.CanSpendResources(currentPrice))
			PopupManager.CreateSpendConfirmPopup(currentPrice, ConfirmSkip, null, "Skip Time", "Are you sure you want\n to skip the wait?", "SKIP");
		else
		{
			string statId = "purchase.car" + parent.Car.id + ".upgrade.skip_time.not_enough";
			statId += currentPrice.HasGoldPrice() ? ".cash" : ".vip";
			PopupManager.CreateInsufficientFundsPopup(currentPrice, statId);
		}
	}

	private void ConfirmSkip()
	{
		// If the spend fails, nothing changes.
		if (PlayerData.TrySpendingResources(currentPrice)) 
		{
			SwrveReporter.ReportIngameUpgradePurchase(parent.Car, currentStatBar.statType, currentDataProperty.currLevel + 1, currentPrice, true);

			currentDataProperty.FinishUpgrade();

			if (GetCurrentStatType() == CarStatType.HitPoints) parent.HPUpgradeFinished();

			parent.SaveCar();
			parent.UpgradeChanged();
		}
	}
}
