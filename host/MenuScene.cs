/*
 * Stands up the menu by building every object in code and by registering factories for the prefabs
 * the menu spawns by path. Make creates an object with one component. It lets Fill give each empty
 * public field its own child object or loaded art, then adds one button per method name. Build
 * then wires by hand what Fill leaves alone: panes, arrays, extra button targets and the pane-type
 * table. Register must run before the scene or any listed prefab is requested, and Press and
 * Button let callers find a button by the method it calls and tap it.
 */
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the menu scene's objects in code, the way the scene holds them: MenuControl with its
/// panes, the info bar and windows, each with the labels, sprites and buttons its fields point to.
/// Registers the scene "Menu" and the prefabs the menu spawns by path.
/// </summary>
public static class MenuScene
{
	/// <summary>
	/// Each Prefab call names the methods that get a child button, in that order. The same Popup
	/// type serves two paths with different button sets.
	/// </summary>
	public static void Register()
	{
		EngineHost.RegisterScene("Menu", Build);
		Prefab<Popup>("Prefabs/InfoPopup", "ConfirmAction");
		Prefab<Popup>("Prefabs/ConfirmPopup", "ConfirmAction", "CloseAction");
		Prefab<SpendPopup>("Prefabs/SpendPopup", "ConfirmAction", "CloseAction");
		Prefab<InsufficientFundsPopup>("Prefabs/InsufficientFundsPopup", "ConfirmAction", "CloseAction");
		Prefab<RaterPopup>("Prefabs/RaterPopup", "LowAction", "midAction", "HighAction");
		Prefab<GarageCarDisplay>("Prefabs/CarDisplay", "PressedAction", "RepairAction");
		Prefab<GameModeDisplay>("Prefabs/ModeDisplay", "ClickedAction");
		Prefab<MapDisplay>("Prefabs/MapDisplay", "ClickedAction");
		Prefab<TimeLockOverlay>("Prefabs/CarTimeLock");
		Prefab<TimeLockOverlay>("Prefabs/MapTimeLock");
		Prefab<LevelLockOverlay>("Prefabs/ModeLock");
		Prefab<LevelLockOverlay>("Prefabs/MapLevelLock");
		Prefab<CompletionLockOverlay>("Prefabs/ModeCompletionLock");
		Prefab<TrophyLockOverlay>("Prefabs/MapTrophyLock");
		Prefab<AchievementDisplay>("Prefabs/AchievementDisplay");
		// Registered inline rather than through Prefab, because the group needs a displayHeight of
		// 0.3, which Fill would not set.
		EngineHost.RegisterPrefab("Prefabs/MapRewardsGroup", () =>
		{
			MapRewardGroupDisplay group = Make<MapRewardGroupDisplay>("MapRewardsGroup", null);
			group.displayHeight = 0.3f;
			return group.gameObject;
		});
		Prefab<MapRewardDisplay>("Prefabs/MapRewardDisplay");
	}

