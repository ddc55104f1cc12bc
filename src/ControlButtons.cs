using UnityEngine;

public class ControlButtons : MonoBehaviour {
	
	public static ControlButtons instance;
	
	public BoolButton throttleButton;
	public BoolButton brakeButton;
	public BoolButton driftButton;
	public BoolButton nitroButton1;
	public BoolButton nitroButton2;
	private bool nitro;
	
	void Awake() {
		instance = this;
	}

	// Use this for initialization
	void Start () {

	}
	
	/// <summary>
	/// Inputs read directly from the button states each query.
	/// </summary>
	public bool Throttle {
		get {
			return throttleButton.isPressed;
		}
	}
	
	public bool Brake {
		get {
			return brakeButton.isPressed;
		}
	}
	
	public bool Drift {
		get {
			return driftButton.isPressed;
		}
	}
	
	public bool Nitro {
		get {
			return nitro;
		}
	}

	/// <summary>
	/// No steering buttons, so these always report false.
	/// </summary>
	public bool Left {
		get {
			return false;
		}
	}

	public bool Right {
		get {
			return false;
		}
	}
	
	public void Reset() {
		nitro = false;
	}

	/// <summary>
	/// Private, so it is reached by name: the HUD's nitro buttons send it when touched.
	/// </summary>
	private void ToggleNitroAction() {
		nitro = !nitro;
	}
	
	public void Toggle(bool enabled) {

		gameObject.SetActive(enabled);
	}
}
