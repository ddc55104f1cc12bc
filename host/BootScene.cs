using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds in code the loading scene and the prefabs boot spawns, the way the scene and prefab
/// assets hold them, and serves the sample content (src/Content) to the Swrve resources.
/// Usage: EngineHost.Reset(dir); [register your own scenes/prefabs]; BootScene.Boot(); then
/// subscribe to static events (Boot forgets earlier subscribers, as a new app start would).
/// </summary>
public static class BootScene
{
	public const string ContentVersion = "1.1.0";
	public const string ContentKey = "sample-content-key";
	public static readonly Version BaseVersion = new Version(1, 0, 0);

	/// <summary>
	/// Map slots of the chapter's four game modes (tier1..tier4 rows).
	/// </summary>
	static readonly int[] MapCounts = { 3, 3, 2, 2 };

	/// <summary>
	/// Cars the DataManager prefab holds: every car of the sample content.
	/// </summary>
	static readonly string[] PrefabCarIds = { "c1", "c2", "c3" };

	/// <summary>
	/// The prefab car that unlocks at level 1; the others are unlocked from the start.
	/// </summary>
	const int LevelLockedCar = 2;

	public static Loader loader;
	public static PrivacyPolicy privacyPolicy;

	/// <summary>
	/// Every progress value the loading bar showed, in order.
	/// </summary>
	public static readonly List<float> barProgress = new List<float>();

	/// <summary>
	/// The shipped sample sheets, copied beside the binaries.
	/// </summary>
	public static readonly string ContentFolder = Path.Combine(AppContext.BaseDirectory, "Content");

	public static string ContentUrl
	{
		get { return new Uri(ContentFolder + Path.DirectorySeparatorChar).AbsoluteUri; }
	}

	/// <summary>
	/// Runs the real boot, Loader.Start to the loader's end: Start, then StepUntilHidden.
	/// </summary>
	public static bool Boot()
	{
		Start();
		return StepUntilHidden();
	}

	/// <summary>
	/// Serves the sample content (unless WriteSwrveResources was called first), registers the
	/// prefabs and builds the loading scene; the Loader starts on the next step.
	/// </summary>
	public static void Start()
	{
		if (!File.Exists(ResourcesFile))
		{
			WriteSwrveResources(ContentUrl, ContentVersion, ContentKey);
		}
		Register();
		Build();
	}

	/// <summary>
	/// Steps frames, closing the privacy policy with its button when it shows, until the loader
	/// hid and destroyed itself (true) or 600 frames ran out.
	/// </summary>
	public static bool StepUntilHidden()
	{
		return EngineHost.StepUntil(() =>
		{
			if (privacyPolicy && privacyPolicy.gameObject.activeSelf)
			{
				MenuScene.Press(privacyPolicy.transform.GetChild(0).GetComponent<MenuButton>());
			}
			return Loader.loaderDone && !loader;
		}, 600);
	}

	public static string ResourcesFile
	{
		get { return Path.Combine(Application.persistentDataPath, "swrve_resources.json"); }
	}

	/// <summary>
	/// Writes the Swrve user resources: ALL2 with the given attributes (a null one is left out),
	/// or, with a null url, version and key, a file without ALL2.
	/// </summary>
	public static void WriteSwrveResources(string url, string version, string key)
	{
		Dictionary<string, string> all2 = new Dictionary<string, string>();
		if (url != null) all2["ContentURL"] = url;
		if (version != null) all2["ContentVersion"] = version;
		if (key != null) all2["ContentKey"] = key;
		Dictionary<string, object> resources = new Dictionary<string, object>();
		if (all2.Count > 0) resources["ALL2"] = all2;
		File.WriteAllText(ResourcesFile, System.Text.Json.JsonSerializer.Serialize(resources));
	}

