/*
 * Shows the game modes of the default chapter as displays in a horizontal scroll list and handles
 * clicks on them. WillShow rebuilds the displays only when the default chapter has changed since
 * the last load. A click picks an unlocked mode, asks to spend the unlock cost, or starts a store
 * purchase. The mode that waits for confirmation is kept until the confirm callback runs.
 */
using UnityEngine;

/// <summary>
/// Menu pane listing the game modes of the chosen chapter; a click picks an unlocked mode or offers
/// the unlock price.
/// </summary>
public class GameModePane : Pane
{
	public HorizontalScrollList scrollList;
	private ChapterData chapter;
	private GameModeDisplay[] modeDisplays;
	private GameModeData modePendingUnlock;

	public override void Init()
	{
		// The list is initialized before the base pane, which may show the pane and so reach Load.
		scrollList.Init();
		base.Init();
	}

	protected override void WillShow()
	{
		base.WillShow();
		if (chapter != DataManager.Instance.chapterDataManager.Default)
		{
			Load(DataManager.Instance.chapterDataManager.Default);
		}
		Refresh();
	}

	private void Load(ChapterData chapter)
	{
		this.chapter = chapter;
		scrollList.Clear();
		modeDisplays = new GameModeDisplay[chapter.ModeCount];
		for (int i = 0; i < modeDisplays.Length; i++)
		{
			modeDisplays[i] = GameModeDisplay.Create();
			modeDisplays[i].Load(this, chapter.gameModes[i], scrollList, false);
			scrollList.AddElement(modeDisplays[i].transform);
		}

		scrollList.FitBoundsToLength();
	}

	/// <summary>
	/// Recomputes the completion percents first, since they decide which modes unlock; a new mode
	/// plays its unlock animation once.
	/// </summary>
	public override void Refresh()
	{
		DataManager.Instance.chapterDataManager.Refresh();
		foreach (GameModeDisplay modeDisplay in modeDisplays)
		{
			modeDisplay.Refresh();
		}

		foreach (GameModeData mode in chapter.gameModes)
		{
			// Clearing isNew after the displays refresh makes each unlock animation play once.
			mode.isNew = false;
		}
	}

	/// <summary>
	/// A locked mode with no price and no purchase id does nothing when clicked.
	/// </summary>
	public void GameModeClicked(GameModeData mode)
	{
		if (mode.isUnlocked)
		{
			MenuControl.instance.GameModePicked(mode);
		}
		else if (!mode.costToUnlock.HasNoPrices())
		{
			modePendingUnlock = mode;
			if (PlayerData.CanSpendResources(mode.costToUnlock))
			{
				PopupManager.CreateSpendConfirmPopup(mode.costToUnlock, UnlockPendingMode, null,
					"Unlock", "Are you sure you want to unlock?", "UNLOCK");
			}
			else
			{
				PopupManager.CreateInsufficientFundsPopup(mode.costToUnlock);
			}
		}
		else if (!string.IsNullOrEmpty(mode.purchaseId))
		{
			StoreManager.PurchaseItem(mode.purchaseId);
		}
	}

	private void UnlockPendingMode()
	{
		// The cost is checked again on confirm, since resources may have changed after the popup
		// opened.
		if (modePendingUnlock && PlayerData.TrySpendingResources(modePendingUnlock.costToUnlock))
		{
			modePendingUnlock.Unlock();
			SwrveReporter.ReportModePurchase(modePendingUnlock);
			Refresh();
		}
	}

	public void ShowUnlockedPopup()
	{
		PopupManager.CreatePopup(PopupType.Info, null, null, "Unlocked", "A new tier is unlocked!");
	}
}
