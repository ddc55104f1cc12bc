/*
 * Sets the attached camera's event mask to zero on Awake, so it sends no mouse events.
 */
using UnityEngine;

public class EventMaskDisabler : MonoBehaviour {
    void Awake() {
        Camera cam = GetComponent<Camera>();
        if (cam != null) {
            cam.eventMask = 0;
        }
    }
}
