/*
 * Drives the menu side of progression through the same calls a player's taps make. It covers
 * buying maps and skipping their cooldowns, results-pane rewards, achievements, unlocking modes
 * and chapters, goal trophies per race type, saved map state and the rewards preview. Each test
 * boots through StartMenu, moves between panes with Open, then checks PlayerData, the chapter's
 * mode and map objects, and the '|'-separated strings written to PlayerPrefs. The helpers supply
 * the shared steps: OpenMaps walks to a map list, Race fabricates a finished race,
 * FinishAndShowResults returns to the menu with it, and Saved reads a mode's save string.
 * PlayerData and RaceData.current are static, so the steps inside a test depend on their order.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class ProgressionTests
{
	/// <summary>
	/// Read anew on every access rather than cached, so tests that restart with StartMenu(dataPath)
	/// get the reloaded chapter.
	/// </summary>
	static ChapterData Chapter
	{
		get { return DataManager.Instance.chapterDataManager.Default; }
	}

	/// <summary>
	/// Main pane → single player → the first mode's maps; the display of the map at index.
	/// </summary>
	static MapDisplay OpenMaps(MenuControl menu, int index)
	{
		// Navigation runs through the panes' own action methods, so each step changes the current
		// pane the same way a click would.
		Open(Pane(PaneType.Main), "ShowSingleAction");
		// Takes whichever GameModeDisplay is found; the tests treat it as the first mode, whose
		// maps they index with the same number.
		Open(UnityEngine.Object.FindObjectOfType<GameModeDisplay>(), "ClickedAction");
		// Checked before indexing, so a failed navigation fails here and not as an out-of-range
		// child lookup.
		Assert.Equal(PaneType.ChooseMap, menu.GetCurrentPaneType());
		// Children of the scroll list follow the mode's map order, as the tests pair index 1 with
		// maps[1].
		return menu.mapPane.scrollList.tf.GetChild(index).GetComponent<MapDisplay>();
	}

	static void SpendAll()
	{
		// Spends a price equal to all current gold and VIP, leaving both at zero, so the next
		// purchase has to be refused.
		PlayerData.TrySpendingResources(new Price(PlayerData.Gold, PlayerData.Vip));
	}

	/// <summary>
	/// A finished race with the player in the given place (1-based) among three racers.
	/// </summary>
	static RaceData Race(MapData map, int place, int checkpoints = 0)
	{
		// All three racers share one car that carries only a display name; the tests here never
		// drive it.
		CarParams car = new CarParams { displayName = "Car" };
		RaceData race = new RaceData(map, new[] { new RacePlayerData("You", car), new RacePlayerData("AI1", car), new RacePlayerData("AI2", car) });
		// k walks the result slots in finishing order. Slot place - 1 gets racer ID 0, the player
		// (first in the array), and the other slots take the AI IDs 1 and 2 in turn. For example,
		// place 2 gives slots the IDs 1, 0, 2.
		for (int k = 0, ai = 1; k < race.RacerCount; k++)
		{
			race.racerResults[k].racerID = k == place - 1 ? 0 : ai++;
			// Times 60, 61 and 62 seconds keep time order the same as slot order.
			race.racerResults[k].time = 60f + k;
		}
		// Only the player's slot gets the checkpoint count, which is what the Checkpoints goal is
		// judged on.
		race.racerResults[place - 1].otherGoalCount = checkpoints;
		return race;
	}

	/// <summary>
	/// Back from the race scene to the results, then Continue claims them.
	/// </summary>
	static ResultsPane FinishAndShowResults(MapData map, int place)
	{
		// Set before the menu loads, so the menu opens on the results pane for this race.
		RaceData.current = Race(map, place);
		Application.LoadLevelAsync("Menu");
		// One simulated second lets the async load finish and the pane transition run.
		EngineHost.StepSeconds(1f);
		Assert.Equal(PaneType.Results, MenuControl.instance.GetCurrentPaneType());
		return UnityEngine.Object.FindObjectOfType<ResultsPane>();
	}

	static string Saved(GameModeData mode)
	{
		// The key joins the chapter id and the mode; the value is split on '|' and read by field
		// index in the tests.
		return PlayerPrefs.GetString(mode.parent.id + "_" + mode.mode);
	}

	[Fact]
	public void MapUnlocksForItsPriceAndIsRefusedWithout()
	{
		MenuControl menu = StartMenu();
		MapData map = Chapter.gameModes[0].maps[1];
		// Showing the list does not unlock this map here, since the first map has no trophy yet.
		Assert.False(map.isUnlocked);
		MapDisplay display = OpenMaps(menu, 1);
		Assert.False(map.isUnlocked);
		SpendAll();

		// With no funds, the click opens an InsufficientFundsPopup instead of a SpendPopup.
		Open(display, "ClickedAction");
		InsufficientFundsPopup refused = UnityEngine.Object.FindObjectOfType<InsufficientFundsPopup>();
		Assert.True(refused);
		Assert.False(map.isUnlocked);
		refused.Close();
		// A frame after Close lets the popup leave before the next click.
		EngineHost.Step();

		// Grants the cost plus 50, so exactly 50 left after the purchase proves that only the gold
		// cost was taken.
		PlayerData.AddReward(new Reward(map.costToUnlock.Gold + 50, 0, 0));
		Open(display, "ClickedAction");
		Open(UnityEngine.Object.FindObjectOfType<SpendPopup>(), "ConfirmAction");
		Assert.True(map.isUnlocked);
		Assert.Equal(50, PlayerData.Gold);
		// Field 3 is the field these tests read for the second map; after the unlock it starts
		// with "1.".
		Assert.StartsWith("1.", Saved(map.parent).Split('|')[3]);
		// The last user update sent through the Swrve SDK carries the unlocked map's name under
		// LastUnlockedMap.
		Assert.Equal("beginner2", SwrveComponent.Instance.SDK.UserUpdates[^1]["LastUnlockedMap"]);
		Assert.True(display.readyToRace.activeSelf);
	}

	[Fact]
	public void CooldownIsSkippedForItsPrice()
	{
		MenuControl menu = StartMenu();
		MapData map = Chapter.gameModes[0].maps[0];
		// Started before the list is built, so the display shows the skip price instead of a ready
		// map.
		map.StartCooldown();
		MapDisplay display = OpenMaps(menu, 0);
		Assert.Equal("Skip Price", display.priceTypeDisplay.text);
		PlayerData.AddReward(new Reward(0, map.costToSkipDelay.Vip, 0));
		// Read after the grant, so the check below compares against a balance that covers the
		// skip.
		int vip = PlayerData.Vip;

		Open(display, "ClickedAction");
		Open(UnityEngine.Object.FindObjectOfType<SpendPopup>(), "ConfirmAction");
		Assert.False(map.HasCooldown);
		Assert.Equal(vip - map.costToSkipDelay.Vip, PlayerData.Vip);
		// The second '.'-separated part of field 2, read here for the first map, drops to "0" once
		// the cooldown is skipped.
		Assert.Equal("0", Saved(map.parent).Split('|')[2].Split('.')[1]);
	}

	[Fact]
	public void ResultsGiveTheGoalRewardOnceThenTheScaledRepeat()
	{
		StartMenu();
		MapData map = Array.Find(Chapter.gameModes[0].maps, m => m.raceType == RaceType.Classic);
		Reward full = new Reward();
		Reward repeat = new Reward();
		// A first-place finish reaches every goal step, so the first claim is the sum of all
		// steps. Later claims scale each step by the mode's completedRewardMultiplier.
		foreach (Goal.GoalStep step in map.goal.steps)
		{
			full += step.reward;
			repeat += step.reward * map.parent.completedRewardMultiplier;
		}
		int gold = PlayerData.Gold;

		ResultsPane results = FinishAndShowResults(map, 1);
		Assert.Equal(full.Gold.ToString(), results.rewardDisplay.goldDisplay.text);
		Assert.True(results.congratsObject.activeSelf);
		// Continue credits the gold, sets the trophy, starts the cooldown, returns to ChooseMap
		// and clears RaceData.current.
		Open(results, "ContinueAction");
		Assert.Equal(gold + full.Gold, PlayerData.Gold);
		Assert.Equal(GoalTrophy.Gold, map.goal.GetTrophy());
		Assert.True(map.HasCooldown);
		Assert.Equal(PaneType.ChooseMap, MenuControl.instance.GetCurrentPaneType());
		Assert.Null(RaceData.current);

		// The same map finished again now shows only the scaled repeat reward.
		results = FinishAndShowResults(map, 1);
		Assert.Equal(repeat.Gold.ToString(), results.rewardDisplay.goldDisplay.text);
		Open(results, "ContinueAction");
		Assert.Equal(gold + full.Gold + repeat.Gold, PlayerData.Gold);
		// Holds only while the multiplier is below one in the shipped data.
		Assert.True(repeat.Gold < full.Gold);
	}

	[Fact]
	public void TrialRaceGivesTheRewardButCompletesNothing()
	{
		StartMenu();
		MapData map = Chapter.gameModes[0].maps[0];
		int gold = PlayerData.Gold;
		// Set before the finish, so the results pane treats the race as a trial.
		MenuControl.isTrial = true;
		ResultsPane results = FinishAndShowResults(map, 1);
		Open(results, "ContinueAction");
		// The credit matches whatever amount the pane displayed, without assuming what a trial
		// pays.
		Assert.Equal(gold + int.Parse(results.rewardDisplay.goldDisplay.text), PlayerData.Gold);
		Assert.Equal(GoalTrophy.None, map.goal.GetTrophy());
		Assert.False(map.HasCooldown);
		Assert.False(DataManager.Instance.achievementManager.HasAnyUnclaimed());
		// Continue also clears the flag, so the next race is not a trial.
		Assert.False(MenuControl.isTrial);
	}

	[Fact]
	public void AchievementsAreCompletedByRacesAndClaimedOnce()
	{
		StartMenu();
		AchievementManager manager = DataManager.Instance.achievementManager;
		int completedEvents = 0;
		// Counts AchievementCompleted events; the event is static, so the handler is removed in
		// finally and does not reach later tests.
		Action<AchievementID> count = id => completedEvents++;
		AchievementManager.AchievementCompleted += count;
		try
		{
			Open(FinishAndShowResults(Chapter.gameModes[0].maps[0], 1), "ContinueAction");
		}
		finally
		{
			AchievementManager.AchievementCompleted -= count;
		}
		Achievement[] done = Array.FindAll(manager.achievements, a => a.completed);
		// The one first-place race completes exactly two achievements, each raising one event.
		Assert.Equal(2, completedEvents);
		Assert.Contains(done, a => a.id == AchievementID.FirstGoldTrophy);
		Assert.Contains(done, a => a.id == AchievementID.FirstCleanRace);
		Assert.True(manager.HasAnyUnclaimed());

		// Returns to the main pane and waits a second for the transition before opening
		// achievements.
		MenuControl.instance.ShowPane(PaneType.Main, false);
		EngineHost.StepSeconds(1f);
		Open(Pane(PaneType.Main), "ShowAchievsAction");
		AchievementsPane pane = UnityEngine.Object.FindObjectOfType<AchievementsPane>();
		Assert.Equal(PaneType.Achievements, MenuControl.instance.GetCurrentPaneType());
		Assert.True(pane.claimGroup.activeSelf);
		Achievement firstGold = Array.Find(manager.achievements, a => a.id == AchievementID.FirstGoldTrophy);
		AchievementDisplay row = Array.Find(pane.GetComponentsInChildren<AchievementDisplay>(), d => d.descriptionDisplay.text == firstGold.description);
		Assert.Equal(firstGold.reward.Gold.ToString(), row.rewardGoldDisplay.text);
		// An unclaimed, completed row shows menuLightOrange; after the claim it turns
		// menuLightGreen.
		Assert.Equal("menuLightOrange", row.statusIcon.sprite.name);
		Reward unclaimed = manager.GetTotalUnclaimedReward();
		int gold = PlayerData.Gold;
		Open(pane, "ClaimAllRewards");
		// The second claim must add nothing, so the balance below matches a single payout.
		Open(pane, "ClaimAllRewards");
		Assert.Equal(gold + unclaimed.Gold, PlayerData.Gold);
		Assert.False(pane.claimGroup.activeSelf);
		Assert.Equal("menuLightGreen", row.statusIcon.sprite.name);

		EngineHost.Quit();
		// Restarting from the same data path checks that the claimed flags were saved.
		StartMenu(dataPath);
		manager = DataManager.Instance.achievementManager;
		Assert.False(manager.HasAnyUnclaimed());
		Assert.Equal(2, Array.FindAll(manager.achievements, a => a.completed && a.rewardClaimed).Length);
	}

	[Fact]
	public void ModeUnlocksByLevelAndPreviousCompletion()
	{
		StartMenu();
		GameModeData mode = Chapter.gameModes[1];
		Assert.False(mode.isUnlocked);
		// Even at the required level, the mode stays locked while the previous mode is incomplete.
		Assert.False(mode.CanUnlock(mode.levelToUnlock));

		foreach (MapData map in Chapter.gameModes[0].maps)
		{
			// Each map's goal is loaded from the same saved string; after Refresh the first mode
			// reports 100 percent.
			map.goal.Load("111");
		}
		Chapter.Refresh();
		Assert.Equal(100, Chapter.gameModes[0].percentComplete);
		Assert.True(mode.CanUnlock(mode.levelToUnlock));
		// Completion alone is not enough; one level short still refuses the unlock.
		Assert.False(mode.CanUnlock(mode.levelToUnlock - 1));

		while (PlayerData.Level < mode.levelToUnlock)
		{
			// Each pass adds exactly the XP for the next level, so the loop rises one level at a
			// time.
			PlayerData.AddExp(PlayerData.NextLevelXP());
		}
		// Closed so that any popups raised by levelling up do not block the navigation.
		ClosePopups();
		// Showing the single-player pane is what applies the unlock; afterwards the mode is
		// neither new nor unlockable again.
		Open(Pane(PaneType.Main), "ShowSingleAction");
		Assert.True(mode.isUnlocked);
		Assert.False(mode.isNew);
		Assert.False(mode.CanUnlock(PlayerData.Level));
		Assert.Equal("1", Saved(mode).Split('|')[1]);
		// After the unlock, some Popup is open.
		Assert.True(UnityEngine.Object.FindObjectOfType<Popup>());
	}

	[Fact]
	public void ChapterUnlocksByLevelAndPreviousChapterCompletion()
	{
		StartMenu();
		ChapterDataManager chapters = DataManager.Instance.chapterDataManager;
		// Built at run time with no modes, unlockable at the current level once the first chapter
		// is at least 50 percent complete.
		ChapterData next = new GameObject("Chapter2").AddComponent<ChapterData>();
		next.gameModes = new GameModeData[0];
		next.unlockable = true;
		next.levelToUnlock = PlayerData.Level;
		next.percentPreviousToUnlock = 50;
		chapters.chapters = new[] { Chapter, next };

		Chapter.gameModes[0].maps[0].goal.Load("111");
		chapters.Refresh();
		// One complete map puts the chapter between 1 and 49 percent, still below the threshold.
		Assert.InRange(Chapter.percentComplete, 1, 49);
		Assert.False(next.isUnlocked);

		foreach (GameModeData mode in new[] { Chapter.gameModes[0], Chapter.gameModes[1] })
		{
			foreach (MapData map in mode.maps)
			{
				map.goal.Load("111");
			}
		}
		chapters.Refresh();
		// The first two modes complete make exactly 50 percent with this data, and reaching the
		// threshold is enough.
		Assert.Equal(50, Chapter.percentComplete);
		Assert.True(next.isUnlocked);

		next.levelToUnlock = PlayerData.Level + 1;
		// Refresh recomputes the lock, so raising the level requirement locks the chapter again.
		chapters.Refresh();
		Assert.False(next.isUnlocked);
	}

	[Fact]
	public void GoalTrophiesFollowTheRaceType()
	{
		StartMenu();
		MapData[] maps = Chapter.gameModes.SelectMany(m => m.maps).ToArray();
		// Takes the first map of each type across the default chapter's modes.
		Func<RaceType, MapData> find = type => Array.Find(maps, m => m.raceType == type);

		// MarkRewardAsCollected applies the race straight to the map, without the results pane.
		Race(find(RaceType.Classic), 2).MarkRewardAsCollected();
		Assert.Equal(GoalTrophy.Silver, find(RaceType.Classic).goal.GetTrophy());
		Race(find(RaceType.Elimination), 3).MarkRewardAsCollected();
		Assert.Equal(GoalTrophy.Bronze, find(RaceType.Elimination).goal.GetTrophy());
		Race(find(RaceType.Destruction), 1).MarkRewardAsCollected();
		Assert.Equal(GoalTrophy.Gold, find(RaceType.Destruction).goal.GetTrophy());

		MapData duel = find(RaceType.Duel);
		// Second place in a duel earns nothing and leaves no trophy; only a win gives Gold.
		Assert.True(Race(duel, 2).GetTotalReward().IsEmpty());
		Race(duel, 2).MarkRewardAsCollected();
		Assert.Equal(GoalTrophy.None, duel.goal.GetTrophy());
		Race(duel, 1).MarkRewardAsCollected();
		Assert.Equal(GoalTrophy.Gold, duel.goal.GetTrophy());

		MapData checkpoints = find(RaceType.Checkpoints);
		// Both races are won, so the trophy depends on the checkpoint count alone: steps[1].value
		// gives Silver, steps[0].value gives Gold.
		Race(checkpoints, 1, checkpoints.goal.steps[1].value).MarkRewardAsCollected();
		Assert.Equal(GoalTrophy.Silver, checkpoints.goal.GetTrophy());
		Race(checkpoints, 1, checkpoints.goal.steps[0].value).MarkRewardAsCollected();
		Assert.Equal(GoalTrophy.Gold, checkpoints.goal.GetTrophy());
	}

	[Fact]
	public void MapStateSurvivesARestart()
	{
		StartMenu();
		MapData map = Chapter.gameModes[0].maps[1];
		// A known cooldown lets the remaining time after the restart be bounded to 590–600
		// seconds.
		map.cooldownInMinutes = 10;
		map.Unlock();
		map.CompleteGoal(map.goal.steps[1].value);
		map.StartCooldown();
		// The second map's field records the unlock, a number, then the goal state.
		Assert.Matches(@"^1\.\d+\.011$", Saved(map.parent).Split('|')[3]);

		EngineHost.Quit();
		StartMenu(dataPath);
		map = Chapter.gameModes[0].maps[1];
		Assert.True(map.isUnlocked);
		Assert.True(map.HasCooldown);
		Assert.InRange(map.CooldownSeconds, 590, 600);
		Assert.Equal(GoalTrophy.Silver, map.goal.GetTrophy());
		Assert.Equal(67, map.CompletionPercent);
	}

	[Fact]
	public void RewardPreviewShowsEachMapsGoalRewards()
	{
		MenuControl menu = StartMenu();
		GameModeData mode = Chapter.gameModes[0];
		// The first map's goal is completed at the second step's value before the list is shown.
		mode.maps[0].CompleteGoal(mode.maps[0].goal.steps[1].value);
		Assert.False(mode.maps[1].isUnlocked);
		OpenMaps(menu, 0);
		// The first map's trophy unlocks the second as the maps are shown.
		Assert.True(mode.maps[1].isUnlocked);
		Open(menu.mapPane, "RewardsAction");
		Assert.Equal(PaneType.Rewards, menu.GetCurrentPaneType());

		MapRewardGroupDisplay[] groups = menu.rewardsPane.GetComponentsInChildren<MapRewardGroupDisplay>();
		// One group per map, in the mode's map order.
		Assert.Equal(mode.maps.Select(m => m.displayName), groups.Select(g => g.mapNameDisplay.text));
		for (int i = 0; i < groups.Length; i++)
		{
			MapRewardDisplay[] rows = groups[i].GetComponentsInChildren<MapRewardDisplay>();
			Assert.Equal(mode.maps[i].goal.steps.Select(s => s.reward.Gold.ToString()), rows.Select(r => r.goldRewardDisplay.text));
			// The bonus gold is formatted with "n0" and Helper.numberFormatter.
			Assert.Equal(mode.maps[i].GetCollectableGold().ToString("n0", Helper.numberFormatter), groups[i].bonusGoldDisplay.text);
		}
		MapRewardDisplay[] first = groups[0].GetComponentsInChildren<MapRewardDisplay>();
		// With the goal completed at the second step, the first row shows menuLightRed and the
		// other two show menuLightGreen.
		Assert.Equal(new[] { "menuLightRed", "menuLightGreen", "menuLightGreen" }, first.Select(r => r.statusIcon.sprite.name));

		Open(menu.rewardsPane, "CloseAction");
		Assert.Equal(PaneType.ChooseMap, menu.GetCurrentPaneType());
	}

	[Fact]
	public void ReadyMapGoesToTheRaceAndAnEmptyTankToTheCar()
	{
		MenuControl menu = StartMenu();
		// Registers the race scene so that a ready map can load it.
		RaceScene.Register();
		MapData map = Chapter.gameModes[0].maps[0];
		CarData car = DataManager.Instance.carDataManager.LastChosen;
		// Drains the car's hitpoints to zero, which the tests treat as its empty tank.
		car.AddHitpoints(-car.RemainingPlayerHitpoints);
		Open(OpenMaps(menu, 0), "ClickedAction");
		// An empty car sends the player to CarDetails, and no race starts.
		Assert.Equal(PaneType.CarDetails, menu.GetCurrentPaneType());
		Assert.False(GameController.instance);

		car.SetPlayerHPToMax();
		menu.GoBack();
		EngineHost.StepSeconds(1f);
		// After refilling and going back, the display is looked up again from the list before the
		// click.
		Open(menu.mapPane.scrollList.tf.GetChild(0).GetComponent<MapDisplay>(), "ClickedAction");
		Assert.Same(map, MenuControl.chosenMap);
		Assert.Same(map, RaceData.current.map);
		Assert.True(GameController.instance);
	}
}