	/// <summary>
	/// Builds under an inactive root, so Awake and OnEnable run once every field is set. Content
	/// must be loaded first (the shop has one display per shop item).
	/// </summary>
	static void Build()
	{
		GameObject root = new GameObject("Menu");
		root.SetActive(false);
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = Device.UIRange;
		cam.transform.parent = root.transform;

		// Fill gives MenuControl its info bar, windows and other component fields but skips Pane
		// fields. That is why mapPane, rewardsPane and carDetailsPane are assigned below and the
		// panes array is set at the end.
		MenuControl control = Make<MenuControl>("MenuControl", root.transform);
		PlayerInfoBar infoBar = control.playerInfoBar;
		AddButton(infoBar.shopButton, infoBar, "ShopAction");
		Make<XPDisplayBar>("XPDisplay", infoBar.transform);
		// Windows are switched off here, so they stay inactive when the root is activated.
		Hidden(control.galleryWindow.gameObject);
		control.levelUpWindow.anim.frames = new[] { Sprite("LevelUp0"), Sprite("LevelUp1") };
		AddButton(control.levelUpWindow.gameObject, control.levelUpWindow, "Hide");

		Make<SFXManager>("SFX", root.transform);
		MusicController music = Make<MusicController>("Music", root.transform);
		music.musicClips = new[] { Resources.Load<AudioClip>("Music/Menu") };
		music.playlist = new[] { 0 };

		// Each listed method becomes a child button named after it plus "Button", e.g.
		// ShowGarageActionButton, which calls that method on the MainPane.
		MainPane main = Make<MainPane>("MainPane", root.transform, "ShowGarageAction", "ShowSingleAction", "Restore",
			"SpecialPackAction", "ShowShopAction", "SettingsAction", "ExitAction");
		// Wired by hand because this button is a component field made by Make, not one of the
		// listed buttons, so it has no target yet.
		AchievementsButton achievs = Make<AchievementsButton>("AchievementsButton", main.transform);
		achievs.control = main;
		achievs.methodToCall = "ShowAchievsAction";
		Make<PlayIntro>("Trailer", main.transform);

		ShopPane shop = Make<ShopPane>("ShopPane", root.transform);
		Hidden(shop.purchasedWindow.gameObject);
		AddButton(shop.purchasedWindow.gameObject, shop.purchasedWindow, "Hide");
		shop.bigSoftSprites = new[] { Sprite("Soft0"), Sprite("Soft1"), Sprite("Soft2"), Sprite("Soft3"), Sprite("Soft4"), Sprite("Soft5") };
		shop.bigHardSprites = new[] { Sprite("Hard0"), Sprite("Hard1"), Sprite("Hard2"), Sprite("Hard3"), Sprite("Hard4"), Sprite("Hard5") };
		// One display per loaded shop item; with zero items the loop makes none.
		shop.displays = new ShopDisplay[DataManager.Instance.shopDataManager.shopItems.Length];
		for (int i = 0; i < shop.displays.Length; i++)
		{
			shop.displays[i] = Make<ShopDisplay>("ShopDisplay" + i, shop.animationAnchor.transform, "ClickedAction");
			shop.displays[i].control = shop;
			// Replaces whatever material Fill gave the reward display's renderer with two
			// materials, font first and icon second.
			shop.displays[i].rewardDisplay.renderer.materials = new[] { Material("Font"), Material("Icon") };
		}

		OptionsPane options = Make<OptionsPane>("OptionsPane", root.transform, "ChangeCameraAction", "ChangeSteeringAction",
			"ChangeUnitAction", "GalleryAction");
		Hidden(options.galleryWindow.gameObject);
		// Value ranges: music and sound run from 0 to 1, gyro from 0.5 to 1.5.
		OptionsBar(options, OptionsBarType.Music, 0f, 1f);
		OptionsBar(options, OptionsBarType.Sound, 0f, 1f);
		OptionsBar(options, OptionsBarType.Gyro, 0.5f, 1.5f);

		GaragePane garage = Make<GaragePane>("GaragePane", root.transform);
		// Garage and map lists use elementLength 1.2 and offset 0.1, while VerticalList gives the
		// vertical lists 0.5 and 0.05.
		garage.scrollList.elementLength = 1.2f;
		garage.scrollList.offset = 0.1f;
		control.mapPane = Make<MapPane>("MapPane", root.transform, "RewardsAction");
		control.mapPane.scrollList.elementLength = 1.2f;
		control.mapPane.scrollList.offset = 0.1f;
		control.rewardsPane = Make<MapRewardsPane>("RewardsPane", root.transform, "CloseAction");
		VerticalList(control.rewardsPane.scrollList);
		AchievementsPane achievements = Make<AchievementsPane>("AchievementsPane", root.transform, "ClaimAllRewards");
		VerticalList(achievements.scrollList);
		ResultsPane results = Make<ResultsPane>("ResultsPane", root.transform, "ContinueAction");
		// Six result rows, Result0 to Result5, each made and filled by Make.
		results.resultItems = new ResultsPaneItem[6];
		for (int i = 0; i < results.resultItems.Length; i++)
		{
			results.resultItems[i] = Make<ResultsPaneItem>("Result" + i, results.transform);
		}
		GameModePane modes = Make<GameModePane>("GameModePane", root.transform);
		control.carDetailsPane = Make<CarDetailsPane>("CarDetailsPane", root.transform);
		CarDetailsPane details = control.carDetailsPane;
		details.carShowcase.cars = new MenuCar[3];
		// These names must match CarModel members exactly, or Enum.Parse throws ArgumentException.
		// They also name the showcase car objects.
		string[] models = { "Hatchback", "Muscle", "Buggy" };
		for (int i = 0; i < models.Length; i++)
		{
			details.carShowcase.cars[i] = Make<MenuCar>(models[i], details.carShowcase.transform);
			details.carShowcase.cars[i].model = (CarModel)Enum.Parse(typeof(CarModel), models[i]);
			details.carShowcase.cars[i].materialsWithColor = new Material[0];
		}
		details.buttons.repairButton.gameObject.AddComponent<SpritePulser>().spriteRenderer = details.buttons.repairButton.underlay;
		// These buttons were created by Fill, so their targets come from SetAction here.
		details.buttons.buyButton.SetAction(details, "BuyAction");
		details.buttons.buyButton2.SetAction(details, "BuyIAPAction");
		details.buttons.repairButton.SetAction(details, "RepairAction");
		details.buttons.skipButton.SetAction(details, "SkipAction");
		details.buttons.upgradesButton.SetAction(details, "UpgradesAction");
		// In the fuel window, refill and upgrade call the same pane methods as the skip and
		// upgrades buttons.
		AddButton(details.fuelWindow.refillButton, details, "SkipAction");
		AddButton(details.fuelWindow.upgradeButton, details, "UpgradesAction");
		// Child always makes a new object named CloseButton under the window; no existing button
		// is looked up.
		AddButton(Child("CloseButton", details.fuelWindow.transform), details.fuelWindow, "Hide");
		AddButton(Child("FuelButton", details.transform), details, "FuelAction");
		AddButton(Child("PreviousButton", details.transform), details, "PreviousAction");
		AddButton(Child("NextButton", details.transform), details, "NextAction");
		CarDetailsUpgradeWindow upgrades = details.upgradeWindow;
		upgrades.pane = details;
		// Five stats in this order give groups MaxSpeedGroup through HitPointsGroup, each with its
		// current stat bar set to that stat.
		CarStatType[] stats = { CarStatType.MaxSpeed, CarStatType.Acceleration, CarStatType.NitroSpeed, CarStatType.NitroAmount, CarStatType.HitPoints };
		upgrades.groups = new CarDetailsUpgradeGroup[stats.Length];
		for (int i = 0; i < stats.Length; i++)
		{
			upgrades.groups[i] = Make<CarDetailsUpgradeGroup>(stats[i] + "Group", upgrades.transform);
			upgrades.groups[i].currentStatBar.statType = stats[i];
		}
		AddButton(Child("CloseButton", upgrades.transform), upgrades, "Hide");
		// Hidden only after its close button is wired, so the whole window, button included,
		// starts inactive.
		Hidden(upgrades.gameObject);
		Hidden(details.fuelWindow.gameObject);

		// panes and types are parallel arrays of ten: the pane at index i gets types[i].
		// Reordering one without the other gives a pane the wrong type.
		control.panes = new Pane[] { main, shop, options, garage, control.mapPane, control.rewardsPane, achievements, results,
			modes, control.carDetailsPane };
		PaneType[] types = { PaneType.Main, PaneType.Shop, PaneType.Options, PaneType.Garage, PaneType.ChooseMap, PaneType.Rewards,
			PaneType.Achievements, PaneType.Results, PaneType.ChooseMode, PaneType.CarDetails };
		for (int i = 0; i < types.Length; i++)
		{
			control.panes[i].type = types[i];
		}

		root.SetActive(true);
	}

