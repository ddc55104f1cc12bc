/*
 * Supplies car input on mobile. Steering comes from the gyro through a deadzone and a damping
 * curve, throttle is always full, and brake, drift and nitro come from on-screen buttons read
 * every frame.
 */
using System;
using UnityEngine;

public class MobileCarController : CarController {

    private GyroControl gyro;
    private ControlButtons buttons;
    private float deadzone;
    private Action getSteer;

    private float steeringDampenThreshold;
    private float steeringDampenFactor;

    void Start() {
        gyro = GyroControl.Instance;
        gyro.StartGyro();

        steeringDampenFactor = DataManager.Instance.carDataManager.steeringDampenFactor;
        steeringDampenThreshold = DataManager.Instance.carDataManager.steeringDampenThreshold;

        buttons = ControlButtons.instance;

        // Update calls steering through this delegate, so the steering source can be swapped.
        getSteer = GetSteerFromGyro;
    }

    void GetSteerFromGyro() {
        steer = gyro.currentInput;
        // Rescales input beyond the deadzone; with a deadzone of zero the input passes through
        // unchanged.
        if (Mathf.Abs(steer) < deadzone)
            steer = 0f;
        else
            steer /= 1f - deadzone;
        // If too high, dampen to the threshold
        if (Mathf.Abs(steer) > steeringDampenThreshold) {
            // Above the threshold, only a share of the excess is kept. For example, with a
            // threshold of 0.6, a factor of 0.5 and input 0.8, steer becomes 0.4 + 0.3 = 0.7.
            steer = steer * steeringDampenFactor + Mathf.Sign(steer) * steeringDampenThreshold * (1f - steeringDampenFactor);
        }
    }

    void GetSteerFromButtons() {

    }

    void Update() {
        getSteer();

        throttle = 1f;

        brake = buttons.Brake ? 1f : 0f;

        drift = buttons.Drift;

        nitro = buttons.Nitro;
    }

    /// <summary>
    /// Also resets the buttons, so a held nitro button does not turn nitro straight back on.
    /// </summary>
    public override void ResetNitro() {
        base.ResetNitro();
        buttons.Reset();
    }

    public override string GetDebugString() {
        return gyro.rawX.ToString("f2") + "\n" + gyro.currentInput.ToString("f2");
    }

}
