/*
 * Drives the boot scene end to end against a temporary device folder. Each test boots, sometimes
 * serves an edited copy of the sample TSV content from a local folder URL and restarts, then
 * checks which content version is loaded, what is stored on the device and which error was
 * reported. The constructor resets the engine host onto a fresh device path, and Dispose deletes
 * the whole temporary root, so every test starts with no stored content, prefs or session. Restart
 * acts as a new app launch: it quits, resets onto the same device, writes the resource settings,
 * then boots, so stored versions compete with the newly served one.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class BootTests : IDisposable
{
	/// <summary>
	/// The root is unique per test instance, and xUnit creates a new instance for each test, so
	/// runs never share stored content. It holds both the device folder and every served content
	/// folder.
	/// </summary>
	readonly string root = Path.Combine(Path.GetTempPath(), "boottests-" + Guid.NewGuid().ToString("N"));
	readonly string device;

	public BootTests()
	{
		device = Path.Combine(root, "device");
		// Reset must come before any boot, so the engine writes its content and prefs under this
		// test's device folder.
		EngineHost.Reset(device);
	}

	public void Dispose()
	{
		// The recursive delete removes the device data and all served folders together.
		Directory.Delete(root, true);
	}

	/// <summary>
	/// A copy of the sample content served from its own folder, changed by edit (name, text → text).
	/// </summary>
	string Serve(string name, Func<string, string, string> edit)
	{
		// Each served copy gets its own folder named by the caller, so several versions can be
		// served in one test without overwriting each other.
		string folder = Path.Combine(root, name);
		Directory.CreateDirectory(folder);
		foreach (string file in Directory.GetFiles(BootScene.ContentFolder, "*.tsv"))
		{
			// The edit receives the bare file name, such as prices.tsv, and the full text.
			// Returning the text unchanged serves a plain copy.
			string text = edit(Path.GetFileName(file), File.ReadAllText(file));
			// A null result leaves the file out of the served folder. The missingfile case uses
			// this to cause a download error.
			if (text != null)
			{
				File.WriteAllText(Path.Combine(folder, Path.GetFileName(file)), text);
			}
		}
		// AbsoluteUri turns the local folder path into a file URI ending in a slash, which callers
		// pass on as the content URL.
		return new Uri(folder + "/").AbsoluteUri;
	}

	/// <summary>
	/// Null or empty means the last boot reported no problem. The tests compare it against exact
	/// messages or message starts.
	/// </summary>
	static string Error
	{
		get { return SwrveManager.Instance.error; }
	}

	static DataManager Data
	{
		get { return DataManager.Instance; }
	}

	/// <summary>
	/// Quits, then boots again on the same device, as the next app start.
	/// </summary>
	void Restart(string url, string version)
	{
		EngineHost.Quit();
		// Reusing the same device path is what keeps the content stored by an earlier boot, so it
		// can compete with the one served now.
		EngineHost.Reset(device);
		// The settings are written after the reset and before Boot, so this boot sees the new URL
		// and version.
		BootScene.WriteSwrveResources(url, version, "next-key");
		// Every restart expects the boot to complete, even when the served version is refused.
		Assert.True(BootScene.Boot());
	}

	[Fact]
	public void BootDownloadsStoresAndLoadsTheSampleContent()
	{
		// Start is used instead of Boot so the loader events and the progress bar values can be
		// observed while stepping.
		BootScene.Start();
		string events = "";
		// The handlers append in call order, so the expected string also proves that WillHide
		// fires before Hidden.
		Loader.LoaderWillHide += () => events += "WillHide ";
		Loader.LoaderHidden += () => events += "Hidden";
		Assert.True(BootScene.StepUntilHidden());

		Assert.Equal("WillHide Hidden", events);
		// Only the ends of the recorded progress are fixed: the bar starts at 0.1 and stops at
		// 0.9, whatever values lie between.
		Assert.Equal(0.1f, BootScene.barProgress.First());
		Assert.Equal(0.9f, BootScene.barProgress.Last());
		Assert.True(string.IsNullOrEmpty(Error));
		Assert.Equal("1.1.0", Data.MainVersion.ToString());
		// The first boot on a fresh device counts as session 1.
		Assert.Equal(1, SessionInfo.Session);

		// Stored DES-encrypted under its version, with the key kept in PlayerPrefs.
		string stored = File.ReadAllText(Path.Combine(device, "Content", "1.1.0", "shop.tsv"));
		// The plain product id is absent, which shows the stored file is not the readable TSV.
		Assert.DoesNotContain("gold_small", stored);
		// The prefs key is "Key" followed by the version, and it holds the content key for that
		// version's folder.
		Assert.Equal(BootScene.ContentKey, PlayerPrefs.GetString("Key1.1.0"));

		// Spot checks across the parsed tables: the buy cost, the per-level values, the level
		// costs in gold and VIP, the upgrade times and the skip costs, all indexed by level.
		CarData muscle = Data.carDataManager.Find("c2");
		Assert.Equal(5000, muscle.buyCost.Gold);
		Assert.Equal(new[] { 18000, 19500, 21000 }, muscle.dtData.maxSpeed.levelValues);
		Assert.Equal(900, muscle.dtData.maxSpeed.levelCosts[1].Gold);
		Assert.Equal(8, muscle.dtData.maxSpeed.levelCosts[2].Vip);
		Assert.Equal(120, muscle.dtData.maxSpeed.levelUpgradeTimes[1]);
		Assert.Equal(6, muscle.dtData.accelTime.levelUpgradeSkipCosts[2].Vip);
		Assert.True(Data.carDataManager.Find("c3").lastUpgradeIsInfiniteEnergy);

		GameModeData beginner = Data.chapterDataManager.Default.gameModes[0];
		MapData checkpoint = beginner.maps[1];
		Assert.Equal(RaceType.Checkpoints, checkpoint.raceType);
		Assert.Equal(new[] { 8, 6, 4 }, checkpoint.goal.steps.Select(s => s.value));
		Assert.Equal(new[] { GoalTrophy.Gold, GoalTrophy.Silver, GoalTrophy.Bronze }, checkpoint.goal.steps.Select(s => s.trophy));
		Assert.Equal(150, checkpoint.goal.steps[1].reward.Gold);
		Assert.Empty(checkpoint.mapAIData.aiCars);
		MapData elimination = Data.chapterDataManager.Default.gameModes[1].maps[0];
		Assert.Equal(new[] { "c1", "c2", "c3" }, elimination.mapAIData.aiCars.Select(a => a.carId));
		Assert.Equal(1, elimination.mapAIData.aiCars[2].upgradeLevels.speed);

		ShopData gold = Data.shopDataManager.GetData("gold_small");
		Assert.Equal(5000, gold.softReward);
		Assert.True(gold.isBestWhenNotEnoughCurrency);
		// The reference price comes from the per-platform IAP list, which is separate from the
		// shop row returned by GetData.
		Assert.Equal(0.99f, Data.shopDataManager.GetCurrentPlatformIAPs().First(i => i.id == "gold_small").referencePrice);

		PromoPackData pack = Data.promoPackManager.packs[1];
		Assert.Equal("c3", pack.carId);
		Assert.True(pack.infiniteEnergy);
		Assert.Equal(3, Data.promoPackManager.reqs[1].minimumSession);
	}

	[Fact]
	public void EscapeClosesThePrivacyPolicyShownAfterTheMenuLoads()
	{
		BootScene.Start();
		// The privacy policy appears only after the menu has loaded; up to 300 frames are allowed
		// for that.
		Assert.True(EngineHost.StepUntil(() => BootScene.privacyPolicy.gameObject.activeSelf, 300));
		// Ten more frames show that the loader stays up while the policy is open.
		EngineHost.Step(10);
		Assert.False(Loader.loaderDone);

		// Escape is held for exactly one frame and then released, so later steps do not read it
		// again.
		EngineHost.SetKey(KeyCode.Escape, true);
		EngineHost.Step();
		EngineHost.SetKey(KeyCode.Escape, false);

		Assert.False(BootScene.privacyPolicy.gameObject.activeSelf);
		// Once the policy is closed, the loader must finish within ten frames.
		Assert.True(EngineHost.StepUntil(() => Loader.loaderDone, 10));
	}

	[Theory]
	[InlineData("undefined", "Undefined resource")]
	[InlineData("emptykey", "Encryption key cannot be null or empty")]
	[InlineData("badversion", "Invalid version [1.x.0]")]
	[InlineData("missingfile", "File download error: [prices.tsv] ")]
	public void DownloadErrorsKeepTheBaseContentAndAWorkingMenu(string kind, string error)
	{
		// Every case serves the full content except missingfile, which leaves out prices.tsv.
		string url = Serve("content", (name, text) => kind == "missingfile" && name == "prices.tsv" ? null : text);
		if (kind == "undefined")
		{
			// With all three settings null, the resource stays undefined.
			BootScene.WriteSwrveResources(null, null, null);
		}
		else
		{
			// The badversion case writes an unparsable version and the emptykey case an empty key;
			// otherwise the version matches the sample content.
			BootScene.WriteSwrveResources(url, kind == "badversion" ? "1.x.0" : "1.1.0", kind == "emptykey" ? "" : "key");
		}

		// Registering the menu and race scenes lets the test go on from boot into the menu and
		// then a race.
		MenuScene.Register();
		RaceScene.Register();
		Assert.True(BootScene.Boot());

		// StartsWith is used because a message can carry more text after the checked part; the
		// missingfile message, for example, ends in a space.
		Assert.StartsWith(error, Error);
		Assert.Equal(BootScene.BaseVersion, Data.MainVersion);
		// A failed download leaves no version folder behind.
		Assert.False(Directory.Exists(Path.Combine(device, "Content", "1.1.0")));

		// The prefab's base content: the offer, the garage, a car bought after topping up, the shop and a map.
		Assert.Equal("starter", Data.promoPackManager.CurrentPack.id);
		// Closes the starter offer so the main pane takes input.
		ClosePopups();
		Open(Pane(PaneType.Main), "ShowGarageAction");
		GaragePane garage = (GaragePane)Pane(PaneType.Garage);
		Assert.Equal(3, garage.carDisplays.Length);
		Open(garage.carDisplays[1], "PressedAction");
		Press(MenuControl.instance.carDetailsPane, "BuyAction");
		// The approval is queued before confirming, so the purchase started from the insufficient
		// funds popup succeeds. The balance checked afterwards is what remains after it.
		Unibiller.ApproveNextPurchase();
		Press(UnityEngine.Object.FindObjectOfType<InsufficientFundsPopup>(), "ConfirmAction");
		Assert.Equal(5000, PlayerData.Gold);
		// Two backs leave the car details and the garage, returning to the main pane.
		Back(2);
		Open(Pane(PaneType.Main), "ShowShopAction");
		Assert.Equal("Buy $0.99", Array.Find(((ShopPane)Pane(PaneType.Shop)).displays, d => d.id == "gold_small").priceDisplay.text);
		Back();
		Open(Pane(PaneType.Main), "ShowSingleAction");
		Open(UnityEngine.Object.FindObjectOfType<GameModeDisplay>(), "ClickedAction");
		Open(MenuControl.instance.mapPane.scrollList.tf.GetChild(0).GetComponent<MapDisplay>(), "ClickedAction");
		Assert.Equal(3, RaceData.current.map.goal.steps.Length);
		// The race scene's controller exists, so the map tap has started a race.
		Assert.True(GameController.instance);
	}

	[Fact]
	public void ANewerVersionOrOtherVariationReplacesTheStoredOneAndAnOlderIsRefused()
	{
		// The first boot stores 1.1.0, so the later restarts compare against it.
		Assert.True(BootScene.Boot());

		// An unchanged copy served as 1.0.9 has lower content than the stored 1.1.0 and is
		// refused.
		Restart(Serve("older", (name, text) => text), "1.0.9");
		Assert.Equal("Main version [1.1.0] is better than [1.0.9]", Error);
		Assert.Equal("1.1.0", Data.MainVersion.ToString());

		// The newer version adds a car the prefab doesn't hold, with car_order 0.
		Restart(Serve("newer", (name, text) =>
			name == "shop.tsv" ? text.Replace("5000\t0\t0\t0", "6000\t0\t0\t0")
			: name == "cars_upgrades.tsv" ? text + text.Split('\n').First(l => l.StartsWith("c3\t3\t")).Replace("c3\t3\tBuggy", "c4\t0\tRacer") + "\n"
			: text), "1.2.3");
		Assert.True(string.IsNullOrEmpty(Error));
		Assert.Equal("1.2.3", Data.MainVersion.ToString());
		Assert.Equal(6000, Data.shopDataManager.GetData("gold_small").softReward);
		// c4 comes first because its car_order is 0, ahead of c1 to c3.
		Assert.Equal(new[] { "c4", "c1", "c2", "c3" }, Data.carDataManager.datas.Select(c => c.id));
		Assert.Equal("Racer", Data.carDataManager.Find("c4").displayName);
		// Accepting 1.2.3 removes the older stored folder and its prefs key.
		Assert.False(Directory.Exists(Path.Combine(device, "Content", "1.1.0")));
		Assert.Equal("", PlayerPrefs.GetString("Key1.1.0"));

		// Another variation of the same content counts as better even when lower: a rollback.
		Restart(Serve("variation", (name, text) => text), "1.2.1");
		// 1.2.1 shares milestone 1 and content 2 with the stored 1.2.3 and differs only in
		// variation, so it replaces it.
		Assert.True(string.IsNullOrEmpty(Error));
		Assert.Equal("1.2.1", Data.MainVersion.ToString());
		// The shop reward returns to the sample's 5000, which shows the served copy is the one
		// loaded.
		Assert.Equal(5000, Data.shopDataManager.GetData("gold_small").softReward);
		Assert.False(Directory.Exists(Path.Combine(device, "Content", "1.2.3")));
	}

	[Fact]
	public void AVersionThatFailsToLoadIsRemovedAndTheNextBestLoads()
	{
		Assert.True(BootScene.Boot());

		// 1.2.0 downloads fine but its tier1 rewards are not numbers: its cars load, then tiers throw.
		Restart(Serve("broken", (name, text) =>
			name == "cars_upgrades.tsv" ? text.Replace("\t5000\t0\t", "\t7777\t0\t")
			: name == "tier1.tsv" ? text.Replace("300;200;100", "300;x;100")
			: text), "1.2.0");

		// The load failure sets no error; the broken version is dropped instead.
		Assert.True(string.IsNullOrEmpty(Error));
		Assert.Equal("1.1.0", Data.MainVersion.ToString());
		Assert.False(Directory.Exists(Path.Combine(device, "Content", "1.2.0")));
		Assert.Equal("", PlayerPrefs.GetString("Key1.2.0"));
		// The cars show 5000 rather than the broken version's 7777, so nothing from the partial
		// load remains.
		Assert.Equal(5000, Data.carDataManager.Find("c2").buyCost.Gold);
		// Tier 1's middle reward is back to 200, the value the broken file had replaced with x.
		Assert.Equal(200, Data.chapterDataManager.Default.gameModes[0].maps[0].goal.steps[1].reward.Gold);
	}
}