	/// <summary>
	/// Presses and releases a button, as a tap on it would.
	/// </summary>
	public static void Press(MenuButton button)
	{
		// Down and then up on the same object, with nothing in between.
		EngineHost.PointerDown(button.gameObject);
		EngineHost.PointerUp(button.gameObject);
	}

	/// <summary>
	/// The button under root (active or not) that calls the given method.
	/// </summary>
	public static MenuButton Button(Component root, string method)
	{
		// Searches inactive objects too and returns the first match in hierarchy order, or null
		// when no button calls that method.
		return Array.Find(root.GetComponentsInChildren<MenuButton>(true), b => b.methodToCall == method);
	}

	/// <summary>
	/// Builds one bar under the pane's animation anchor, named after its type, e.g. GyroBar
	/// labelled "Gyro". Its slider spans x from -0.5 to 0.5 and is linked back to the bar through
	/// OptionsBarSlider.
	/// </summary>
	static void OptionsBar(OptionsPane pane, OptionsBarType type, float startValue, float endValue)
	{
		OptionsBar bar = Make<OptionsBar>(type + "Bar", pane.animationAnchor.transform);
		bar.barType = type;
		bar.label = type.ToString();
		bar.startX = -0.5f;
		bar.endX = 0.5f;
		bar.startValue = startValue;
		bar.endValue = endValue;
		bar.slider.gameObject.AddComponent<OptionsBarSlider>().control = bar;
	}

