/*
 * Builds the race scene in code and registers factories for the prefabs it spawns, all laid out on
 * one route circle. Build first registers the car, checkpoint and moving-object prefabs that the
 * content and the chosen map name. It then assembles track, route, grid, cameras, HUD and
 * controllers under an inactive root and wires them into GameController before activating it.
 * RoutePoint places every route point, checkpoint gate and moving block, so they all share the
 * circle's geometry. PreRaceClip plays the pre-race clip by counting time and messaging its own
 * object when the clip would end.
 */
using System;
using UnityEngine;

/// <summary>
/// Builds in code the race scene ("Race") and the prefabs it spawns, the way the scene and prefab
/// assets hold them: a flat track (ground on layer Track, a wall on TrackWalls) with a circular
/// route of 12 points in two parts, the starting grid before point 0, cameras, HUD and the race
/// controllers.
/// </summary>
public static class RaceScene
{
	public const string SceneName = "Race";
	/// <summary>
	/// The layer BuildCar puts every car body on.
	/// </summary>
	public const int CarLayer = 30;

	/// <summary>
	/// Route: a circle of this radius around (-Radius, 0, 0), driven from (0, 0, 0) towards +z.
	/// </summary>
	public const float Radius = 30f;
	/// <summary>
	/// Points are 360 / 12 = 30 degrees apart. Build splits them six per path, and BuildCheckpoints
	/// takes every third.
	/// </summary>
	public const int PointCount = 12;

	/// <summary>
	/// Seconds the pre-race camera clip runs.
	/// </summary>
	public const float CinematicTime = 3f;

	/// <summary>
	/// The wall beside the grid, for tests that deliver a wall hit.
	/// </summary>
	public static Collider wall;

	public static void Register()
	{
		EngineHost.RegisterScene(SceneName, Build);
		// The minimap camera prefab is one parentless object carrying a Camera and a MinimapCam.
		EngineHost.RegisterPrefab("Prefabs/MinimapCam", () => Child("MinimapCam", null, Vector3.zero).AddComponent<Camera>().gameObject.AddComponent<MinimapCam>().gameObject);
	}

