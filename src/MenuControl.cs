using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Menu scene controller: shows one pane at a time and keeps the panes to go back to. Escape goes
/// to the current pane, which decides how to go back.
/// </summary>
public class MenuControl : MonoBehaviour, IEscapeBackable
{
	public static MenuControl instance;
	public static bool inputEnabled = true;
	public static bool isTrial;
	/// <summary>
	/// The map the race scene runs; the car is the last chosen one.
	/// </summary>
	public static MapData chosenMap;

	public Pane[] panes;
	public PlayerInfoBar playerInfoBar;
	public LevelUpWindow levelUpWindow;
	public GalleryWindow galleryWindow;
	public MapPane mapPane;
	public MapRewardsPane rewardsPane;
	public CarDetailsPane carDetailsPane;

	Pane currentPane;
	List<Pane> history = new List<Pane>();
	int panesMoving;

	GameModeData chosenGameMode;

	void Awake()
	{
		instance = this;
		inputEnabled = true;
		playerInfoBar.Init();
	}

	void Start()
	{
		levelUpWindow.Init();
		foreach (Pane pane in panes)
		{
			pane.gameObject.SetActive(false);
		}

		// On the first start the loader registers the menu once it hides, and an offer waits for
		// that so it is not stacked below the menu for the escape button. Otherwise the menu
		// registers before the first pane, so a popup that pane opens sits above it.
		bool loaderVisible = Loader.IsVisible;
		if (!loaderVisible)
		{
			EscapeButtonHandler.Register(this);
		}

		if (RaceData.IsCurrentFinished())
		{
			ShowPane(PaneType.Results, false);
		}
		else
		{
			ShowPane(PaneType.Main, false);
		}

		if (loaderVisible)
		{
			Loader.LoaderHidden += LoaderHidden;
		}
		else
		{
			OfferPromo();
		}
	}

	void LoaderHidden()
	{
		Loader.LoaderHidden -= LoaderHidden;
		OfferPromo();
	}

	void OfferPromo()
	{
		if (currentPane.type == PaneType.Main)
		{
			ShowPromo(true);
		}
	}

	void OnDestroy()
	{
		Loader.LoaderHidden -= LoaderHidden;
		EscapeButtonHandler.Deregister(this);
		foreach (Pane pane in panes)
		{
			pane.WillDestroy();
		}
	}

	Pane GetPane(PaneType type)
	{
		return Array.Find(panes, p => p.type == type);
	}

	/// <summary>
	/// A pane that cannot hide yet is only told to get ready, and the switch is dropped.
	/// </summary>
	public void ShowPane(PaneType type, bool addToHistory)
	{
		Pane pane = GetPane(type);
		if (currentPane)
		{
			if (currentPane == pane)
			{
				return;
			}
			if (!currentPane.CanHide())
			{
				currentPane.PrepareToHide();
				return;
			}
			if (addToHistory)
			{
				history.Add(currentPane);
			}
		}
		SwitchTo(pane);
	}

	void SwitchTo(Pane pane)
	{
		if (currentPane)
		{
			currentPane.Hide();
		}
		currentPane = pane;
		panesMoving++;
		inputEnabled = false;
		pane.Show();
	}

	/// <summary>
	/// With nothing to go back to, the game quits.
	/// </summary>
	public void GoBack()
	{
		if (history.Count == 0)
		{
			Application.Quit();
			return;
		}
		if (!currentPane.CanHide())
		{
			currentPane.PrepareToHide();
			return;
		}
		Pane previous = history[history.Count - 1];
		history.RemoveAt(history.Count - 1);
		SwitchTo(previous);
	}

	public void EscapeButtonAction()
	{
		currentPane.EscapeButtonAction();
	}

	public void PaneShown(Pane pane)
	{
		PaneStopped();
	}

	public void PaneWillHide(Pane pane)
	{
		panesMoving++;
		inputEnabled = false;
	}

	public void PaneHidden(Pane pane)
	{
		PaneStopped();
	}

	void PaneStopped()
	{
		panesMoving--;
		inputEnabled = panesMoving == 0;
	}

	public void RefreshCurrentPane()
	{
		currentPane.Refresh();
	}

	public PaneType GetCurrentPaneType()
	{
		return currentPane.type;
	}

	public void ShowShop()
	{
		ShowPane(PaneType.Shop, true);
	}

	public void ShowOptions()
	{
		ShowPane(PaneType.Options, true);
	}

	public void ShowSinglePlayer()
	{
		DataManager.Instance.chapterDataManager.Refresh();
		ShowPane(PaneType.ChooseMode, true);
	}

	public void ShowCarDetails(CarData car)
	{
		carDetailsPane.Load(car);
		ShowPane(PaneType.CarDetails, true);
	}

	public void ShowGalleryWindow()
	{
		galleryWindow.Show();
	}

	/// <summary>
	/// The rewards pane sets its list up when first shown, so it loads after showing.
	/// </summary>
	public void ShowRewardsForCurrentGameMode()
	{
		ShowPane(PaneType.Rewards, true);
		rewardsPane.Load(chosenGameMode);
	}

	/// <summary>
	/// With automatic set, a new pack may start first; the offer shows while a pack runs with time
	/// left and is not suppressed.
	/// </summary>
	public void ShowPromo(bool automatic)
	{
		PromoPackManager promo = DataManager.Instance.promoPackManager;
		if (automatic && promo.CanShowAnyNewPromoPack())
		{
			promo.AddAskAttempt();
			promo.StartNewPack();
			((MainPane)GetPane(PaneType.Main)).promoDisplay.Refresh();
		}
		if (promo.IsPromoOngoing && promo.SecondsToEnd > 0 && !promo.IsSuppressed)
		{
			PromoPackData pack = promo.CurrentPack;
			PopupManager.CreatePopup(PopupType.Confirm, () => StoreManager.PurchaseItem(pack.iapId), null, "Special Offer",
				pack.cashAmount + " cash and " + pack.vipAmount + " VIP");
		}
	}

	public void ChapterPicked(ChapterData chapter)
	{
		DataManager.Instance.chapterDataManager.Default = chapter;
		ShowPane(PaneType.ChooseMode, true);
	}

	public void GameModePicked(GameModeData mode)
	{
		chosenGameMode = mode;
		mapPane.Load(mode);
		ShowPane(PaneType.ChooseMap, true);
	}

	/// <summary>
	/// A car short of fuel for the map opens its details instead of the race.
	/// </summary>
	public void MapPicked(MapData map)
	{
		CarData car = DataManager.Instance.carDataManager.LastChosen;
		if (car.RemainingPlayerHitpoints < map.energyCost)
		{
			ShowCarDetails(car);
			return;
		}
		chosenMap = map;
		Application.LoadLevelAsync("Race");
	}

	/// <summary>
	/// Back from the results to the maps of the race's mode, with the mode and main panes behind.
	/// </summary>
	public void LeftResults()
	{
		chosenGameMode = RaceData.current.map.parent;
		RaceData.current = null;
		isTrial = false;
		mapPane.Load(chosenGameMode);
		history.Clear();
		history.Add(GetPane(PaneType.Main));
		history.Add(GetPane(PaneType.ChooseMode));
		ShowPane(PaneType.ChooseMap, false);
	}

	public void LevelupWindowHidden()
	{
		RefreshCurrentPane();
	}
}
