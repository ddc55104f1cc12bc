/*
 * Sets up and runs one race scene. Start reads the chosen map and the last chosen car, builds
 * RaceData.current with the player as racer 0 and one entry per AI car, and charges the fuel. It
 * then spawns the cars with controllers off, wires up the camera, minimap, HUD and any checkpoint
 * or elimination parts, and plays the pre-race camera. The cinematic's end leads to the tutorial
 * or the countdown, and the countdown's end switches every controller on. RaceFinished stops the
 * player, reports the outcome and loads the menu after resultsDelay.
 */
using System;
using UnityEngine;

/// <summary>
/// The race scene's controller: spawns the racers for the map and car the menu picked, runs the
/// cinematic, tutorial and countdown, and hands the results back to the menu.
/// </summary>
public class GameController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it refers to the most recently woken controller.
	/// </summary>
	public static GameController instance;

	public static event Action RaceFinishedEvent;
	public static event Action RacePausedEvent;
	public static event Action RaceResumedEvent;

	public Car[] cars;

	public TrackPaths trackPaths;
	public TrackStartingLocations startingLocations;
	public TrackController trackController;
	public EliminationControl eliminationControl;
	public FollowCamera followCamera;
	public CarShadow carShadow;
	public ControlButtons controlButtons;

	public CheckpointDisplay checkpointDisplay;
	public CheckpointCountdownDisplay checkpointCountdownDisplay;
	public EliminationCountdownDisplay eliminationCountdownDisplay;
	public GameObject tutorial;
	public RaceStartCountdown raceStartCountdown;
	public Countdown countdown;
	public RaceFinishedOverlay finishedOverlay;

	/// <summary>
	/// Seconds from the start of the countdown to the controllers switching on, with its last tone.
	/// </summary>
	public float countdownTime = 4.5f;
	/// <summary>
	/// Seconds the finished overlay is shown before the menu loads.
	/// </summary>
	public float resultsDelay = 3f;

	/// <summary>
	/// Copied from the menu in Start and read by SpawnCar, PreRaceCinematicFinished and StartRace,
	/// so Start must run first.
	/// </summary>
	private MapData map;
	/// <summary>
	/// Created only for checkpoint races; StartRace uses its presence to choose what to start.
	/// </summary>
	private CheckpointSet checkpointSet;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		map = MenuControl.chosenMap;
		CarDataManager carManager = DataManager.Instance.carDataManager;
		CarData carData = carManager.LastChosen;
		MapAICarData[] aiCars = map.mapAIData.aiCars;

		// There is one slot more than the AI list, for the player at index 0. For example, three
		// AI cars give four racers: Player, CPU 1, CPU 2 and CPU 3.
		RacePlayerData[] racers = new RacePlayerData[aiCars.Length + 1];
		racers[0] = new RacePlayerData("Player", carData.GetCurrentParams());
		for (int i = 0; i < aiCars.Length; i++)
		{
			// AI cars are built from the map's upgrade levels, not from anything the player owns.
			racers[i + 1] = new RacePlayerData("CPU " + (i + 1), carManager.Find(aiCars[i].carId).GetParams(aiCars[i].upgradeLevels));
		}
		RaceData.current = new RaceData(map, racers);

		// The race costs the map's fuel.
		carData.AddHitpoints(-map.energyCost);

		trackPaths.Setup(map.pathVariant);
		if (map.HasStartSet())
		{
			// A map with its own start set replaces the scene's starting locations before they are
			// sized for the racers.
			startingLocations = TrackStartSet.Create(map.startSetPrefabName).GetComponentInChildren<TrackStartingLocations>();
		}
		startingLocations.Init(racers.Length);

		// Car i is placed at starting point i, so index 0 in cars, racers and points is always the
		// player.
		cars = new Car[racers.Length];
		for (int i = 0; i < racers.Length; i++)
		{
			cars[i] = SpawnCar(i, racers[i].carParams, startingLocations.points[i]);
		}
		Car player = cars[0];

		trackController.Init(cars, trackPaths.GetPoints(), map.laps, map.raceType);
		followCamera.Init();
		followCamera.SetTarget(player);
		MinimapCam.Create();
		MinimapCam.instance.SetTarget(player.transform);
		carShadow.SetForCar(player.transform);
		PlayerHUD.instance.SetTarget(player);
		controlButtons.Toggle(false);

		// Checkpoint races hide the lap display and count checkpoint passes instead.
		if (map.raceType == RaceType.Checkpoints)
		{
			trackController.lapDisplay.Hide();
			checkpointSet = CheckpointSet.Create(map.checkpointsPrefabName);
			checkpointSet.Init(player.transform, map.laps, map.checkpointTimeout, checkpointCountdownDisplay);
			checkpointDisplay.Init(checkpointSet.Count);
			checkpointDisplay.Toggle(true);
		}
		else if (map.raceType == RaceType.Elimination)
		{
			eliminationCountdownDisplay.Init();
		}
		if (map.HasMovingObjects())
		{
			CreationHelper.Spawn<MovingObjects>("TrackLayouts/MovingObjects/" + map.movingObjectSetPrefabName, Vector3.zero);
		}

		startingLocations.PlayPreRaceCamera();
	}

	/// <summary>
	/// Racer 0 is the player. Controllers stay off until the countdown ends.
	/// </summary>
	Car SpawnCar(int id, CarParams carParams, Transform point)
	{
		Car car = CreationHelper.Spawn<Car>(carParams.prefabName, point.position);
		car.transform.rotation = point.rotation;
		car.id = id;
		car.isPlayer = id == 0;
		// Current and maximum hit points both start at the car's value.
		car.maxHitPoints = car.hitPoints = carParams.hitPoints;

		NitroParams nitroParams = carParams.nitroParams;
		// Only AI cars get the map's nitro factor and a speed-limit selector set to the map's
		// skill.
		if (!car.isPlayer)
		{
			nitroParams.maxSpeed *= map.mapAIData.nitroFactor;
			car.gameObject.AddComponent<AISpeedLimitsSelector>().skill = map.mapAIData.skill;
		}

		Drivetrain dt = car.GetComponent<Drivetrain>();
		dt.Init();
		dt.LoadParams(carParams.dtParams, car.isPlayer);
		car.GetComponent<Nitro>().LoadParams(nitroParams);
		car.GetComponent<Wheels>().ToggleSkids(true);
		// Controllers stay off here; StartRace turns them all on together.
		dt.ToggleController(false);
		return car;
	}

	public void PreRaceCinematicFinished()
	{
		followCamera.Toggle(true);
		if (map.showTutorial)
		{
			tutorial.SetActive(true);
		}
		else
		{
			StartCountdown();
		}
	}

	public void StartRaceAfterTutorial()
	{
		StartCountdown();
	}

	void StartCountdown()
	{
		raceStartCountdown.Init();
		raceStartCountdown.Play();
		countdown.Init();
		countdown.Play();
		this.Invoke(StartRace, countdownTime);
	}

	void StartRace()
	{
		for (int i = 0; i < cars.Length; i++)
		{
			cars[i].GetComponent<Drivetrain>().ToggleController(true);
		}
		controlButtons.Toggle(true);
		trackController.StartRace();
		// Unity's object test: true only when Start created a checkpoint set.
		if (checkpointSet)
		{
			checkpointSet.StartRace();
		}
		else if (map.raceType == RaceType.Elimination)
		{
			eliminationControl.StartStep();
		}
	}

	/// <summary>
	/// Called by TrackController once the places are in RaceData.current.
	/// </summary>
	public void RaceFinished()
	{
		// Only the player's drivetrain is forced to stop here.
		cars[0].GetComponent<Drivetrain>().forcedStop = true;
		controlButtons.Toggle(false);
		if (RaceFinishedEvent != null)
		{
			RaceFinishedEvent();
		}

		SessionInfo.AddGameCount();
		// Result index 0 means the player came first, which adds to the session balance; any other
		// place removes from it.
		if (RaceData.current.GetPlayerResultIndex() == 0)
		{
			SessionInfo.AddGameBalance();
		}
		else
		{
			SessionInfo.RemoveGameBalance();
		}
		SwrveReporter.ReportRaceEvent("finish");

		finishedOverlay.Show();
		this.Invoke(BackToMenu, resultsDelay);
	}

	void BackToMenu()
	{
		Application.LoadLevelAsync("Menu");
	}

	void OnApplicationFocus(bool focus)
	{
		// Losing focus sets timeScale to 0, which freezes time-scaled movement and timers, and
		// fires the pause event. Regaining focus restores 1 and fires the resume event.
		Time.timeScale = focus ? 1f : 0f;
		Action raceEvent = focus ? RaceResumedEvent : RacePausedEvent;
		if (raceEvent != null)
		{
			raceEvent();
		}
	}
}