	static void Build()
	{
		// Prefabs named by the content: every car, and the picked map's checkpoint and moving-object sets.
		foreach (CarData car in DataManager.Instance.carDataManager.datas)
		{
			// Every car's prefab path maps to the same BuildCar, so all cars spawn with one body
			// layout.
			EngineHost.RegisterPrefab(car.prefabPath, BuildCar);
		}
		// The chosen map decides which optional prefabs are registered; an empty checkpoint name
		// registers none.
		MapData map = MenuControl.chosenMap;
		if (!string.IsNullOrEmpty(map.checkpointsPrefabName))
		{
			EngineHost.RegisterPrefab("TrackLayouts/Checkpoints/" + map.checkpointsPrefabName, BuildCheckpoints);
		}
		if (map.HasMovingObjects())
		{
			EngineHost.RegisterPrefab("TrackLayouts/MovingObjects/" + map.movingObjectSetPrefabName, BuildMovingObjects);
		}

		GameObject root = new GameObject("RaceScene");
		// Kept inactive until the end, so components see their references only after everything
		// below is wired.
		root.SetActive(false);

		// Centred at y -0.5 with height 1, so the ground's top is at y 0, the route's height; the
		// 1000 by 1000 size covers the route and the grid.
		GameObject ground = Child("Ground", root, new Vector3(0f, -0.5f, 0f));
		ground.layer = LayerMask.NameToLayer("Track");
		ground.AddComponent<BoxCollider>().size = new Vector3(1000f, 1f, 1000f);

		// Size 1 by 2 by 30 centred at x 6, z -5, so the wall runs from z -20 to 10 at x 5.5 to
		// 6.5, to the right of the grid and the route start.
		GameObject wallObject = Child("Wall", root, new Vector3(6f, 1f, -5f));
		wallObject.layer = LayerMask.NameToLayer("TrackWalls");
		wallObject.tag = "Walls";
		BoxCollider wallCollider = wallObject.AddComponent<BoxCollider>();
		wallCollider.size = new Vector3(1f, 2f, 30f);
		wallCollider.sharedMaterial = ProjectMaterials.physicWalls;
		// Static and overwritten by every Build, so it refers to the latest scene's wall.
		wall = wallCollider;

		// The route in two parts, half the circle each, joined by the variant.
		TrackPaths paths = Child("TrackPaths", root, Vector3.zero).AddComponent<TrackPaths>();
		paths.paths = new TrackPath[2];
		TrackPaths.TrackPathVariant variant = new TrackPaths.TrackPathVariant();
		variant.pathParts = new TrackPaths.TrackPathVariantPart[2];
		for (int p = 0; p < 2; p++)
		{
			paths.paths[p] = Child("Path" + (p + 1), paths.gameObject, Vector3.zero).AddComponent<TrackPath>();
			// p = 0 makes Point0 to Point5 at 0 to 150 degrees, and p = 1 makes Point6 to Point11
			// at 180 to 330. The integer bounds split evenly because PointCount is even.
			for (int i = p * PointCount / 2; i < (p + 1) * PointCount / 2; i++)
			{
				RoutePoint("Point" + i, paths.paths[p].gameObject, i * 360f / PointCount);
			}
			variant.pathParts[p] = new TrackPaths.TrackPathVariantPart();
			variant.pathParts[p].index = p + 1;
		}
		variant.collidersIndices = new int[0];
		variant.reverseArrowIndices = new int[0];
		paths.pathVariants = new TrackPaths.TrackPathVariant[] { variant };
		paths.extraColliders = new GameObject[0];

		TrackStartingLocations start = Child("StartingLocations", root, Vector3.zero).AddComponent<TrackStartingLocations>();
		start.points = new Transform[6];
		for (int i = 0; i < start.points.Length; i++)
		{
			// Two columns at x -2.5 and 2.5, stepping back 4 each time: Grid0 at z -4, Grid1 at z
			// -8, up to Grid5 at z -24. All six lie behind Point0 at the origin.
			start.points[i] = Child("Grid" + i, start.gameObject, new Vector3(i % 2 == 0 ? -2.5f : 2.5f, 0f, -4f - 4f * i)).transform;
		}
		GameObject cinematic = Child("CinematicCamera", start.gameObject, new Vector3(10f, 5f, -10f));
		start.cinematicCamera = cinematic.AddComponent<Camera>();
		// PreRaceClip reads the Animator on this same object every frame, so the Animator must be
		// on it. Its message reaches CinematicCamera here too.
		cinematic.AddComponent<Animator>();
		cinematic.AddComponent<CinematicCamera>().startLocs = start;
		cinematic.AddComponent<PreRaceClip>();

		// The main camera sits two levels down, under the rig and then the inner anchor, and
		// FollowCamera holds both the anchor and the camera transform.
		FollowCamera followCamera = Child("CameraRig", root, Vector3.zero).AddComponent<FollowCamera>();
		followCamera.innerAnchor = Child("Inner", followCamera.gameObject, Vector3.zero).transform;
		GameObject mainCamera = Child("MainCamera", followCamera.innerAnchor.gameObject, Vector3.zero);
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		followCamera.camTransform = mainCamera.transform;

		// Before the HUD, so the race is set up before the HUD widgets start (the script order).
		GameController game = Child("GameController", root, Vector3.zero).AddComponent<GameController>();
		GameObject hud = Child("HUD", root, Vector3.zero);
		hud.AddComponent<GyroControl>();
		PlayerHUD playerHUD = hud.AddComponent<PlayerHUD>();
		playerHUD.speedDisplay = Text("Speed", hud);
		playerHUD.nitroBar = Child("NitroBar", hud, Vector3.zero).transform;
		playerHUD.hitpointDisplay = Child("Hitpoints", hud, Vector3.zero).AddComponent<HitpointDisplay>();
		// Each HUD widget shows its text through its own child TextMesh named Text.
		playerHUD.hitpointDisplay.display = Text("Text", playerHUD.hitpointDisplay.gameObject);

		ControlButtons buttons = Child("ControlButtons", hud, Vector3.zero).AddComponent<ControlButtons>();
		buttons.throttleButton = Child("Throttle", buttons.gameObject, Vector3.zero).AddComponent<BoolButton>();
		GameObject brake = Child("Brake", buttons.gameObject, Vector3.zero);
		buttons.brakeButton = brake.AddComponent<BrakeButton>();
		((BrakeButton)buttons.brakeButton).brakeRenderer = Child("BrakeSprite", brake, Vector3.zero).AddComponent<SpriteRenderer>();
		((BrakeButton)buttons.brakeButton).cam = mainCamera.camera;
		buttons.driftButton = Child("Drift", buttons.gameObject, Vector3.zero).AddComponent<BoolButton>();
		// Two nitro buttons, each loading the material of its own name and calling
		// ToggleNitroAction on ControlButtons.
		foreach (string name in new[] { "Nitro1", "Nitro2" })
		{
			NitroButton nitro = Child(name, buttons.gameObject, Vector3.zero).AddComponent<NitroButton>();
			nitro.mat = Resources.Load<Material>(name);
			nitro.control = buttons;
			nitro.methodToCall = "ToggleNitroAction";
		}

		TrackController track = Child("TrackController", root, Vector3.zero).AddComponent<TrackController>();
		track.lapDisplay = Child("Laps", hud, Vector3.zero).AddComponent<LapDisplay>();
		track.lapDisplay.display = Text("Text", track.lapDisplay.gameObject);
		track.bestLapTimeDisplay = Child("BestLap", hud, Vector3.zero).AddComponent<BestLapTimeDisplay>();
		track.bestLapTimeDisplay.display = Text("Text", track.bestLapTimeDisplay.gameObject);
		track.positionDisplay = Text("Position", hud);

		RaceProgressBar progressBar = Child("ProgressBar", hud, Vector3.zero).AddComponent<RaceProgressBar>();
		// The bar spans x from -1 to 1 and has six racer markers, one per grid slot.
		progressBar.xMin = -1f;
		progressBar.xMax = 1f;
		progressBar.racerIndicators = new Transform[6];
		for (int i = 0; i < progressBar.racerIndicators.Length; i++)
		{
			progressBar.racerIndicators[i] = Child("Racer" + i, progressBar.gameObject, Vector3.zero).transform;
		}
		// EliminationControl sits on the TrackController object and shares the progress bar.
		EliminationControl elimination = track.gameObject.AddComponent<EliminationControl>();
		elimination.progressBar = progressBar;

		game.trackPaths = paths;
		game.startingLocations = start;
		game.trackController = track;
		game.eliminationControl = elimination;
		game.followCamera = followCamera;
		game.carShadow = Child("CarShadow", root, Vector3.zero).AddComponent<CarShadow>();
		game.controlButtons = buttons;

		game.checkpointDisplay = Child("Checkpoints", hud, Vector3.zero).AddComponent<CheckpointDisplay>();
		game.checkpointDisplay.display = Text("Text", game.checkpointDisplay.gameObject);
		game.checkpointDisplay.gameObject.SetActive(false);
		CheckpointNotification notification = Child("CheckpointNotification", hud, Vector3.zero).AddComponent<CheckpointNotification>();
		notification.display = Text("Text", notification.gameObject);
		game.checkpointCountdownDisplay = Child("CheckpointCountdown", hud, Vector3.zero).AddComponent<CheckpointCountdownDisplay>();
		game.checkpointCountdownDisplay.display = Text("Text", game.checkpointCountdownDisplay.gameObject);
		game.eliminationCountdownDisplay = Child("EliminationCountdown", hud, Vector3.zero).AddComponent<EliminationCountdownDisplay>();
		game.eliminationCountdownDisplay.display = Text("Text", game.eliminationCountdownDisplay.gameObject);

		// Page1 leads to Page2, which ends the tutorial through the GameController. Page2 and the
		// whole tutorial start inactive.
		game.tutorial = Child("Tutorial", hud, Vector3.zero);
		GameObject page2 = Child("Page2", game.tutorial, Vector3.zero);
		page2.SetActive(false);
		page2.AddComponent<EndTutorial>().gameController = game;
		Child("Page1", game.tutorial, Vector3.zero).AddComponent<NextTutorialPage>().NextPage = page2;
		game.tutorial.SetActive(false);

		GameObject lights = Child("RaceStartCountdown", hud, Vector3.zero);
		// The MeshRenderer and AudioSource go on before RaceStartCountdown; both countdown objects
		// start inactive.
		lights.AddComponent<MeshRenderer>();
		lights.AddComponent<AudioSource>();
		game.raceStartCountdown = lights.AddComponent<RaceStartCountdown>();
		lights.SetActive(false);
		GameObject countdown = Child("Countdown", hud, Vector3.zero);
		countdown.AddComponent<TextMesh>();
		game.countdown = countdown.AddComponent<Countdown>();
		countdown.SetActive(false);

		RaceFinishedOverlay overlay = Child("FinishedOverlay", hud, Vector3.zero).AddComponent<RaceFinishedOverlay>();
		// The overlay points at its own object, and the loading circle and completed picture start
		// hidden beneath it.
		overlay.overlay = overlay.gameObject;
		overlay.endTextDisplay = Text("Text", overlay.gameObject);
		overlay.loading = Child("Loading", overlay.gameObject, Vector3.zero).AddComponent<RaceFinishedLoading>();
		overlay.loading.circle = Child("Circle", overlay.loading.gameObject, Vector3.zero).transform;
		overlay.loading.gameObject.SetActive(false);
		overlay.raceCompletedPic = Child("RaceCompleted", overlay.gameObject, Vector3.zero);
		overlay.raceCompletedPic.SetActive(false);
		game.finishedOverlay = overlay;

		root.SetActive(true);
	}

