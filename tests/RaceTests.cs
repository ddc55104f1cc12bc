/*
 * Runs race scenes frame by frame through EngineHost and checks driving, race flow and the end of
 * each race type. The covered areas are the start sequence, steering, braking, nitro, AI progress,
 * collision damage, drift, resetting a flipped car, and how each race type ends. SetUp boots the
 * content, picks the first map of a race type and loads the race scene. Go then waits out the
 * cinematic, the tutorial and the countdown. Pass teleports a car along the route points one frame
 * each, so the track controller sees real progress. Hit builds a Collision that EngineHost.Collide
 * delivers as a physics callback. Assertions read the static GameController.instance,
 * TrackController.instance and RaceData.current.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	static MapData FindMap(RaceType type)
	{
		// Searches every chapter and mode; First throws if the content has no map of the type.
		return DataManager.Instance.chapterDataManager.chapters.SelectMany(c => c.gameModes).SelectMany(m => m.maps).First(m => m.raceType == type);
	}

	/// <summary>
	/// Loads the content, picks the first map of the type (and the car, if given) and loads the race scene.
	/// </summary>
	static GameController SetUp(RaceType type, bool withMenu = false, string carId = null)
	{
		// The menu scene is registered only for tests that need the results pane after the race.
		if (withMenu)
		{
			TestGame.Boot(null, MenuScene.Register, RaceScene.Register);
		}
		else
		{
			TestGame.Boot(null, RaceScene.Register);
		}
		// Chosen before the scene load, so the race is built for this map.
		MenuControl.chosenMap = FindMap(type);
		// Without a car id, the last chosen car stays.
		if (carId != null)
		{
			DataManager.Instance.carDataManager.LastChosen = DataManager.Instance.carDataManager.Find(carId);
		}
		Application.LoadLevelAsync(RaceScene.SceneName);
		// Two frames let the async load finish and the GameController appear.
		EngineHost.Step(2);
		return GameController.instance;
	}

	/// <summary>
	/// Waits out the pre-race cinematic, taps through the tutorial if the map shows it, then waits
	/// out the countdown.
	/// </summary>
	static void Go(GameController game)
	{
		EngineHost.StepSeconds(RaceScene.CinematicTime);
		// Only some maps show a tutorial; the countdown waits for it to be tapped through.
		if (game.tutorial.activeSelf)
		{
			TapTutorial(game);
		}
		// Waits 0.1 s past the countdown, since the controllers switch on just after it ends.
		EngineHost.StepSeconds(game.countdownTime + 0.1f);
	}

	/// <summary>
	/// Taps the tutorial's pages; the last one starts the countdown.
	/// </summary>
	static void TapTutorial(GameController game)
	{
		// The next-page tap comes first; the end tap only exists on the last page.
		EngineHost.PointerDown(game.tutorial.GetComponentInChildren<NextTutorialPage>().gameObject);
		EngineHost.PointerDown(game.tutorial.GetComponentInChildren<EndTutorial>().gameObject);
	}

	/// <summary>
	/// Moves a car just past the route points, one per frame.
	/// </summary>
	static void Pass(Car car, int from, int count)
	{
		Transform[] points = GameController.instance.trackPaths.GetPoints();
		for (int i = from; i < from + count; i++)
		{
			// The modulo wraps past the last point, so a count over one lap continues from point
			// 0. For example, from 0 with PointCount + 1 visits every point and then point 0
			// again.
			Transform point = points[i % points.Length];
			// One unit along the point's forward direction puts the car just beyond the point, so
			// it counts as passed.
			car.transform.position = point.position + point.forward;
			car.transform.rotation = point.rotation;
			EngineHost.Step();
		}
	}

	static Collision Hit(Car car, Collider other, Vector3 point, Vector3 normal, Vector3 relativeVelocity)
	{
		// thisCollider is the car's own drivetrain collider; relativeVelocity carries the impact
		// speed that the damage checks use.
		ContactPoint contact = new ContactPoint { point = point, normal = normal, thisCollider = car.GetComponent<Drivetrain>().myCollider, otherCollider = other };
		return new Collision { contacts = new ContactPoint[] { contact }, relativeVelocity = relativeVelocity, collider = other };
	}

	[Fact]
	public void RaceFromPickedMapAndCarStartsAfterCinematicTutorialAndCountdown()
	{
		TestGame.StartMenu();
		RaceScene.Register();
		CarData carData = DataManager.Instance.carDataManager.LastChosen;
		MapData map = FindMap(RaceType.Classic);
		// Read before the race, so the energy cost taken at the start can be measured.
		int fuel = carData.currentHitPointsForPlayer;
		// Single player → the first mode → its first map.
		TestGame.Open(TestGame.Pane(PaneType.Main), "ShowSingleAction");
		TestGame.Open(UnityEngine.Object.FindObjectOfType<GameModeDisplay>(), "ClickedAction");
		// Pressed instead of opened; the following step lets the race scene load.
		TestGame.Press(MenuControl.instance.mapPane.scrollList.tf.GetChild(0).GetComponent<MapDisplay>(), "ClickedAction");
		EngineHost.Step();

		GameController game = GameController.instance;
		Assert.Same(map, MenuControl.chosenMap);
		// One car per AI on the map, plus the player.
		Assert.Equal(map.mapAIData.aiCars.Length + 1, game.cars.Length);
		Assert.Equal(fuel - map.energyCost, carData.currentHitPointsForPlayer);
		Assert.IsType<MobileCarController>(game.cars[0].GetComponent<CarController>());
		Assert.IsType<AICarController>(game.cars[1].GetComponent<CarController>());
		// Every controller stays off until the countdown has finished.
		Assert.All(game.cars, c => Assert.False(c.GetComponent<CarController>().enabled));

		// The first map shows its tutorial once the cinematic has run.
		EngineHost.StepSeconds(RaceScene.CinematicTime - 0.2f);
		Assert.False(game.tutorial.activeSelf);
		EngineHost.StepSeconds(0.3f);
		Assert.True(game.tutorial.activeSelf);
		// A full countdown's worth of time passes while the tutorial is shown, and the player
		// still cannot drive.
		EngineHost.StepSeconds(game.countdownTime);
		Assert.False(game.cars[0].GetComponent<CarController>().enabled);

		TapTutorial(game);
		// The last tap removes EndTutorial and starts the countdown from that moment.
		Assert.Null(game.tutorial.GetComponentInChildren<EndTutorial>());
		EngineHost.StepSeconds(game.countdownTime - 0.2f);
		Assert.False(game.cars[0].GetComponent<CarController>().enabled);
		EngineHost.StepSeconds(0.3f);
		Assert.All(game.cars, c => Assert.True(c.GetComponent<CarController>().enabled));
		// Every car in the scene has a result slot in the current race.
		Assert.Equal(game.cars.Length, RaceData.current.RacerCount);
	}

	[Fact]
	public void PlayerCarAcceleratesToItsLimitTurnsAndStopsUnderBrake()
	{
		GameController game = SetUp(RaceType.Classic);
		Go(game);
		Car player = game.cars[0];
		Drivetrain dt = player.GetComponent<Drivetrain>();

		EngineHost.StepSeconds(8f);
		// Full power runs up to speed 20, so a limit just below 20 is overshot a little.
		Assert.InRange(dt.velo, 0.9f * dt.speedLimit, 1.1f * dt.speedLimit);

		float heading = player.transform.eulerAngles.y;
		// Tilting the device along x steers; the check expects the heading to turn between 10° and
		// 180°, taken modulo 360.
		EngineHost.Acceleration = new Vector3(0.2f, 0f, 0f);
		EngineHost.StepSeconds(1f);
		Assert.InRange(Mathf.Repeat(player.transform.eulerAngles.y - heading, 360f), 10f, 180f);

		EngineHost.Acceleration = Vector3.zero;
		// With the tilt cleared, holding brake for three seconds brings the car below speed 5.
		EngineHost.PointerDown(game.controlButtons.brakeButton.gameObject);
		EngineHost.StepSeconds(3f);
		Assert.True(dt.velo < 5f);
	}

	[Fact]
	public void NitroRaisesTheSpeedAndEmptiesItsTanks()
	{
		// The Buggy, whose nitro time per tank only the prefab holds.
		GameController game = SetUp(RaceType.Classic, carId: "c3");
		// Set before the race, so the nitro's idle sound can be checked at this volume.
		Options.SoundVolume = 0.5f;
		Go(game);
		Drivetrain dt = game.cars[0].GetComponent<Drivetrain>();
		Nitro nitro = game.cars[0].GetComponent<Nitro>();
		CarSoundFadingSource idle = game.cars[0].GetComponentInChildren<CarSounds>().nitroSource.idle;
		EngineHost.StepSeconds(8f);
		float speed = dt.velo;

		EngineHost.PointerDown(game.controlButtons.GetComponentInChildren<NitroButton>().gameObject);
		// Two seconds of nitro must add more than 1 to the speed the car had at full throttle.
		EngineHost.StepSeconds(2f);
		Assert.True(nitro.on);
		Assert.True(dt.velo > speed + 1f);
		Assert.Equal(0.5f, idle.source.volume, 2);
		// Up to 900 frames for the tanks to run dry; StepUntil reports false if nitro is still on
		// by then.
		Assert.True(EngineHost.StepUntil(() => !nitro.on, 30 * 30));
		Assert.False(nitro.CanFire());
		Assert.Equal(0f, nitro.FillPercent);

		// The idle sound fades out over a second, starting a second after the nitro ends.
		EngineHost.StepSeconds(1.5f);
		Assert.InRange(idle.source.volume, 0.2f, 0.3f);
	}

	[Fact]
	public void AICarMakesProgressAlongThePath()
	{
		GameController game = SetUp(RaceType.Classic);
		Go(game);
		EngineHost.StepSeconds(8f);
		// Racer 1 is the first AI car.
		float progress = TrackController.instance.GetRacerProgress(1);
		Assert.True(progress > 0.2f);

		// Out of focus the race stands still, and it goes on when the app is back.
		EngineHost.Pause(true);
		EngineHost.StepSeconds(1f);
		Assert.Equal(progress, TrackController.instance.GetRacerProgress(1));
		EngineHost.Pause(false);
		EngineHost.StepSeconds(1f);
		Assert.True(TrackController.instance.GetRacerProgress(1) > progress);
	}

	[Fact]
	public void WallHitCostsDamageAndSpeed()
	{
		GameController game = SetUp(RaceType.Classic);
		Go(game);
		Car player = game.cars[0];
		Drivetrain dt = player.GetComponent<Drivetrain>();
		// Straight at the wall beside the grid, at speed 20.
		player.transform.position = new Vector3(4f, 0f, -5f);
		player.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		player.rigidbody.velocity = new Vector3(20f, 0f, 0f);
		// The contact sits on the wall's face at x = 5.5, with its normal pointing back toward the
		// car.
		Collision hit = Hit(player, RaceScene.wall, new Vector3(5.5f, 0.5f, -5f), Vector3.left, new Vector3(20f, 0f, 0f));
		EngineHost.Collide(player.gameObject, hit);

		// A head-on wall hit at speed 20 costs 2 hitpoints and leaves roughly half the speed, 9 to
		// 11.
		Assert.Equal(player.maxHitPoints - 2, player.hitPoints);
		Assert.InRange(player.rigidbody.velocity.magnitude, 9f, 11f);
		Assert.True(RaceData.current.playerReceivedAnyDamage);

		// Off the wall, a second from a stop at full throttle gives the full acceleration again.
		player.transform.rotation = Quaternion.Euler(0f, 270f, 0f);
		player.rigidbody.velocity = Vector3.zero;
		// Turned away and stopped before the exit, so the next second starts from rest at full
		// throttle.
		EngineHost.Collide(player.gameObject, hit, "OnCollisionExit");
		EngineHost.StepSeconds(1f);
		// From rest, one second at the full acceleration power gives a speed near maxAccelPower,
		// so the wall's slowdown is gone.
		Assert.InRange(dt.velo, 0.9f * dt.maxAccelPower, 1.1f * dt.maxAccelPower);
	}

	[Fact]
	public void MovingObjectHitCostsDamageOncePerCooldown()
	{
		GameController game = SetUp(RaceType.Destruction);
		Go(game);
		Car player = game.cars[0];
		TrackMovingObjectCollider block = UnityEngine.Object.FindObjectOfType<TrackMovingObjectCollider>();
		Collision hit = Hit(player, block.GetComponent<Collider>(), block.transform.position, Vector3.left, new Vector3(20f, 0f, 0f));
		EngineHost.Collide(player.gameObject, hit);
		// A moving object costs 1 hitpoint and plays its crash sound.
		Assert.Equal(player.maxHitPoints - 1, player.hitPoints);
		Assert.True(block.crashSound.isPlaying);

		// The same hit again in the same frame, within the cooldown, costs nothing.
		EngineHost.Collide(player.gameObject, hit);
		Assert.Equal(player.maxHitPoints - 1, player.hitPoints);
	}

	[Fact]
	public void CarHitDamagesAnAICarOnlyAfterContact()
	{
		GameController game = SetUp(RaceType.Classic);
		Go(game);
		Car ai = game.cars[1];
		// Before any contact, track damage to an AI car is ignored.
		ai.HitReceived(1, Car.DamageSource.Track);
		Assert.Equal(ai.maxHitPoints, ai.hitPoints);

		// A side hit on the right at speed 30 costs 2.
		Vector3 side = ai.transform.TransformPoint(new Vector3(1f, 0.5f, 0f));
		EngineHost.Collide(ai.gameObject, Hit(ai, game.cars[0].GetComponent<Drivetrain>().myCollider, side, -ai.transform.right, new Vector3(30f, 0f, 0f)));
		Assert.Equal(ai.maxHitPoints - 2, ai.hitPoints);
	}

	[Fact]
	public void DriftStartsAboveTheThreshold()
	{
		GameController game = SetUp(RaceType.Classic);
		Go(game);
		Drivetrain dt = game.cars[0].GetComponent<Drivetrain>();
		CarController controller = game.cars[0].GetComponent<CarController>();
		float threshold = DataManager.Instance.carDataManager.LastChosen.dtData.driftThreshold;

		// A small tilt steers below the drift threshold, and a full tilt steers above it.
		EngineHost.Acceleration = new Vector3(0.05f, 0f, 0f);
		EngineHost.StepSeconds(0.2f);
		Assert.True(controller.steer > 0f && controller.steer < threshold);
		Assert.False(dt.isDrifting);

		EngineHost.Acceleration = new Vector3(1f, 0f, 0f);
		EngineHost.StepSeconds(0.2f);
		Assert.True(controller.steer > threshold);
		Assert.True(dt.isDrifting);
	}

	[Fact]
	public void FlippedCarIsResetOnTheRoute()
	{
		GameController game = SetUp(RaceType.Classic);
		Go(game);
		Car player = game.cars[0];
		// The last point passed is the joint of the route's two parts.
		Pass(player, 0, RaceScene.PointCount / 2);
		// Kept 1.2 units above the route point, upside down, while waiting for the reset.
		Vector3 onRoof = player.transform.position + Vector3.up * 1.2f;
		player.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
		float flippedAt = Time.time;

		// The plain physics holds a body up by its wheels only, so the roof resting on the track is
		// held here.
		Assert.True(EngineHost.StepUntil(() =>
		{
			// The AfterRestartCheck component marks a completed reset; until it appears, the car
			// is pinned on its roof for up to 90 frames.
			if (player.GetComponent<AfterRestartCheck>() != null)
			{
				return true;
			}
			player.transform.position = onRoof;
			return false;
		}, 90));
		// The reset comes only after at least two seconds upside down.
		Assert.True(Time.time - flippedAt >= 2f);

		Transform point = TrackController.instance.GetLastPoint(0);
		// The reset car stands upright within 3 units of its last passed point, facing the next
		// point within 5°.
		Assert.True(Vector3.Distance(point.position, player.transform.position) < 3f);
		Assert.True(player.transform.up.y > 0.99f);
		Transform next = TrackController.instance.GetNextPoint(0);
		Assert.True(Vector3.Angle(player.transform.forward, next.position - point.position) < 5f);
		// After the reset, the car's mesh collider is on layer 31.
		Assert.Equal(31, player.GetComponentInChildren<MeshCollider>().gameObject.layer);
	}

	[Fact]
	public void ClassicRaceOfTwoLapsFinishesWithThePlayersPlaceAndTime()
	{
		GameController game = SetUp(RaceType.Classic);
		bool finished = false;
		GameController.RaceFinishedEvent += () => finished = true;
		// Both session counters are read before the race, so the +1 checks below cover this race
		// only.
		int games = SessionInfo.GameCounter, wins = SessionInfo.GameBalance;
		Go(game);
		Car player = game.cars[0];

		// PointCount + 1 points end one lap back at point 0; the second lap is not yet done.
		Pass(player, 0, RaceScene.PointCount + 1);
		Assert.False(finished);
		TrackController track = game.trackController;
		Assert.Equal("Lap: 2/2", track.lapDisplay.display.text);
		Assert.StartsWith("best ", track.bestLapTimeDisplay.display.text);
		Assert.Equal("1/" + game.cars.Length, track.positionDisplay.text);
		Transform[] indicators = game.eliminationControl.progressBar.racerIndicators;
		// After a lap, the player's progress-bar indicator is ahead of the AI's.
		Assert.True(indicators[0].localPosition.x > indicators[1].localPosition.x);
		// From point 1, PointCount points wrap back to point 0 and finish lap two.
		Pass(player, 1, RaceScene.PointCount);

		Assert.True(finished);
		Assert.True(RaceData.IsCurrentFinished());
		Assert.Equal(0, RaceData.current.GetPlayerResultIndex());
		// One frame per point makes the whole race take between 0.5 and 2 seconds.
		Assert.InRange(RaceData.current.racerResults[0].time, 0.5f, 2f);
		Assert.True(player.GetComponent<Drivetrain>().forcedStop);
		Assert.Equal(games + 1, SessionInfo.GameCounter);
		Assert.Equal(wins + 1, SessionInfo.GameBalance);
		// The race end is sent to Swrve as a named event whose name ends in ".finish1".
		Assert.EndsWith(".finish1", SwrveComponent.Instance.SDK.NamedEvents.Last().name);
	}

	[Fact]
	public void CheckpointRaceCountsPassedCheckpointsAndEndsOnAMissedTimeout()
	{
		GameController game = SetUp(RaceType.Checkpoints);
		Go(game);
		Car player = game.cars[0];
		CheckpointSet set = UnityEngine.Object.FindObjectOfType<CheckpointSet>();

		Pass(player, 0, 1);
		// The display counts the checkpoints passed out of the set's total.
		Assert.Equal("1/" + set.Count, game.checkpointDisplay.display.text);
		Pass(player, 1, 3);
		Assert.Equal("2/" + set.Count, game.checkpointDisplay.display.text);
		Assert.False(RaceData.IsCurrentFinished());

		// Half a second past the map's checkpoint timeout, with no checkpoint passed, ends the
		// race.
		EngineHost.StepSeconds(MenuControl.chosenMap.checkpointTimeout + 0.5f);
		Assert.True(RaceData.IsCurrentFinished());
		// The two checkpoints passed are stored as the player's result.
		Assert.Equal(2, RaceData.current.racerResults[0].otherGoalCount);
		Assert.Equal("Miss!", UnityEngine.Object.FindObjectOfType<CheckpointNotification>().display.text);
	}

	[Fact]
	public void EliminationStepRemovesTheLastRacer()
	{
		GameController game = SetUp(RaceType.Elimination);
		// A shortened step time, so an elimination happens two seconds into the race.
		game.eliminationControl.stepTime = 2;
		Go(game);
		// The player moves three points ahead, so the last racer is an AI car.
		Pass(game.cars[0], 0, 3);
		int last = TrackController.instance.GetLastRacer();
		Assert.NotEqual(0, last);

		EngineHost.StepSeconds(2.1f);

		// The eliminated racer stays last in the standings, is stopped, and its indicator is
		// hidden.
		Assert.Equal(last, TrackController.instance.GetStandings().Last());
		Assert.True(game.cars[last].GetComponent<Drivetrain>().forcedStop);
		Assert.False(game.eliminationControl.progressBar.racerIndicators[last].gameObject.activeSelf);
	}

	[Fact]
	public void DestructionHitDestroysACarAndTheLastOneLeftWinsOnce()
	{
		GameController game = SetUp(RaceType.Destruction);
		Go(game);
		int games = SessionInfo.GameCounter;
		// A side hit at speed 30 costs 2.
		void Ram(Car car, Car by)
		{
			// Two hitpoints left, so a single side hit at speed 30 destroys the car.
			car.hitPoints = 2;
			Vector3 side = car.transform.TransformPoint(new Vector3(1f, 0.5f, 0f));
			EngineHost.Collide(car.gameObject, Hit(car, by.GetComponent<Drivetrain>().myCollider, side, -car.transform.right, new Vector3(30f, 0f, 0f)));
		}
		Car ai = game.cars[1];
		Ram(ai, game.cars[0]);

		Assert.Equal(0, ai.hitPoints);
		Assert.True(ai.GetComponent<Drivetrain>().forcedStop);
		// A destroyed car drops to the end of the standings.
		Assert.Equal(1, TrackController.instance.GetStandings().Last());

		// The last other car out ends the race; the player destroyed after that changes neither the
		// results nor the games counted.
		Ram(game.cars[2], game.cars[0]);
		Assert.True(RaceData.IsCurrentFinished());
		Ram(game.cars[0], game.cars[2]);
		Assert.Equal(0, game.cars[0].hitPoints);
		Assert.Equal(0, RaceData.current.GetPlayerResultIndex());
		// Because the race was already finished, the player keeps first place and is not marked
		// destroyed.
		Assert.False(RaceData.current.racerResults[0].destroyed);
		Assert.Equal(games + 1, SessionInfo.GameCounter);
	}

	[Fact]
	public void FinishedRaceShowsItsRewardInTheResultsWhereEscapeClosesTheRaterFirst()
	{
		GameController game = SetUp(RaceType.Classic, true);
		Go(game);
		MapData map = MenuControl.chosenMap;
		// PointCount * laps + 1 points complete every lap of the map.
		Pass(game.cars[0], 0, RaceScene.PointCount * map.laps + 1);
		Assert.True(RaceData.IsCurrentFinished());

		// Waits past the results delay, so the menu's results pane is showing.
		EngineHost.StepSeconds(game.resultsDelay + 1f);

		ResultsPane results = UnityEngine.Object.FindObjectOfType<ResultsPane>();
		Assert.True(results.gameObject.activeInHierarchy);
		Reward reward = map.GetGoalReward(1);
		Assert.Equal(reward.Gold.ToString(), results.rewardDisplay.goldDisplay.text);
		// A first game won meets the rater's default thresholds.
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<RaterPopup>());

		int gold = PlayerData.Gold;
		// Escape first closes the rater popup only; the results stay open and no gold is paid.
		TestGame.Escape();
		Assert.Null(UnityEngine.Object.FindObjectOfType<RaterPopup>());
		Assert.True(results.gameObject.activeInHierarchy);
		Assert.Equal(gold, PlayerData.Gold);
		// Back then leaves the results, which pays the first-place reward.
		TestGame.Back();
		Assert.False(results.gameObject.activeInHierarchy);
		Assert.Equal(gold + reward.Gold, PlayerData.Gold);
	}

	[Fact]
	public void DuelEndsWhenTheOpponentFinishesFirst()
	{
		GameController game = SetUp(RaceType.Duel);
		Go(game);
		// The AI car finishes every lap first, which ends the duel with the player second.
		Pass(game.cars[1], 0, RaceScene.PointCount * MenuControl.chosenMap.laps + 1);

		Assert.True(RaceData.IsCurrentFinished());
		Assert.Equal(1, RaceData.current.GetPlayerResultIndex());
		Assert.True(game.cars[0].GetComponent<Drivetrain>().forcedStop);
		Assert.True(game.finishedOverlay.overlay.activeSelf);
		Camera cam = game.followCamera.camTransform.camera;
		float fov = cam.fieldOfView;
		// A second after the finish, the camera's field of view narrows from the value at the
		// finish.
		EngineHost.StepSeconds(1f);
		Assert.True(cam.fieldOfView < fov);
	}

	[Fact]
	public void CameraShadowSoundsAndSparksFollowThePlayerCar()
	{
		GameController game = SetUp(RaceType.Classic);
		Go(game);
		Car player = game.cars[0];
		EngineHost.StepSeconds(3f);
		Vector3 at = player.transform.position;
		FollowCamera cam = game.followCamera;
		// The camera rig follows the car's position. At speed, the camera itself sits further back
		// than its base z.
		Assert.True(Vector3.Distance(at, cam.transform.position) < 0.01f);
		// Pulled back behind its base position at speed.
		Assert.True(cam.camTransform.localPosition.z < cam.basePosition.z - 0.01f);
		// The minimap camera sits at its height above the car, and the shadow sits on the ground
		// at y = 0.03.
		Assert.True(Vector3.Distance(at + Vector3.up * MinimapCam.instance.height, MinimapCam.instance.transform.position) < 0.01f);
		Assert.True(Vector3.Distance(new Vector3(at.x, 0.03f, at.z), game.carShadow.transform.position) < 0.01f);
		CarSounds sounds = player.GetComponentInChildren<CarSounds>();
		Assert.True(sounds.engineSource.IsPlaying);
		Assert.True(sounds.engineSource.source.volume > 0f);

		// Scraping the wall along the car's right side.
		SparkController sparks = player.GetComponent<SparkController>();
		// The contact is on the car's right side; its velocity runs mostly forward with a sideways
		// part, as when scraping along the wall.
		Collision scrape = Hit(player, RaceScene.wall, player.transform.TransformPoint(new Vector3(1f, 0.5f, 0f)), -player.transform.right,
			player.transform.forward * 20f + player.transform.right * 5f);
		EngineHost.Collide(player.gameObject, scrape);
		// Entering the contact plays the low crash sound. Staying in it lights only the right
		// sparks, and the exit stops them.
		Assert.True(sounds.crashLowSource.IsPlaying);
		EngineHost.Collide(player.gameObject, scrape, "OnCollisionStay");
		Assert.True(sparks.rightSparkles.isPlaying);
		Assert.False(sparks.leftSparkles.isPlaying);
		EngineHost.Collide(player.gameObject, scrape, "OnCollisionExit");
		Assert.False(sparks.rightSparkles.isPlaying);
	}
}
