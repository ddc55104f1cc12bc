/*
 * Draws an on-screen debug panel for one car at a time. Init takes the car list from
 * GameController. SetFor caches the selected car's drivetrain, nitro, sensors, wheels and
 * controller and points the cameras and HUD at it. OnGUI then shows those values with buttons to
 * repair, refill nitro, toggle drift and wall avoidance, and step between cars. Init must run
 * before SetFor, and SetFor before OnGUI, because OnGUI reads the cached components and arrays.
 */
using UnityEngine;

public class CarDebug : MonoBehaviour {
	Drivetrain dt;
	Nitro nitro;
	Sensors sensors;
	Wheels wheels;

	Car car;
	CarController controller;
	public FollowCamera cam;

	Car[] cars;
	int currentCarIndex;
	/// <summary>
	/// One display string per car for the AfterRestartCheck counter, sized to the car list in Init.
	/// </summary>
	private string[] trigCntCar;

	void Start()
	{

	}

	public void Init()
	{
		cars = GameController.instance.cars;
		trigCntCar = new string[cars.Length];

		for (int i = 0; i < trigCntCar.Length; i++) {
			trigCntCar[i] = "0";		
		}
	}

	public void SetFor(int index)
	{
		// Binds to cars[currentCarIndex], which the arrow buttons update before calling this.
		car = cars[currentCarIndex];
		dt = car.GetComponent<Drivetrain>();
		nitro = car.GetComponent<Nitro>();
		sensors = car.GetComponent<Sensors>();
		wheels = car.GetComponent<Wheels>();
		controller = car.GetComponent<CarController>();
		
		GetComponent<SceneViewCameraFollower>().SetTarget(car.transform);


		// Falls back to the FollowCamera singleton when no camera is assigned in the inspector.
		if(!cam)
			cam = FollowCamera.instance;
		
		cam.SetTarget(car);
		if(MinimapCam.instance)
			MinimapCam.instance.SetTarget(car.transform);
		
		
		PlayerHUD.instance.SetTarget(car);
	}
	
	void OnGUI()
	{
		GUI.Box(new Rect(Screen.width - 100, 150, 100, 50), "HP: " + car.GetDebugString());
		if(GUI.Button(new Rect(Screen.width - 200, 150, 100, 50), "Repair"))
		{
			car.Heal();
		}
		
		GUI.Box(new Rect(Screen.width - 200, 0, 100, 50), controller.GetDebugString());
		
		GUI.Box(new Rect(Screen.width - 100, 100, 100, 50), "NITRO\n" + nitro.GetDebugString() + "\n" + nitro.on.ToYesNoString());
		if(GUI.Button(new Rect(Screen.width - 200, 100, 100, 50), "Refill\nNitro"))
		{
			nitro.Refill();
		}
		
		GUI.Box(new Rect(Screen.width - 200, 50, 100, 50), "Ground:\n" + sensors.isNearGround.ToYesNoString() + "\n" + "Wheels:" + 
		        wheels.AnyOnGround().ToYesNoString());		
		
		GUI.Box(new Rect(Screen.width - 100, 0, 100, 50), dt.GetDebugString());
		if(GUI.Button(new Rect(Screen.width - 100, 50, 100, 50), "DRIFT: " + dt.isDrifting.ToYesNoString()))
		{
			// Flips the forced-drift flag, then passes the current drift state to ToggleDrift.
			dt.forceDrift = !dt.forceDrift;
			dt.ToggleDrift(dt.isDrifting);
		}

		if(GUI.Button(new Rect(Screen.width - 100, 200, 100, 50), "AVOID WALLS:\n" + dt.avoidWalls.ToYesNoString()))
		{
			dt.avoidWalls = !dt.avoidWalls;
		}
		  
		
		if(GUI.Button(new Rect(Screen.width/2 - 100, 0, 50, 50), "<"))
		{
			currentCarIndex--;
			// Wraps around: with 3 cars, "<" at index 0 goes to 2 and ">" at index 2 goes back to
			// 0.
			if(currentCarIndex < 0)
				currentCarIndex = cars.Length - 1;
			SetFor(currentCarIndex);
		}
		GUI.Box(new Rect(Screen.width/2 - 50, 0, 100, 50), cars[currentCarIndex].name);
		if(GUI.Button(new Rect(Screen.width/2 + 50, 0, 50, 50), ">"))
		{
			currentCarIndex++;
			if(currentCarIndex > cars.Length - 1)
				currentCarIndex = 0;
			SetFor(currentCarIndex);
		}
		float startY = 10.0f;

		for (int i = 0; i < cars.Length; i++) {
			
			
			if(cars[i].GetComponent<AfterRestartCheck>() != null)
			{
				// The counter is copied in every GUI pass, so text typed into the field is
				// replaced on the next pass; rows are 20 pixels apart by car index.
				trigCntCar[i] = cars[i].gameObject.GetComponent<AfterRestartCheck>().trigCnt.ToString();
				trigCntCar[i] = GUI.TextField (new Rect (10, startY + 20 * i, 100.0f, 20.0f),trigCntCar [i], 25);
				
			}
		}
	}
}
