using UnityEngine;

public class OptionsBarIngameSlider : MultiTouchable {
    public OptionsBar control;
    public Camera mainCam;


    void Awake() {
        if (!mainCam) {
            mainCam = Camera.main;
        }
    }

    public override void OnTouchDrag(Vector2 touchPos) {
        // Uses the mouse position rather than touchPos; only the world x is used.
        Vector3 pos = mainCam.ScreenToWorldPoint(Input.mousePosition);
        control.SliderMoved(pos.x);
    }

    public override void OnTouchUp() {
    }
}
