/*
 * Touch button that raises its material's _ColorAmp to 1.3 while pressed and sets it back to 1 on
 * release.
 */
using UnityEngine;

public class NitroButton : MultiTouchButton {
	
	public Material mat;
	
	void Awake() {
		mat.SetFloat("_ColorAmp", 1f);
	}

	public override void OnTouchDown(Vector2 position) {
		base.OnTouchDown(position);
		mat.SetFloat("_ColorAmp", 1.3f);
	}
	
	public override void OnTouchUp() {
		base.OnTouchUp();
		mat.SetFloat("_ColorAmp", 1f);
	}
}
