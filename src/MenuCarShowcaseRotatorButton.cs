/*
 * A touch handler that rotates the car showcase while dragging and treats a short, still press as
 * a tap. Each drag step's pixel movement is normalized by screen size and passed to the showcase.
 * A press shorter than half a second that never moved past the deadzone toggles the details pane's
 * showcase mode. Rotation starts on touch down and stops on every release.
 */
using UnityEngine;

public class MenuCarShowcaseRotatorButton : Touchable
{
    private MenuCarShowcase showcase;
    public CarDetailsPane detailsPane;

    private Vector2 lastInput;

    float deadzoneLength = 10f; // in pixels
    private float pressedTime; // in seconds
    private bool hasLeftDeadzone; // starts off false, becomes true once a single drag step moves far enough

    private void Awake()
    {
        showcase = detailsPane.carShowcase;

        // normalizing deadzone size
        deadzoneLength /= Screen.height;
        // The deadzone is stored squared so it can be compared with SqrMagnitude. For example, 10
        // px on a 1000 px tall screen becomes 0.01, then 0.0001.
        deadzoneLength *= deadzoneLength;
    }

    public override void OnTouchDown()
    {
        showcase.StartRotating();
        // set input
        lastInput = Input.mousePosition;
        pressedTime = Time.time;
        hasLeftDeadzone = false;
    }

    public override void OnTouchDrag()
    {
        Vector2 dragAmount = (Vector2)Input.mousePosition - lastInput;
        lastInput = Input.mousePosition;
        // normalize
        Vector2 normalizedDragAmount = new Vector2(dragAmount.x / Screen.width, dragAmount.y / Screen.height);
        showcase.Rotate(normalizedDragAmount);

        // Horizontal movement is divided by screen width, while the deadzone was normalized by
        // screen height, so both axes are measured against a threshold based on screen height.
        if (!hasLeftDeadzone && Vector2.SqrMagnitude(normalizedDragAmount) > deadzoneLength)
        {
            hasLeftDeadzone = true;
        }
    }

    public override void OnTouchUp()
    {
        if (!hasLeftDeadzone && Time.time - pressedTime < 0.5f)
        {
            detailsPane.ToggleShowcaseMode();
        }

        showcase.StopRotating();
    }
}
