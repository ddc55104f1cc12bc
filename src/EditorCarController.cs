/*
 * Drives the car from the keyboard: the horizontal axis steers, and the vertical axis is split
 * into throttle for positive values and brake for negative ones. Space held means drift.
 */
using UnityEngine;

public class EditorCarController : CarController
{

    private bool nitroStopped = false;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {
        steer = Input.GetAxis("Horizontal");
        float vert = Input.GetAxis("Vertical");

        if (vert >= 0)
            throttle = vert;
        else
            throttle = 0;

        if (vert < 0)
            brake = Mathf.Abs(vert);
        else
            brake = 0;

        drift = Input.GetKey(KeyCode.Space);

        // Toggles on the press frame only, so each press of left shift flips nitro once.
        if (Input.GetKeyDown(KeyCode.LeftShift))
            nitro = !nitro;
    }
}
