/*
 * Brake touch button that moves a brake sprite to the finger and fades it in while pressed and out
 * when released.
 */
using UnityEngine;

public class BrakeButton : BoolButton {
	
	public SpriteRenderer brakeRenderer;
	private Transform brakeTf;
	
	private Color color;
	
	private float currentAlpha = 0f;
	
	public Camera cam;

	public override void Init() {

		base.Init();
		brakeTf = brakeRenderer.transform;
		// Color is a struct, so this copy lets SetAlpha change only alpha and reuse the other
		// channels.
		color = brakeRenderer.color;
		SetAlpha(0f);
	}
	
	public override void OnTouchDown (Vector2 position) {
		base.OnTouchDown (position);
		// A depth of 2 places the sprite two units in front of cam.
		brakeTf.position = cam.ScreenToWorldPoint(new Vector3(position.x, position.y, 2f));
	}
	
	public override void OnTouchDrag (Vector2 position) {
		base.OnTouchDrag (position);
		brakeTf.position = cam.ScreenToWorldPoint(new Vector3(position.x, position.y, 2f));
	}

	void Update() {
		// At a rate of 2 per second, alpha goes from 0 to 1 in half a second and is clamped to
		// that range.
		currentAlpha += isPressed ? Time.deltaTime * 2 : -Time.deltaTime * 2;
		currentAlpha = Mathf.Clamp01(currentAlpha);
		SetAlpha(currentAlpha);
	}

	void SetAlpha(float alpha) {
		color.a = alpha;
		
		brakeRenderer.color = color;
	}
}