	static void VerticalList(VerticalScrollList list)
	{
		// A single slot, the new child named Slot under the list's tf.
		list.slots = new[] { Child("Slot", list.tf).transform };
		list.elementLength = 0.5f;
		list.offset = 0.05f;
	}

	static void Prefab<T>(string path, params string[] buttons) where T : Component
	{
		// The lambda captures path and buttons, so every request builds a fresh parentless object
		// named by the whole path, e.g. "Prefabs/InfoPopup".
		EngineHost.RegisterPrefab(path, () => Make<T>(path, null, buttons).gameObject);
	}

	/// <summary>
	/// A new object holding T, its fields filled and one child button per method named.
	/// ScrollListItems get RollerButtons, which their list hands the roller to.
	/// </summary>
	static T Make<T>(string name, Transform parent, params string[] buttons) where T : Component
	{
		T component = Child(name, parent).AddComponent<T>();
		Fill(component, 0);
		// if (item) uses Unity's bool conversion, which is true only for a live ScrollListItem.
		ScrollListItem item = component as ScrollListItem;
		if (item)
		{
			item.scrollListButtons = new RollerButton[buttons.Length];
		}
		for (int i = 0; i < buttons.Length; i++)
		{
			GameObject go = Child(buttons[i] + "Button", component.transform);
			// Scroll list items get RollerButtons, stored in scrollListButtons in the same order
			// as the names; every other type gets plain MenuButtons.
			MenuButton button = item ? go.AddComponent<RollerButton>() : go.AddComponent<MenuButton>();
			// Casting through Component lets the generic T reach MonoBehaviour. If T is not a
			// MonoBehaviour and buttons are named, this throws InvalidCastException.
			button.control = (MonoBehaviour)(Component)component;
			button.methodToCall = buttons[i];
			if (item)
			{
				item.scrollListButtons[i] = (RollerButton)button;
			}
		}
		return component;
	}

	static void AddButton(GameObject go, MonoBehaviour control, string method)
	{
		// The button goes on the given object itself, not on a new child.
		MenuButton button = go.AddComponent<MenuButton>();
		button.control = control;
		button.methodToCall = method;
	}

	/// <summary>
	/// Gives every empty public field of object, label, sound or game component type a child
	/// object of its own, and sprite and material fields blank art. Panes, cameras and arrays are
	/// left to the caller.
	/// </summary>
	static void Fill(Component component, int depth)
	{
		// Only public instance fields are visited; non-public fields keep whatever they hold.
		foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type type = field.FieldType;
			object value = field.GetValue(component);
			// A Unity object counts as empty when it compares equal to null, destroyed objects
			// included. Any other non-null value, such as an array already set, is kept.
			if (value is UnityEngine.Object o ? o != null : value != null)
			{
				continue;
			}
			if (type == typeof(GameObject))
			{
				field.SetValue(component, Child(field.Name, component.transform));
			}
			else if (type == typeof(Transform))
			{
				field.SetValue(component, Child(field.Name, component.transform).transform);
			}
			else if (type == typeof(Sprite))
			{
				// Art is loaded from Resources under the field's name; if no such asset exists the
				// field stays null.
				field.SetValue(component, Sprite(field.Name));
			}
			else if (type == typeof(Material))
			{
				field.SetValue(component, Material(field.Name));
			}
			else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && depth < 3
				&& !typeof(Pane).IsAssignableFrom(type) && type != typeof(Camera) && type != typeof(MenuControl))
			{
				GameObject go = Child(field.Name, component.transform);
				Component child = go.AddComponent(type);
				field.SetValue(component, child);
				// Fills the new child's own fields one level deeper.
				Fill(child, depth + 1);
			}
		}
	}

	static GameObject Child(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	static void Hidden(GameObject go)
	{
		go.SetActive(false);
	}

	static Sprite Sprite(string name)
	{
		return Resources.Load<Sprite>(name);
	}

	static Material Material(string name)
	{
		return Resources.Load<Material>(name);
	}
}
