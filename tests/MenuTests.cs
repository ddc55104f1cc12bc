/*
 * Menu tests that drive the game through its UI. TestGame helpers start the menu, open panes by
 * named button actions and press back or escape, while EngineHost steps frames and simulates
 * pointers, keys, pausing and quitting. The tests check pane switching, the escape back stack of
 * menu and popups, spend confirmation, options persistence, the input lock while a pane moves,
 * button release, the trailer and list dragging. Tests that restart pass dataPath to StartMenu, so
 * the second run reads what the first one saved.
 */
using System;
using UnityEngine;
using Xunit;
using static TestGame;

public class MenuTests
{
	[Fact]
	public void MainToShopAndBackWithEscape()
	{
		// keepOffer: true keeps the offer popup that the menu shows at start.
		MenuControl menu = StartMenu(keepOffer: true);
		Popup offer = UnityEngine.Object.FindObjectOfType<Popup>();
		Assert.Equal(PaneType.Main, menu.GetCurrentPaneType());
		// The menu sits first on the back stack and the popup last; escape acts on the last entry.
		Assert.Equal(new IEscapeBackable[] { menu, offer }, EscapeButtonHandler.backStack);
		Escape();
		// One frame passes so the destroyed popup reads as false.
		EngineHost.Step();
		Assert.False(offer);
		Assert.Equal(PaneType.Main, menu.GetCurrentPaneType());
		Assert.Equal(new IEscapeBackable[] { menu }, EscapeButtonHandler.backStack);

		Open(Pane(PaneType.Main), "ShowShopAction");
		Assert.Equal(PaneType.Shop, menu.GetCurrentPaneType());
		Assert.True(Pane(PaneType.Shop).gameObject.activeSelf);
		Assert.False(Pane(PaneType.Main).gameObject.activeSelf);

		Back();
		Assert.Equal(PaneType.Main, menu.GetCurrentPaneType());
		Assert.False(Pane(PaneType.Shop).gameObject.activeSelf);
		Assert.Equal(new IEscapeBackable[] { menu }, EscapeButtonHandler.backStack);

		// On the main pane it quits: the declined offer, still running, asks for its reminder and is
		// kept, so the next start offers the next pack rather than the starter pack again.
		Notifications.Scheduled.Clear();
		// With only the menu on the stack, escape on the main pane quits.
		Escape();
		Assert.Contains(Notifications.Scheduled, n => n.title == "Special offer is about to end!");
		// Restarting on the saved data path checks the offer state that was kept on quit.
		StartMenu(dataPath, keepOffer: true);
		Assert.Equal("buggy_pack", DataManager.Instance.promoPackManager.CurrentPack.id);
	}

	[Fact]
	public void SpendConfirmationAcceptedThenDeclined()
	{
		StartMenu();
		// The 500 gold added makes sure the 120 spend succeeds.
		PlayerData.AddReward(new Reward(500, 0, 0));
		int gold = PlayerData.Gold;
		Price price = new Price(120, 0);
		// The popup runs this action on confirm; it is the only place gold is taken.
		Action spend = () => PlayerData.TrySpendingResources(price);

		PopupManager.CreateSpendConfirmPopup(price, spend, null, "Upgrade", "Sure?", "UPGRADE");
		SpendPopup popup = UnityEngine.Object.FindObjectOfType<SpendPopup>();
		Assert.Equal("120", popup.firstPriceDisplay.text);
		Assert.Equal("UPGRADE", popup.tapActionDisplay.text);
		// The popup registers itself on top of the back stack.
		Assert.Same(popup, EscapeButtonHandler.backStack[EscapeButtonHandler.backStack.Count - 1]);
		MenuScene.Press(MenuScene.Button(popup, "ConfirmAction"));
		EngineHost.Step();
		Assert.Equal(gold - 120, PlayerData.Gold);
		Assert.False(popup);
		Assert.DoesNotContain(popup, EscapeButtonHandler.backStack);

		PopupManager.CreateSpendConfirmPopup(price, spend, null, "Upgrade", "Sure?", "UPGRADE");
		popup = UnityEngine.Object.FindObjectOfType<SpendPopup>();
		// Escape closes the popup without running the spend, so the gold stays the same.
		Escape();
		EngineHost.Step();
		Assert.Equal(gold - 120, PlayerData.Gold);
		Assert.False(popup);
		Assert.Equal(PaneType.Main, MenuControl.instance.GetCurrentPaneType());
	}

	[Fact]
	public void OptionsSavedAndReadBackWithMusicFollowing()
	{
		StartMenu();
		MusicController music = UnityEngine.Object.FindObjectOfType<MusicController>();
		// The source volume is the option times a base level; dividing by the option recovers that
		// base.
		float baseVolume = music.source.volume / Options.MusicVolume;
		Open(Pane(PaneType.Main), "SettingsAction");
		Pane options = Pane(PaneType.Options);
		// One press of the unit toggle switches to MPH.
		MenuScene.Press(MenuScene.Button(options, "ChangeUnitAction"));
		Assert.Equal(SpeedDisplayUnits.MPH, Options.SpeedUnits);

		OptionsBar bar = Array.Find(options.GetComponentsInChildren<OptionsBar>(), b => b.barType == OptionsBarType.Music);
		Vector3 pointer = new Vector3(Screen.width * 0.55f, Screen.height * 0.5f, 0f);
		// The expected volume is where the pointer's world x lies between the bar's start and end,
		// clamped to 0..1.
		float expected = Mathf.Clamp01((Camera.main.ScreenToWorldPoint(pointer).x - bar.startX) / (bar.endX - bar.startX));
		EngineHost.PointerDown(bar.slider.gameObject);
		EngineHost.PointerDrag(bar.slider.gameObject, pointer);
		EngineHost.PointerUp(bar.slider.gameObject);
		Assert.Equal(expected, Options.MusicVolume, 4);
		Assert.Equal(baseVolume * expected, music.source.volume, 4);

		// Saved on leaving the pane; the next start, in a fresh process, reads them back.
		Back();
		// These are changed in memory after saving, so the values read after the restart must come
		// from storage.
		Options.MusicVolume = 1f;
		Options.SpeedUnits = SpeedDisplayUnits.KPH;
		EngineHost.Quit();
		StartMenu(dataPath);
		Assert.Equal(SpeedDisplayUnits.MPH, Options.SpeedUnits);
		Assert.Equal(expected, Options.MusicVolume, 4);
	}