	/// <summary>
	/// The car prefab: body collider on layer 30 tagged Cars, four wheels, sensors, nitro, sounds
	/// and sparks.
	/// </summary>
	static GameObject BuildCar()
	{
		GameObject go = new GameObject("Car");
		Rigidbody rb = go.AddComponent<Rigidbody>();
		rb.mass = 1000f;

		// Body centred at y 0.6 on CarLayer, tagged Cars, with the car physics material on its
		// mesh collider, which Drivetrain also receives.
		GameObject body = Child("Body", go, new Vector3(0f, 0.6f, 0f));
		body.layer = CarLayer;
		body.tag = "Cars";
		MeshCollider bodyCollider = body.AddComponent<MeshCollider>();
		bodyCollider.sharedMaterial = ProjectMaterials.physicCar;
		body.AddComponent<MeshRenderer>();

		Car car = go.AddComponent<Car>();
		car.cameraLookPoint = Child("LookPoint", go, new Vector3(0f, 1f, 2f)).transform;

		Drivetrain dt = go.AddComponent<Drivetrain>();
		dt.accelTime = 2f;
		dt.rotateAroundPoint = Child("RotatePoint", go, new Vector3(0f, 0f, -1f)).transform;
		dt.cog = Child("COG", go, Vector3.zero).transform;
		dt.myCollider = bodyCollider;

		Wheels wheels = go.AddComponent<Wheels>();
		// Wheels sit at x ±0.8, z ±1.2 and height 0.35, equal to their collider radius. Only the
		// front pair can steer.
		wheels.wheelFL = Wheel("WheelFL", go, new Vector3(-0.8f, 0.35f, 1.2f), true);
		wheels.wheelFR = Wheel("WheelFR", go, new Vector3(0.8f, 0.35f, 1.2f), true);
		wheels.wheelRL = Wheel("WheelRL", go, new Vector3(-0.8f, 0.35f, -1.2f), false);
		wheels.wheelRR = Wheel("WheelRR", go, new Vector3(0.8f, 0.35f, -1.2f), false);

		Sensors sensors = go.AddComponent<Sensors>();
		sensors.carAxis = Child("Axis", go, new Vector3(0f, 0.5f, 0f)).transform;
		sensors.carBottomPoint = Child("Bottom", go, new Vector3(0f, -0.5f, 0f)).transform;
		sensors.carForwardBottomPoint = Child("ForwardBottom", go, new Vector3(0f, -0.5f, 2f)).transform;
		sensors.proxSensorFront = Child("SensorFront", go, new Vector3(0f, 0.5f, 1.5f)).transform;
		// The front sensor tips 45 degrees about x; the side sensors turn -90 and 90 degrees about
		// y to face left and right.
		sensors.proxSensorFront.localEulerAngles = new Vector3(45f, 0f, 0f);
		sensors.proxSensorLeft = Child("SensorLeft", go, new Vector3(-1f, 0.5f, 0f)).transform;
		sensors.proxSensorLeft.localEulerAngles = new Vector3(0f, -90f, 0f);
		sensors.proxSensorRight = Child("SensorRight", go, new Vector3(1f, 0.5f, 0f)).transform;
		sensors.proxSensorRight.localEulerAngles = new Vector3(0f, 90f, 0f);

		Nitro nitro = go.AddComponent<Nitro>();
		nitro.fires = new GameObject[] { Child("Fire", go, new Vector3(0f, 0.5f, -2f)) };
		nitro.particles = new ParticleSystem[] { Child("NitroParticles", go, new Vector3(0f, 0.5f, -2f)).AddComponent<ParticleSystem>() };
		// The nitro fire starts inactive.
		nitro.fires[0].SetActive(false);

		CarMaterials materials = go.AddComponent<CarMaterials>();
		materials.brakeLights = new GameObject[] { Child("BrakeLights", go, new Vector3(0f, 0.7f, -2f)) };

		SparkController sparks = go.AddComponent<SparkController>();
		// Spark emitters sit at x ±1, height 0.3, one on each side.
		sparks.leftSparkles = Child("SparksLeft", go, new Vector3(-1f, 0.3f, 0f)).AddComponent<ParticleSystem>();
		sparks.rightSparkles = Child("SparksRight", go, new Vector3(1f, 0.3f, 0f)).AddComponent<ParticleSystem>();

		GameObject soundsGo = Child("Sounds", go, Vector3.zero);
		CarSounds sounds = soundsGo.AddComponent<CarSounds>();
		sounds.engineSource = Sound<CarSoundSource>("Engine", soundsGo);
		sounds.engineIdleSource = Sound<CarSoundSource>("EngineIdle", soundsGo);
		sounds.brakeSource = Sound<CarSoundSource>("Brake", soundsGo);
		sounds.skidSource = Sound<CarSoundSource>("Skid", soundsGo);
		sounds.crashHighSource = Sound<CarSoundSource>("CrashHigh", soundsGo);
		sounds.crashLowSource = Sound<CarSoundSource>("CrashLow", soundsGo);
		GameObject nitroSounds = Child("NitroSounds", soundsGo, Vector3.zero);
		sounds.nitroSource = nitroSounds.AddComponent<CarNitroSoundSource>();
		// The nitro sound has three fading sources, start, idle and end, under their own
		// NitroSounds object.
		sounds.nitroSource.start = Sound<CarSoundFadingSource>("Start", nitroSounds);
		sounds.nitroSource.idle = Sound<CarSoundFadingSource>("Idle", nitroSounds);
		sounds.nitroSource.end = Sound<CarSoundFadingSource>("End", nitroSounds);
		return go;
	}

