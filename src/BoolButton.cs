/*
 * Holds a touch button's pressed state, where keepPressed is the resting state that Init and touch
 * release restore, so true makes the button stay pressed.
 */
using UnityEngine;

public class BoolButton : MultiTouchable {
	
	public bool isPressed;
	public bool keepPressed;
	
	void Awake() {
		Init();
	}

	public virtual void Init() {
		isPressed = keepPressed;
	}
	
	public override void OnTouchUp() {
		isPressed = keepPressed;
	}
	
	public override void OnTouchDown(Vector2 touchPosition) {
		isPressed = true;
	}
	
	/// <summary>
	/// A held button is released before hiding so that isPressed does not stay true.
	/// </summary>
	public void Toggle(bool enable) {
		gameObject.SetActive(enable);
		if(!enable && isPressed) {
			OnTouchUp();
		}
	}
}
