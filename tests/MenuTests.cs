using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static string dataPath;

	/// <summary>
	/// The game started: content loaded, the menu scene open on its main pane, the loader gone and,
	/// unless asked to keep it, the offer popup of the first session closed.
	/// </summary>
	static MenuControl StartMenu(bool keepOffer = false)
	{
		dataPath = Path.Combine(Path.GetTempPath(), "menutests-" + Guid.NewGuid().ToString("N"));
		EngineHost.Reset(dataPath);
		MenuScene.Register();
		BootScene.Boot();
		foreach (Popup popup in UnityEngine.Object.FindObjectsOfType<Popup>())
		{
			if (!keepOffer) popup.Close();
		}
		EngineHost.Step();
		return MenuControl.instance;
	}

	static void Escape()
	{
		EngineHost.SetKey(KeyCode.Escape, true);
		EngineHost.Step();
		EngineHost.SetKey(KeyCode.Escape, false);
	}

	static Pane Pane(MenuControl menu, PaneType type)
	{
		return Array.Find(menu.panes, p => p.type == type);
	}

	[Fact]
	public void MainToShopAndBackWithEscape()
	{
		MenuControl menu = StartMenu(true);
		Popup offer = UnityEngine.Object.FindObjectOfType<Popup>();
		Assert.Equal(PaneType.Main, menu.GetCurrentPaneType());
		Assert.Equal(new IEscapeBackable[] { menu, offer }, EscapeButtonHandler.backStack);
		Escape();
		EngineHost.Step();
		Assert.False(offer);
		Assert.Equal(PaneType.Main, menu.GetCurrentPaneType());
		Assert.Equal(new IEscapeBackable[] { menu }, EscapeButtonHandler.backStack);

		MenuScene.Press(MenuScene.Button(Pane(menu, PaneType.Main), "ShowShopAction"));
		EngineHost.StepSeconds(1f);
		Assert.Equal(PaneType.Shop, menu.GetCurrentPaneType());
		Assert.True(Pane(menu, PaneType.Shop).gameObject.activeSelf);
		Assert.False(Pane(menu, PaneType.Main).gameObject.activeSelf);

		Escape();
		EngineHost.StepSeconds(1f);
		Assert.Equal(PaneType.Main, menu.GetCurrentPaneType());
		Assert.False(Pane(menu, PaneType.Shop).gameObject.activeSelf);
		Assert.Equal(new IEscapeBackable[] { menu }, EscapeButtonHandler.backStack);
	}

	[Fact]
	public void SpendConfirmationAcceptedThenDeclined()
	{
		StartMenu();
		PlayerData.AddReward(new Reward(500, 0, 0));
		int gold = PlayerData.Gold;
		Price price = new Price(120, 0);
		Action spend = () => PlayerData.TrySpendingResources(price);

		PopupManager.CreateSpendConfirmPopup(price, spend, null, "Upgrade", "Sure?", "UPGRADE");
		SpendPopup popup = UnityEngine.Object.FindObjectOfType<SpendPopup>();
		Assert.Equal("120", popup.firstPriceDisplay.text);
		Assert.Equal("UPGRADE", popup.tapActionDisplay.text);
		Assert.Same(popup, EscapeButtonHandler.backStack[EscapeButtonHandler.backStack.Count - 1]);
		MenuScene.Press(MenuScene.Button(popup, "ConfirmAction"));
		EngineHost.Step();
		Assert.Equal(gold - 120, PlayerData.Gold);
		Assert.False(popup);
		Assert.DoesNotContain(popup, EscapeButtonHandler.backStack);

		PopupManager.CreateSpendConfirmPopup(price, spend, null, "Upgrade", "Sure?", "UPGRADE");
		popup = UnityEngine.Object.FindObjectOfType<SpendPopup>();
		Escape();
		EngineHost.Step();
		Assert.Equal(gold - 120, PlayerData.Gold);
		Assert.False(popup);
		Assert.Equal(PaneType.Main, MenuControl.instance.GetCurrentPaneType());
	}

	[Fact]
	public void OptionsSavedAndReadBackWithMusicFollowing()
	{
		MenuControl menu = StartMenu();
		MusicController music = UnityEngine.Object.FindObjectOfType<MusicController>();
		float baseVolume = music.source.volume / Options.MusicVolume;
		menu.ShowOptions();
		EngineHost.StepSeconds(1f);
		Pane options = Pane(menu, PaneType.Options);
		MenuScene.Press(MenuScene.Button(options, "ChangeUnitAction"));
		Assert.Equal(SpeedDisplayUnits.MPH, Options.SpeedUnits);

		OptionsBar bar = Array.Find(options.GetComponentsInChildren<OptionsBar>(), b => b.barType == OptionsBarType.Music);
		Vector3 pointer = new Vector3(Screen.width * 0.55f, Screen.height * 0.5f, 0f);
		float expected = Mathf.Clamp01((Camera.main.ScreenToWorldPoint(pointer).x - bar.startX) / (bar.endX - bar.startX));
		EngineHost.PointerDown(bar.slider.gameObject);
		EngineHost.PointerDrag(bar.slider.gameObject, pointer);
		EngineHost.PointerUp(bar.slider.gameObject);
		Assert.Equal(expected, Options.MusicVolume, 4);
		Assert.Equal(baseVolume * expected, music.source.volume, 4);

		Escape();
		EngineHost.StepSeconds(1f);
		EngineHost.Reset(dataPath);
		Options.MusicVolume = 1f;
		Options.SpeedUnits = SpeedDisplayUnits.KPH;
		Options.Load();
		Assert.Equal(SpeedDisplayUnits.MPH, Options.SpeedUnits);
		Assert.Equal(expected, Options.MusicVolume, 4);
	}

	[Fact]
	public void EscapeActsOnTheTopItemOnly()
	{
		MenuControl menu = StartMenu();
		menu.ShowOptions();
		EngineHost.StepSeconds(1f);
		MenuScene.Press(MenuScene.Button(Pane(menu, PaneType.Options), "GalleryAction"));
		Assert.True(menu.galleryWindow.IsActive());

		Escape();
		EngineHost.StepSeconds(1f);
		Assert.False(menu.galleryWindow.IsActive());
		Assert.Equal(PaneType.Options, menu.GetCurrentPaneType());

		Escape();
		EngineHost.StepSeconds(1f);
		Assert.Equal(PaneType.Main, menu.GetCurrentPaneType());
	}

	[Fact]
	public void NoBackAndNoButtonsWhileAPaneMoves()
	{
		MenuControl menu = StartMenu();
		menu.ShowShop();
		Assert.False(MenuControl.inputEnabled);
		Escape();
		MenuScene.Press(MenuScene.Button(Pane(menu, PaneType.Main), "SettingsAction"));
		EngineHost.StepSeconds(1f);
		Assert.True(MenuControl.inputEnabled);
		Assert.Equal(PaneType.Shop, menu.GetCurrentPaneType());

		Escape();
		EngineHost.StepSeconds(1f);
		Assert.Equal(PaneType.Main, menu.GetCurrentPaneType());
	}

	[Fact]
	public void MenuButtonCallsItsMethodOnRelease()
	{
		MenuControl menu = StartMenu();
		MenuButton button = MenuScene.Button(Pane(menu, PaneType.Main), "SettingsAction");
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
		MenuControl menu = StartMenu();
		GameObject trailer = Pane(menu, PaneType.Main).GetComponentInChildren<PlayIntro>().gameObject;
		Handheld.PlayedMovies.Clear();
		EngineHost.PointerDown(trailer);
		EngineHost.Step();
		EngineHost.PointerDown(trailer);
		Assert.Empty(Handheld.PlayedMovies);
		EngineHost.StepSeconds(0.5f);
		Assert.Equal(new[] { "Trailer.mp4" }, Handheld.PlayedMovies);

		EngineHost.PointerDown(trailer);
		EngineHost.StepSeconds(0.5f);
		Assert.Equal(2, Handheld.PlayedMovies.Count);
	}

	[Fact]
	public void DraggingAListMovesItWithoutPressingTheCardUnderThePointer()
	{
		MenuControl menu = StartMenu();
		MenuScene.Press(MenuScene.Button(Pane(menu, PaneType.Main), "ShowGarageAction"));
		EngineHost.StepSeconds(1f);
		GaragePane garage = (GaragePane)Pane(menu, PaneType.Garage);
		MenuButton card = MenuScene.Button(garage.carDisplays[0], "PressedAction");
		float x = garage.scrollList.tf.localPosition.x;

		EngineHost.MousePosition = new Vector3(Screen.width * 0.8f, Screen.height * 0.5f, 0f);
		EngineHost.PointerDown(card.gameObject);
		EngineHost.PointerDrag(card.gameObject, new Vector3(Screen.width * 0.2f, Screen.height * 0.5f, 0f));
		EngineHost.PointerUp(card.gameObject);
		EngineHost.StepSeconds(1f);
		Assert.Equal(garage.scrollList.end, garage.scrollList.tf.localPosition.x, 4);
		Assert.True(garage.scrollList.end < x);
		Assert.Equal(PaneType.Garage, menu.GetCurrentPaneType());

		MenuScene.Press(card);
		EngineHost.StepSeconds(1f);
		Assert.Equal(PaneType.CarDetails, menu.GetCurrentPaneType());
	}
}
