/*
 * While dragged, passes the mouse's world x to the linked OptionsBar, using the main camera if
 * mainCam is unset.
 */
using UnityEngine;

public class OptionsBarSlider : Touchable {
    public OptionsBar control;
    public Camera mainCam;

    void Awake() {
        if (!mainCam) {
            mainCam = Camera.main;
        }
    }

    public override void OnTouchDrag() {
        Vector3 pos = mainCam.ScreenToWorldPoint(Input.mousePosition);
        control.SliderMoved(pos.x);
    }

    public override void OnTouchUp() {
    }
}
