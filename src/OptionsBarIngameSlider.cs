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
        // Uses the dragging touch's position; only the world x is used.
        Vector3 pos = mainCam.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, 0f));
        control.SliderMoved(pos.x);
    }

    public override void OnTouchUp() {
    }
}