	[Fact]
	public void EscapeActsOnTheTopItemOnly()
	{
		MenuControl menu = StartMenu();
		Open(Pane(PaneType.Main), "SettingsAction");
		MenuScene.Press(MenuScene.Button(Pane(PaneType.Options), "GalleryAction"));
		Assert.True(menu.galleryWindow.IsActive());

		// The gallery is open over the options, so the first back closes only the gallery and the
		// second leaves the options.
		Back();
		Assert.False(menu.galleryWindow.IsActive());
		Assert.Equal(PaneType.Options, menu.GetCurrentPaneType());

		Back();
		Assert.Equal(PaneType.Main, menu.GetCurrentPaneType());
	}

	[Fact]
	public void NoBackAndNoButtonsWhileAPaneMoves()
	{
		MenuControl menu = StartMenu();
		// The press starts the pane move and disables input until the move ends.
		MenuScene.Press(MenuScene.Button(Pane(PaneType.Main), "ShowShopAction"));
		Assert.False(MenuControl.inputEnabled);
		// Escape and a second button press during the move are both ignored.
		Escape();
		MenuScene.Press(MenuScene.Button(Pane(PaneType.Main), "SettingsAction"));
		// One second is enough for the move to finish and input to return.
		EngineHost.StepSeconds(1f);
		Assert.True(MenuControl.inputEnabled);
		Assert.Equal(PaneType.Shop, menu.GetCurrentPaneType());

		Back();
		Assert.Equal(PaneType.Main, menu.GetCurrentPaneType());
	}

	[Fact]
	public void MenuButtonCallsItsMethodOnRelease()
	{
		MenuControl menu = StartMenu();
		MenuButton button = MenuScene.Button(Pane(PaneType.Main), "SettingsAction");
		// Holding the button does nothing, even for a second; the action runs only on release.
		EngineHost.PointerDown(button.gameObject);
		EngineHost.StepSeconds(1f);
		Assert.Equal(PaneType.Main, menu.GetCurrentPaneType());
		EngineHost.PointerUp(button.gameObject);
		EngineHost.StepSeconds(1f);
		Assert.Equal(PaneType.Options, menu.GetCurrentPaneType());
	}

	[Fact]
	public void TrailerPlaysAfterATapAndIgnoresTapsUntilItReturns()
	{
		StartMenu();
		GameObject trailer = Pane(PaneType.Main).GetComponentInChildren<PlayIntro>().gameObject;
		Handheld.PlayedMovies.Clear();
		EngineHost.PointerDown(trailer);
		EngineHost.Step();
		// A second tap in the next frame is ignored, and the movie starts only after a short
		// delay.
		EngineHost.PointerDown(trailer);
		Assert.Empty(Handheld.PlayedMovies);
		EngineHost.StepSeconds(0.5f);
		Assert.Equal(new[] { "Trailer.mp4" }, Handheld.PlayedMovies);

		// Once the movie has returned, a new tap plays it again.
		EngineHost.PointerDown(trailer);
		EngineHost.StepSeconds(0.5f);
		Assert.Equal(2, Handheld.PlayedMovies.Count);
	}

	[Fact]
	public void DraggingAListMovesItWithoutPressingTheCardUnderThePointer()
	{
		MenuControl menu = StartMenu();
		Open(Pane(PaneType.Main), "ShowGarageAction");
		GaragePane garage = (GaragePane)Pane(PaneType.Garage);
		MenuButton card = MenuScene.Button(garage.carDisplays[0], "PressedAction");
		float x = garage.scrollList.tf.localPosition.x;

		// The pointer starts at 80% of the width over the first card and drags left to 20%.
		EngineHost.MousePosition = new Vector3(Screen.width * 0.8f, Screen.height * 0.5f, 0f);
		EngineHost.PointerDown(card.gameObject);
		EngineHost.PointerDrag(card.gameObject, new Vector3(Screen.width * 0.2f, Screen.height * 0.5f, 0f));
		EngineHost.PointerUp(card.gameObject);
		EngineHost.StepSeconds(1f);
		// The list settles at its end position, left of where it started.
		Assert.Equal(garage.scrollList.end, garage.scrollList.tf.localPosition.x, 4);
		Assert.True(garage.scrollList.end < x);
		// The drag did not count as a press on the card.
		Assert.Equal(PaneType.Garage, menu.GetCurrentPaneType());

		// A plain press on the same card does open the car details.
		MenuScene.Press(card);
		EngineHost.StepSeconds(1f);
		Assert.Equal(PaneType.CarDetails, menu.GetCurrentPaneType());
	}
}