	/// <summary>
	/// A checkpoint set prefab: a gate at every third route point.
	/// </summary>
	static GameObject BuildCheckpoints()
	{
		GameObject go = new GameObject("Checkpoints");
		CheckpointSet set = go.AddComponent<CheckpointSet>();
		// PointCount / 3 = 4 gates at 0, 90, 180 and 270 degrees, the positions of Point0, Point3,
		// Point6 and Point9.
		set.checkpoints = new Checkpoint[PointCount / 3];
		for (int i = 0; i < set.checkpoints.Length; i++)
		{
			set.checkpoints[i] = RoutePoint("Checkpoint" + i, go, i * 3 * 360f / PointCount).AddComponent<Checkpoint>();
		}
		return go;
	}

	/// <summary>
	/// A moving-object set prefab: a block on the route that slides back and forth across it.
	/// </summary>
	static GameObject BuildMovingObjects()
	{
		GameObject go = new GameObject("MovingObjects");
		MovingObjects set = go.AddComponent<MovingObjects>();
		// The block stands at 90 degrees, the point (-30, 0, 30), and carries a 2-unit box
		// collider.
		set.objects = RoutePoint("Block", go, 90f);
		set.objects.tag = "MovingObjects";
		set.objects.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
		// The crash sound is an AudioSource on the block itself.
		set.objects.AddComponent<TrackMovingObjectCollider>().crashSound = set.objects.AddComponent<AudioSource>();
		set.offset = new Vector3(0f, 0f, 8f);
		return go;
	}