	/// <summary>
	/// Registers the prefabs boot spawns and forgets what an earlier run in this process left in
	/// the game's statics.
	/// </summary>
	static void Register()
	{
		Swrve.SwrveSDK.ResourcesFile = ResourcesFile;
		EngineHost.ResourcesFolder = ContentFolder;
		ResetStatics();
		EngineHost.RegisterPrefab("Prefabs/DataManager", BuildDataManager);
		EngineHost.RegisterPrefab("SwrvePrefab", () => new GameObject("SwrvePrefab").AddComponent<SwrveComponent>().gameObject);
		EngineHost.RegisterPrefab("Prefabs/SpriteManager", BuildSpriteManager);
	}

	/// <summary>
	/// What a new process would start without: subscribers of static events, the session's
	/// counters, the initialized data, the last race and the escape listener.
	/// </summary>
	static void ResetStatics()
	{
		foreach (Type type in typeof(Loader).Assembly.GetTypes())
		{
			if (type.IsGenericTypeDefinition)
			{
				continue;
			}
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly && !field.IsLiteral)
				{
					field.SetValue(null, null);
				}
			}
		}
		typeof(DataManager).GetField("initialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		foreach (FieldInfo field in typeof(SessionInfo).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
		{
			field.SetValue(null, Activator.CreateInstance(field.FieldType));
		}
		RaceData.current = null;
		EscapeButtonListener.created = false;
		EscapeButtonHandler.Clear();
		MenuControl.inputEnabled = true;
		barProgress.Clear();
	}

	/// <summary>
	/// The loading scene: the Loader with its bar, and the privacy policy (hidden, with a close
	/// button as its first child) under it.
	/// </summary>
	static void Build()
	{
		GameObject root = new GameObject("Loader");
		root.SetActive(false);
		loader = root.AddComponent<Loader>();

		GameObject barObject = Child("LoadingBar", root);
		loader.bar = barObject.AddComponent<LoadingBar>();
		loader.bar.tf = Child("Bar", barObject).transform;
		loader.bar.tf.gameObject.AddComponent<MeshRenderer>();
		barObject.AddComponent<BarRecorder>().bar = loader.bar.tf;

		GameObject policyObject = Child("PrivacyPolicy", root);
		privacyPolicy = policyObject.AddComponent<PrivacyPolicy>();
		MenuButton close = Child("CloseButton", policyObject).AddComponent<MenuButton>();
		close.control = privacyPolicy;
		close.methodToCall = "Close";
		policyObject.SetActive(false);
		loader.privacyPolicy = privacyPolicy;
		loader.permissionCheckManager = Child("PermissionCheckManager", root).AddComponent<PermissionCheckManager>();

		root.SetActive(true);
	}

	static GameObject BuildDataManager()
	{
		GameObject root = new GameObject("DataManager");
		DataManager data = root.AddComponent<DataManager>();
		root.AddComponent<DataLoader>();
		data.baseVersion = BaseVersion;

		data.carDataManager = Child("CarDataManager", root).AddComponent<CarDataManager>();
		List<CarData> cars = new List<CarData>();
		for (int i = 0; i < PrefabCarIds.Length; i++)
		{
			CarData car = Child(PrefabCarIds[i], data.carDataManager.gameObject).AddComponent<CarData>();
			car.id = PrefabCarIds[i];
			car.levelToUnlock = i == LevelLockedCar ? 1 : 0;
			car.dtData.type = DrivetrainType.RWD;
			car.nitroData.timePerTank.levelValues[0] = 500;
			cars.Add(car);
		}
		data.carDataManager.datas = cars.ToArray();

		data.chapterDataManager = Child("ChapterDataManager", root).AddComponent<ChapterDataManager>();
		ChapterData chapter = Child("Chapter1", data.chapterDataManager.gameObject).AddComponent<ChapterData>();
		chapter.id = "chapter1";
		chapter.isUnlocked = true;
		chapter.costToUnlock = new Price();
		data.chapterDataManager.chapters = new[] { chapter };
		chapter.gameModes = new GameModeData[MapCounts.Length];
		int promoOrder = 0;
		for (int i = 0; i < MapCounts.Length; i++)
		{
			GameMode gameMode = (GameMode)i;
			GameModeData mode = Child(gameMode.ToString(), chapter.gameObject).AddComponent<GameModeData>();
			mode.mode = gameMode;
			mode.modeName = gameMode.ToString();
				mode.completedRewardMultiplier = 0.2f;
			mode.isUnlocked = i == 0;
			mode.maps = new MapData[MapCounts[i]];
			for (int j = 0; j < MapCounts[i]; j++)
			{
				MapData map = Child("Map" + (j + 1), mode.gameObject).AddComponent<MapData>();
				map.id = mode.modeName.ToLowerInvariant() + "_" + (j + 1);
				map.promoOrder = ++promoOrder;
				map.picID = j;
				map.cooldownInMinutes = 5;
				map.goal = new Goal(GoalType.Position, new Goal.GoalStep[0]);
				map.costToUnlock = new Price();
				map.costToSkipDelay = new Price(0, 1);
				map.costToPlay = new Price();
				map.bonusSet = new MapBonusDataSet { goldBonus = new MapBonusData(), expBonus = new MapBonusData(), nitroBonus = new MapBonusData(), repairBonus = new MapBonusData() };
				map.mapAIData = new MapAIData();
				// The first map shows the tutorial; the Destruction map has a moving-object set.
				map.showTutorial = i == 0 && j == 0;
				map.movingObjectSetPrefabName = i == 1 && j == 1 ? "Set1" : null;
				mode.maps[j] = map;
			}
			chapter.gameModes[i] = mode;
		}

		data.achievementManager = Child("AchievementManager", root).AddComponent<AchievementManager>();
		AchievementID[] ids = (AchievementID[])Enum.GetValues(typeof(AchievementID));
		data.achievementManager.achievements = new Achievement[ids.Length];
		for (int i = 0; i < ids.Length; i++)
		{
			Achievement achievement = Child(ids[i].ToString(), data.achievementManager.gameObject).AddComponent<Achievement>();
			achievement.id = ids[i];
			achievement.countsCleanRaces = ids[i] == AchievementID.FirstCleanRace || ids[i] == AchievementID.ThreeCleanRaces;
			achievement.target = ids[i] == AchievementID.FirstGoldTrophy || ids[i] == AchievementID.FirstCleanRace ? 1 : 3;
			achievement.description = achievement.countsCleanRaces ? "Finish races without damage: " + achievement.target : "Win gold trophies: " + achievement.target;
			achievement.reward = new Reward();
			data.achievementManager.achievements[i] = achievement;
		}

		data.shopDataManager = Child("ShopDataManager", root).AddComponent<ShopDataManager>();
		data.promoPackManager = Child("PromoPackManager", root).AddComponent<PromoPackManager>();
		data.promoPackManager.reqs = new[] { new PromoPackReq(), new PromoPackReq() };
		data.promoPackManager.packs = new[] { new PromoPackData(), new PromoPackData() };

		// The asset's base content, filled in the editor from the local sheets (read through TSVManager).
		root.GetComponent<DataLoader>().LoadEverything();
		return root;
	}

	static GameObject BuildSpriteManager()
	{
		GameObject root = new GameObject("SpriteManager");
		SpriteManager sprites = root.AddComponent<SpriteManager>();
		foreach (FieldInfo field in typeof(SpriteManager).GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (field.FieldType == typeof(Sprite))
			{
				field.SetValue(sprites, new Sprite { name = field.Name });
			}
			else if (field.FieldType == typeof(Sprite[]))
			{
				field.SetValue(sprites, new Sprite[0]);
			}
		}
		return root;
	}

	static GameObject Child(string name, GameObject parent)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>
	/// Host-side probe on the bar: records each new width the Loader sets (the bar starts at width 1).
	/// </summary>
	class BarRecorder : MonoBehaviour
	{
		public Transform bar;

		void LateUpdate()
		{
			float progress = (float)Math.Round(bar.localScale.x, 3);
			if (barProgress.Count == 0 || barProgress[barProgress.Count - 1] != progress)
			{
				barProgress.Add(progress);
			}
		}
	}
}