	/// <summary>
	/// A point on the route circle at this angle, facing along the route.
	/// </summary>
	public static GameObject RoutePoint(string name, GameObject parent, float angle)
	{
		// Worked: angle 0 gives (0, 0, 0) facing +z; angle 90 gives (-30, 0, 30); angle 180 gives
		// (-60, 0, 0).
		float rad = angle * Mathf.PI / 180f;
		GameObject point = Child(name, parent, new Vector3(-Radius + Radius * (float)Math.Cos(rad), 0f, Radius * (float)Math.Sin(rad)));
		// A y rotation of -angle turns forward from +z to the circle's tangent, e.g. at 90 degrees
		// it faces -x.
		point.transform.rotation = Quaternion.Euler(0f, -angle, 0f);
		return point;
	}

	static Wheel Wheel(string name, GameObject car, Vector3 position, bool canSteer)
	{
		GameObject go = Child(name, car, position);
		WheelCollider col = go.AddComponent<WheelCollider>();
		col.radius = 0.35f;
		col.suspensionDistance = 0.1f;
		Wheel wheel = go.AddComponent<Wheel>();
		wheel.col = col;
		wheel.canSteer = canSteer;
		wheel.model = Child("Model", go, Vector3.zero).transform;
		return wheel;
	}

	static T Sound<T>(string name, GameObject parent) where T : CarSoundSource
	{
		GameObject go = Child(name, parent, Vector3.zero);
		// The AudioSource with a blank clip goes on first, so it already exists when T is added.
		go.AddComponent<AudioSource>().clip = new AudioClip();
		return go.AddComponent<T>();
	}

	static TextMesh Text(string name, GameObject parent)
	{
		return Child(name, parent, Vector3.zero).AddComponent<TextMesh>();
	}

	static GameObject Child(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		// A null parent leaves the object at the root, where the local position is also its world
		// position.
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		// Set after parenting, so the position is relative to the parent.
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>
	/// The pre-race camera clip: it runs while the Animator's speed is above 0 and, at its end,
	/// sends its animation event.
	/// </summary>
	class PreRaceClip : MonoBehaviour
	{
		/// <summary>
		/// Clip seconds run so far, scaled by the Animator's speed.
		/// </summary>
		float time;

		void Update()
		{
			// At speed 1 the clip ends after 3 seconds and at speed 2 after 1.5; at speed 0 time
			// stops and the message never comes.
			time += Time.deltaTime * GetComponent<Animator>().speed;
			if (time >= CinematicTime)
			{
				// Disabling first makes the message fire only once. SendMessage reaches every
				// component on this object that has the method, and its default options require at
				// least one receiver.
				enabled = false;
				SendMessage("PreRaceCinematicFinished");
			}
		}
	}
}
