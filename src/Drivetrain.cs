/*
 * Simulates an arcade car on a Rigidbody by changing velocity and rotation directly instead of
 * using wheel physics. Each FixedUpdate reads the CarController added in Init, turns the velocity
 * toward the car's heading, and computes a steering angle. On the ground it then applies down
 * force, motor or brake, and nitro; in the air it applies gravity. It finishes by rotating the car
 * and limiting speed. Collision callbacks record wall contact, which later steps read, and report
 * damage to Car. Nitro calls NitroStarted and NitroStopped so the speed limits follow the nitro
 * state, and Update and LateUpdate drive skid and wheel visuals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Drivetrain : MonoBehaviour {

    // Components & properties
    private Rigidbody rb;
    private Transform tf;
    private Wheels wheels;
    private Sensors sensors;
    private Nitro nitro;
    private CarController input;
    private Car car;
    private CarSounds sounds;
    private CarMaterials materials;

    /// <summary>
    /// Init turns this into maxAccelPower as 20 / accelTime, so an accelTime of 4 gives 5 units of
    /// velocity change per second at full throttle.
    /// </summary>
    public float accelTime;
    public float maxAccelPower; // applied forward acceleration
    public float maxBrakeStrength; // how strong of a momentum killer the brakes are
    public float maxReversePower; // applied reverse acceleration
    public float maxSteeringAngle; // how steep the wheels can be

    private bool isTurning;
    private float currentSteerAngle;

    // Helper cache
    private float accelPower;
    private float reversePower;
    private float brakeStrength;

    /// <summary>
    /// Signed speed: the full speed, with the sign of the local forward component, so it is
    /// negative while moving backwards.
    /// </summary>
    public float velo;
    private float veloAbs;
    public Vector3 velocity;

    /// <summary>
    /// Multiplies the velocity once per physics step while coasting forward without throttle or
    /// brake.
    /// </summary>
    private float veloDragFactor = 0.995f;
    
    public float speedLimit = 300f;
    /// <summary>
    /// Works out as the lower of speedLimit and forcedSpeedLimit, plus the nitro bonus while nitro
    /// is on.
    /// </summary>
    private float currentSpeedLimit;
    private float forcedSpeedLimit;

    //reverse
    private float reverseSpeedLimit;
    
    // Falling
    private float fallFactor;

    // Wall collision
    private bool isCollidingWithWall;
    private Vector3 hitWallNormal;
    private Vector3 localHitWallNormal;

    // Drift
    public bool isDrifting;
    public bool forceDrift;
    public bool canDrift = true;

    // Modifiable prop, depending on speed
    private float maxVeloDeltaAngle = 5f;
    private float targetMaxVeloDeltaAngle = 5f;
    public float downForceStrength = 3f;

    // Damage
    private bool canHitCar = true;

    private float carHitCooldown = 1f;

    private bool canHitMovingObject = true;
    private float movingObjectHitCooldown = 1f;

    // Wall avoid
    public bool avoidWalls;

    // Wheel looks
    private float driftFactor;
    private float steeringAngleToApply;
    private Vector3 lastPos;

    // Debug
    public bool showDebug;

    // Hittests
    private int wallHitMask;

    // DT type / Rotate pivot position 
    public Transform rotateAroundPoint;

    //For race result screeen
    public bool forcedStop;

    public bool drawDebugLines;

    public Transform cog;

    private float lastRotationAngle;

    /// <summary>
    /// Filled two at a time by OnCollisionEnter, so an even index and the next odd index form one
    /// pair with collisions switched off.
    /// </summary>
    private List<Collider> ignoredColliders = new List<Collider>(10);

    //From Game Settings
    private float driftThreshold = 0.5f; //limit when we start drifting
    private float driftMaxSteerFactor = 1.5f; //steer factor while drifting, multiplied by current steerFactor (max 90deg) 
    private float driftSpeedReductionFactor = 0.2f; //reduces speed limit by this factor (0.8f = 80% of speed limit)

    private bool usingMassHack;

    public Collider myCollider;
    private bool ignoringColliders;

    /// <summary>
    /// Needs Init to have run first, because RecalcSpeedLimits reads nitro and CalcFallFactor reads
    /// rb. Loading also lifts any forced speed limit back to the new top speed.
    /// </summary>
    public void LoadParams(DrivetrainParams dtParams, bool isPlayer = true) {
        maxAccelPower = dtParams.accelPower;
        maxBrakeStrength = dtParams.brakePower;
        maxReversePower = dtParams.revPower;
        maxSteeringAngle = dtParams.steeringAngle;
        speedLimit = dtParams.maxSpeed;

        driftThreshold = isPlayer ? dtParams.driftThreshold : dtParams.driftThesholdAI;
        driftMaxSteerFactor = isPlayer ? dtParams.driftMaxSteerFactor : dtParams.driftMaxSteerFactorAI;
        driftSpeedReductionFactor = isPlayer ? dtParams.driftSpeedReductionFactor : dtParams.driftSpeedReductionFactorAI;

        forcedSpeedLimit = speedLimit;
        RecalcSpeedLimits();
        CalcFallFactor();
    }

    /// <summary>
    /// The order matters: the components must be found before RecalcSpeedLimits reads nitro, and
    /// the controller is added last so the first FixedUpdate has input. This overwrites
    /// maxAccelPower, so calling LoadParams afterwards replaces it again.
    /// </summary>
    public void Init() {
        rb = rigidbody;
        tf = transform;

        wheels = GetComponent<Wheels>();
        wheels.Init();
        sensors = GetComponent<Sensors>();
        sensors.Init();
        nitro = GetComponent<Nitro>();
        car = GetComponent<Car>();
        sounds = GetComponentInChildren<CarSounds>();
        materials = GetComponent<CarMaterials>();

        // Turns the layer index into a single-bit mask, so the wall raycasts hit only that layer.
        wallHitMask = 1 << LayerMask.NameToLayer("TrackWalls");

        forcedSpeedLimit = speedLimit;
        RecalcSpeedLimits();
        CalcFallFactor();

        lastPos = tf.position;

        cog.localPosition = rb.centerOfMass;

        maxAccelPower = 20f / accelTime;

        InitController();
    }

    void InitController() {
        if (!car.isPlayer) {
            AddAIController();
        } else {
            AddPlayerController();
        }
    }

    void AddAIController() {
        input = gameObject.AddComponent<AICarController>();
    }

    void AddPlayerController() {
        input = gameObject.AddComponent<MobileCarController>();
    }

    /// <summary>
    /// Going to the player controller clears any forced speed limit; going to AI keeps it.
    /// </summary>
    public void TogglePlayer(bool shouldBePlayer) {
        if (shouldBePlayer) {
            input.Remove();
            AddPlayerController();
            forcedSpeedLimit = speedLimit;
            RecalcSpeedLimits();
        } else if(!shouldBePlayer) {
            input.Remove();
            AddAIController();
        }
    }

    public void ToggleController(bool enable) {
        input.Toggle(enable);
    }

    /// <summary>
    /// Places the pivot one unit behind the car, at its centre, or one unit in front. ApplySteering
    /// rotates around this pivot while the car is not touching a wall.
    /// </summary>
    void SetDrivetrainType(DrivetrainType type) {
        switch (type) {
            case DrivetrainType.RWD:
                rotateAroundPoint.localPosition = -Vector3.forward;
                break;
            case DrivetrainType.AWD:
                rotateAroundPoint.localPosition = Vector3.zero;
                break;
            case DrivetrainType.FWD:
                rotateAroundPoint.localPosition = Vector3.forward;
                break;
        }
    }

    /// <summary>
    /// For example, with speedLimit 300 and a forced limit of 200, the limit is 200 and the reverse
    /// limit is 80. With nitro on, the limit becomes 250, while the reverse limit stays 80 because
    /// it is taken first.
    /// </summary>
    private void RecalcSpeedLimits() {
        currentSpeedLimit = Mathf.Min(speedLimit, forcedSpeedLimit);
        reverseSpeedLimit = 0.4f * currentSpeedLimit;
        if (nitro.on)
            AddNitroToSpeedLimits();
    }

    /// <summary>
    /// For example, a mass of 1500 gives 0.525. After ApplyPlayerMassHack the value is left at
    /// 0.35.
    /// </summary>
    private void CalcFallFactor() {
        if (!usingMassHack)
            fallFactor = rb.mass / 1000f * 0.35f;
    }

    /// <summary>
    /// Pins the mass and fall factor, so later CalcFallFactor calls, for example from LoadParams,
    /// no longer change the fall rate.
    /// </summary>
    public void ApplyPlayerMassHack() {
        rb.mass = 7500;
        fallFactor = 0.35f;
        usingMassHack = true;
    }

    public void SetForcedSpeedLimit(float forcedSpeedLimit) {
        this.forcedSpeedLimit = forcedSpeedLimit;
        RecalcSpeedLimits();
    }

    private void AddNitroToSpeedLimits() {
        currentSpeedLimit += nitro.maxSpeedIncrease;
    }

    /// <summary>
    /// Runs in a fixed order: inputs, velocity turned toward the heading, steering angle, ground or
    /// air forces, rotation, then the speed limit. The speed limit must come after the forces and
    /// rotation that change velocity.
    /// </summary>
    void FixedUpdate() {
        RefreshLocalVelocity();

        ProcessInputs();

        var angleToMyForward = Vector3.Angle(rb.velocity, tf.forward);
        // Skips the correction when velocity is within 1 degree of the heading.
        if (angleToMyForward > 1f) {
            CorrectVelocityDirection();
        }
        CalcSteering();

        if (sensors.FindGround()) {
            // On the ground
            ApplyDownForce(downForceStrength);

            if (wheels.AnyPowerWheelOnGround()) {
                ApplyMotorForces();

                // Apply only if wheels are powered and on ground
                if (nitro.on)
                    ApplyNitro();
            }
            if (avoidWalls) {
                sensors.SweepSidesForWalls();
            }

            // Getting more and more angular velocity when hitting corners, so let's dump it
            rb.angularVelocity = Vector3.Lerp(rb.angularVelocity, Vector3.zero, Time.deltaTime * 3f);
        } else {
            // Falling
            ApplyGravityForce();
        }

        // Applies the angle from CalcSteering, together with anything WillHitWall added to it
        // after CalcSteering ran.
        ApplySteering();

        // Refresh again,
        // because modified by forward forces, steering etc
        RefreshLocalVelocity();
        
        // Also refreshes the local velocity, so later reads in this step see the limited speed.
        LimitVelocity();

        if (nitro.on) {
            nitro.Tick();
        }

        // Cancels horizontal world velocity after every other force, so the car stops in place but
        // still falls.
        if (forcedStop) {
            var velo = rb.velocity;
            velo.x = 0f;
            velo.z = 0f;
            rb.velocity = velo;
            ApplyGravityForce();
        }
    }

    /// <summary>
    /// Keeps velocity, veloAbs and velo consistent; several steps change rb.velocity, so it is
    /// called again after them.
    /// </summary>
    void RefreshLocalVelocity() {
        velocity = tf.InverseTransformDirection(rb.velocity);
        veloAbs = velocity.magnitude;
        velo = veloAbs * Mathf.Sign(velocity.z);
    }

    /// <summary>
    /// The limit shrinks with steering and grows by a tenth of the base limit with nitro. For
    /// example, a limit of 200, steer 0.5, not drifting and no nitro gives 200 × 0.9 = 180. Going
    /// over the limit is eased back: at velo 200 with a step of 0.02 the velocity is scaled by
    /// 0.998. Going past the reverse limit is clamped at once, for example velo -100 with a limit
    /// of 80 is scaled by 0.8.
    /// </summary>
    void LimitVelocity() {
        var limit = currentSpeedLimit;
        if (isDrifting) {
            limit *= 1f - Mathf.Abs(input.steer) * driftSpeedReductionFactor + (nitro.on ? 0.1f : 0f);
        } else {
            limit *= 1f - Mathf.Abs(input.steer) * 0.2f + (nitro.on ? 0.1f : 0f);
        }
        if (velo > limit) {
            rb.velocity *= 1f + (limit / velo - 1f) * Time.deltaTime;
        } else if (velo < -reverseSpeedLimit) {
            rb.velocity *= -reverseSpeedLimit / velo;
        }
        RefreshLocalVelocity();
    }

    /// <summary>
    /// Scales every amount by the step time, so the motor, brake and steering values are per-step
    /// amounts.
    /// </summary>
    void ProcessInputs() {
        accelPower = input.throttle * maxAccelPower * Time.deltaTime;
        reversePower = input.brake * maxReversePower * Time.deltaTime;
        brakeStrength = input.brake * maxBrakeStrength * Time.deltaTime;

        currentSteerAngle = input.steer * maxSteeringAngle * Time.deltaTime;

        // If nitro cannot start, for example because the tank is empty, the input request is
        // cleared so it is not retried every step.
        if (input.nitro && !nitro.on && !forcedStop) {
            if (!nitro.Activate()) {
                input.ResetNitro();
            }
        }

        isTurning = Mathf.Abs(input.steer) > 0.5f;
        isDrifting = Mathf.Abs(input.steer) > driftThreshold;
        // For example, with a threshold of 0.5 and steer 0.75 this gives 0.5. It goes below zero
        // under the threshold, but it is only used while drifting.
        driftFactor = (Mathf.Abs(input.steer) - driftThreshold) / (1f - driftThreshold);

        // Releasing the nitro input ends nitro on the same step.
        if (nitro.on && !input.nitro) {
            DeactivateNitro();
        }

        materials.ToggleLights(input.brake > 0.1f);
    }

    /// <summary>
    /// The per-step steer is doubled and flips sign when moving backwards, so reversing steers the
    /// way a real car does.
    /// </summary>
    void CalcSteering() {
        var steeringAngle = currentSteerAngle * Mathf.Sign(velocity.z) * 2f;
        if (isCollidingWithWall && velo > 0f && sensors.isNearGround) {
            // When the steer points toward the wall (its sign differs from the wall normal's local
            // x), it is cut to a twentieth. A firm steer away from the wall instead pushes the car
            // off it.
            if (Mathf.Sign(steeringAngle) != Mathf.Sign(localHitWallNormal.x) && Mathf.Abs(steeringAngle) > 0.01f) {
                steeringAngle /= 20f;
            } else if (Mathf.Abs(steeringAngle) > 0.1f) {
                ReboundFromWall();
            }
        }

        // speedFadeModifier fades steering in from standstill up to speed 10.
        var speedFadeModifier = Mathf.Clamp(veloAbs, 0f, 10f) / 10f;
        // lowSpeedModifier is a bump peaking around speed 5: -v(v-10) is clamped to 0..20, so it runs from 1
        // up to 3 and is 1 at 0 and 10 and above.
        var lowSpeedModifier = Mathf.Clamp(-veloAbs * (veloAbs - 10f), 0f, 20f) / 20f * 2f + 1f;
        // Doubles steering while the car moves backwards.
        var reverseModifier = velocity.z >= 0f ? 1f : 2f;

        // No steering in the air.
        if (!sensors.isNearGround) {
            steeringAngle = 0f;
        } else if (isDrifting) {
            // For example, with driftMaxSteerFactor 1.5 and driftFactor 0.5, the angle is
            // multiplied by 1.25.
            steeringAngle *= (driftMaxSteerFactor - 1f) * driftFactor + 1f;
            float veloAngle = Mathf.Abs(Vector3Helper.AngleSigned(sensors.groundCross, rb.velocity, sensors.groundNormal));
            steeringAngle /= 2f * lowSpeedModifier;
            // While the velocity is within 45 degrees of the ground-forward direction, a drift
            // gets up to four times the steer. For example, with speedLimit 300 and a velocity
            // angle of 30, the multiplier is 4 - 30/100 = 3.7.
            if (veloAngle < 45f) {
                steeringAngle *= 4f - veloAngle / (speedLimit / 3f);
            }
        }

        // Braking adds 20% more steering.
        if (brakeStrength > 0.01)
            steeringAngle *= 1.2f;

        steeringAngleToApply = steeringAngle * speedFadeModifier * lowSpeedModifier * reverseModifier;
    }

    /// <summary>
    /// Eases from last step's angle at a rate of 20 per second to avoid jumps. Against a wall the
    /// car turns on its own origin rather than around the pivot.
    /// </summary>
    void ApplySteering() {
        steeringAngleToApply = Mathf.Lerp(lastRotationAngle, steeringAngleToApply, Time.deltaTime * 20);
        if (isCollidingWithWall) {
            tf.Rotate(0f, steeringAngleToApply, 0f);
        } else {
            tf.RotateAround(rotateAroundPoint.position, tf.up, steeringAngleToApply);
        }
        lastRotationAngle = steeringAngleToApply;
    }

    /// <summary>
    /// Adds a second forward push, equal to the throttle push, on top of ApplyMotorForces.
    /// </summary>
    void ApplyNitro() {
        ApplyForwardForce(GetNextAcceleration(accelPower));
    }

    /// <summary>
    /// Called by Nitro when it turns on, so the speed limit gains the nitro bonus.
    /// </summary>
    public void NitroStarted() {
        RecalcSpeedLimits();
        sounds.StartNitro();
    }

    /// <summary>
    /// Called by Nitro when it turns off, including when the tank runs empty, so the input's nitro
    /// request is cleared as well.
    /// </summary>
    public void NitroStopped() {
        RecalcSpeedLimits();
        sounds.StopNitro();

        input.ResetNitro();
    }

    /// <summary>
    /// Brake takes priority over throttle; with neither pressed, the car coasts under drag.
    /// </summary>
    void ApplyMotorForces() {
        if (brakeStrength > 0.01) {
            ApplyBrakeAndReverse();
        } else if (accelPower > 0.01) {
            ApplyForwardForce(GetNextAcceleration(accelPower));
        } else {
            ApplyDrag();
        }
    }

    void ApplyForwardForce(float forceMagnitude) {
        // VelocityChange ignores mass, so the push is the same for every car. It runs along the
        // ground's forward direction, so it follows slopes.
        rb.AddForce(sensors.groundCross * forceMagnitude, ForceMode.VelocityChange);
    }

    void ApplyBrake() {
        rb.AddForce(-sensors.groundCross * brakeStrength, ForceMode.VelocityChange);
    }

    /// <summary>
    /// Above 5 units of forward speed the brake slows the car; below that, the same input drives it
    /// backwards.
    /// </summary>
    void ApplyBrakeAndReverse() {
        if (velocity.z > 5f) {
            ApplyBrake();
        } else {
            rb.AddForce(-sensors.groundCross * GetNextReverseAccel(), ForceMode.VelocityChange);
        }
    }

    /// <summary>
    /// Coasting forward loses 0.5% per step and backing loses 5%. Below a speed of 1, the speed
    /// halves each step so the car comes to rest.
    /// </summary>
    void ApplyDrag() {
        if (rb.velocity.magnitude > 1f) {
            if (velocity.z > 0f) {
                rb.velocity *= veloDragFactor;
            } else {
                rb.velocity *= 0.95f;
            }
        } else {
            rb.velocity *= 0.5f;
        }
    }

    void ApplyGravityForce() {
        rb.AddForce(-sensors.groundNormal * Time.deltaTime * fallFactor, ForceMode.VelocityChange);
    }

    void ApplyDownForce(float factor) {
        rb.velocity += -sensors.groundNormal * factor * Time.deltaTime * 2f;
    }

    /// <summary>
    /// Above a speed of 20, the push fades toward zero at the speed limit, so at 100 of a 200 limit
    /// it is halved. When reversing it is quadrupled, and touching a wall halves it. While turning
    /// or drifting, it blends toward a small fixed value between speeds 13.32 and 40, for example
    /// half-way at about 26.66.
    /// </summary>
    float GetNextAcceleration(float torque) {
        float lowSpeedModifier = 1f;

        if (velocity.z > 20f) {
            lowSpeedModifier = 1f - velocity.z / currentSpeedLimit;
        } else if (velocity.z < 0f) {
            lowSpeedModifier = 4f;
        }

        float acceleration = torque * lowSpeedModifier;

        if (isCollidingWithWall) {
            acceleration /= 2f;
        }

        if (isTurning || isDrifting) {
            float speedLimitForLowTurnAccel = 13.32f;
            float maxSpeedForLowTurnAccel = 40f;
            float speedPerc = Mathf.Clamp01((Mathf.Clamp(velocity.z, speedLimitForLowTurnAccel, maxSpeedForLowTurnAccel) - speedLimitForLowTurnAccel) / (maxSpeedForLowTurnAccel - speedLimitForLowTurnAccel));
            return Mathf.Lerp(acceleration, GetLowAcceleration(), speedPerc);
        }
        return acceleration;
    }

    /// <summary>
    /// For example, with a reverse limit of 80, backing at 40 gives half of the reverse power.
    /// </summary>
    float GetNextReverseAccel() {
        float lowSpeedModifier = 1f - Mathf.Abs(velocity.z) / reverseSpeedLimit;
        return reversePower * lowSpeedModifier;
    }

    float GetLowAcceleration() {
        return 0.2f * Time.deltaTime;
    }

    /// <summary>
    /// Public entry for wall warnings. It is skipped while drifting so the car can slide near
    /// walls.
    /// </summary>
    public void WillHitWall(RaycastHit hit) {
        if (!isDrifting) { // prevent giggling when drifting, it's all in the design!
            CounterAwayFromWall(hit);
        }
    }

    /// <summary>
    /// Subtracting 90 degrees turns the wall-normal angle into the heading's deviation from running
    /// parallel to the wall. For example, a deviation of 30 at a step of 0.02 gives -8.57 degrees.
    /// Within 5 units of the wall that amount is scaled up further by the angle, the closeness and
    /// the speed. The result is added to the angle ApplySteering will use.
    /// </summary>
    private void CounterAwayFromWall(RaycastHit hit) {
        // Calculate difference in angle we are heading forward and is intersecting the wall, with 90 degree as a balance
        float angleToWall = Vector3Helper.AngleSigned(hit.normal, tf.forward, sensors.groundNormal);
        angleToWall -= Mathf.Sign(angleToWall) * 90f;

        var velPerc = velocity.z / currentSpeedLimit;
        // Correct the angle so that we move along the wall
        var angleToApply = -angleToWall / 7f * Time.deltaTime * 100f;
        var angleAbs = Mathf.Abs(angleToApply);
        if (angleAbs > 2f && hit.distance < 5f) {
            angleToApply *= 0.75f + angleAbs / 90f + (5f - hit.distance) / 5f + velPerc / 2f;
        }
        steeringAngleToApply += angleToApply;
    }

    /// <summary>
    /// Moves the car away from the wall along the stored normal at 2 units per second.
    /// </summary>
    private void ReboundFromWall() {
        tf.position = tf.position + hitWallNormal * Time.deltaTime * 2f;
    }

    /// <summary>
    /// On the ground, turns the velocity about the ground normal toward the heading, limited to
    /// maxVeloDeltaAngle. In a drift the limit grows with the square of the slip angle, reaching
    /// 600 × step at 75 degrees or more, so wide slides straighten out faster. Without a drift, the
    /// limit eases back toward 5 degrees. In the air, the nose pitches down at 10 degrees per
    /// second and the velocity keeps x and z while y drops by 10 units per second.
    /// </summary>
    void CorrectVelocityDirection() {
        var oldVelo = rb.velocity;
        var angle = -Vector3Helper.AngleSigned(Mathf.Sign(velocity.z) * sensors.groundCross, oldVelo, sensors.groundNormal);
        float speedModifier = Mathf.Clamp01(Mathf.Abs(velocity.z) / currentSpeedLimit);
        if (sensors.isNearGround) {
            if (isDrifting) {
                float driftModifier = Mathf.Clamp01(Mathf.Abs(angle / 75f));
                driftModifier *= driftModifier;
                driftModifier *= 15f;
                this.maxVeloDeltaAngle = 40f * Time.deltaTime * driftModifier;
            } else {
                this.maxVeloDeltaAngle = Mathf.Lerp(this.maxVeloDeltaAngle, this.targetMaxVeloDeltaAngle, Time.deltaTime / 3f);
            }
            rb.velocity = Quaternion.AngleAxis(Mathf.Clamp(angle, -maxVeloDeltaAngle, maxVeloDeltaAngle), sensors.groundNormal) * oldVelo;
        } else {
            maxVeloDeltaAngle = 30f * Time.deltaTime * speedModifier;

            tf.rotation = tf.rotation * Quaternion.Euler(10f * Time.deltaTime, 0f, 0f);

            var twistedVectorSegment = Quaternion.AngleAxis(Mathf.Clamp(angle, -maxVeloDeltaAngle, maxVeloDeltaAngle), sensors.groundNormal).eulerAngles;
            var twitstedVector = Quaternion.Euler(180f * Time.deltaTime, twistedVectorSegment.x, twistedVectorSegment.z) * oldVelo;
            twitstedVector.y = oldVelo.y;
            twitstedVector = new Vector3(oldVelo.x, oldVelo.y - 10f * Time.deltaTime, oldVelo.z);
            rb.velocity = twitstedVector;
        }
    }

    /// <summary>
    /// Applies roll torque in proportion to the gap between the car's roll and the ground slope,
    /// capped at ±3 for a gap of 60 degrees. Within 3 degrees it damps the angular velocity by 30%
    /// to stop oscillation.
    /// </summary>
    void LevelOut() {
        var angleToFlats = Vector3Helper.AngleSigned(sensors.groundNormal, Vector3.up, -tf.forward);
        var normalizedTargetDif = Mathf.Repeat(tf.eulerAngles.z, 360f);
        if (normalizedTargetDif > 180f)
            normalizedTargetDif -= 360f;

        normalizedTargetDif -= angleToFlats;

        var target = Mathf.Clamp(normalizedTargetDif, -60f, 60f) / 20f;
        rb.AddRelativeTorque(0f, 0f, -target, ForceMode.VelocityChange);
        if (Mathf.Abs(normalizedTargetDif) < 3f) {
            rb.angularVelocity *= 0.7f;
        }
    }

    /// <summary>
    /// Casts up to 5 units toward the contact to get the wall normal, which CalcSteering and
    /// ReboundFromWall use. Only hits above a speed of 16 ahead of the car's centre count. A
    /// deviation between 22.5 and 45 degrees from parallel costs a quarter of the speed and 1
    /// damage; a steeper one costs half the speed and 2 damage. A glancing hit above 20 costs 10%.
    /// </summary>
    void WallHit(ContactPoint contact, float speed) {
        RaycastHit hitResult;
        if (Physics.Raycast(tf.position, contact.point - tf.position, out hitResult, 5f, wallHitMask)) {
            hitWallNormal = hitResult.normal;
            localHitWallNormal = tf.InverseTransformDirection(hitResult.normal);
            // Ignore low speed collisions
            if (speed > 16f) {
                var forwardVecOnCollision = tf.InverseTransformPoint(hitResult.point);
                if (forwardVecOnCollision.z > 0f) {
                    var angleToWall = Vector3Helper.AngleSigned(hitWallNormal, tf.forward, sensors.groundNormal);
                    angleToWall -= Mathf.Sign(angleToWall) * 90f;

                    var angleVeloToWall = Vector3Helper.AngleSigned(hitWallNormal, rb.velocity, sensors.groundNormal);
                    angleVeloToWall -= Mathf.Sign(angleVeloToWall) * 90f;
                    car.WallHit(angleVeloToWall, speed);

                    angleToWall = Mathf.Abs(angleToWall);
                    if (angleToWall > 22.5f) {
                        if (angleToWall < 45f) {
                            rb.velocity *= 0.75f;
                            if (nitro.on)
                                DeactivateNitro();
                            car.HitReceived(1, Car.DamageSource.Track);
                        } else {
                            rb.velocity *= 0.5f;
                            // take damage when crashing into walls
                            car.HitReceived(2, Car.DamageSource.Track);
                            // drop nitro on walls
                            if (nitro.on)
                                DeactivateNitro();
                        }
                    } else if (speed > 20f) {
                        rb.velocity *= 0.9f;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Damage applies only when the contact lies above the car's centre and further to the local
    /// right than it is high. Speeds 18 to 28 deal 1 damage and above 28 deal 2; between 10 and 18
    /// there is neither damage nor cooldown.
    /// </summary>
    void CarHit(ContactPoint contact, float speed) {
        car.EnableDamageForAI();
        // Ignore low speed collisions
        if (canHitCar && speed > 10f) {
            var forwardVecOnCollision = tf.InverseTransformPoint(contact.point);
            
            if (forwardVecOnCollision.y > 0f) {
                if (forwardVecOnCollision.x > Mathf.Abs(forwardVecOnCollision.y)) {
                    if (speed > 28f) {
                        car.HitReceived(2, Car.DamageSource.Car);
                        PutCarHitOnCooldown();
                    } else if (speed > 18f) {
                        car.HitReceived(1, Car.DamageSource.Car);
                        PutCarHitOnCooldown();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Until EnableCarHit runs, CarHit ignores further car hits, which stops one crash from dealing
    /// damage many times.
    /// </summary>
    private void PutCarHitOnCooldown() {
        canHitCar = false;
        this.Invoke(EnableCarHit, carHitCooldown);
    }

    private void EnableCarHit() {
        canHitCar = true;
    }

    void MovingObjectHit(float speed) {
        if (canHitMovingObject && speed > 10f) {
            car.HitReceived(1, Car.DamageSource.ObstacleCar);
            canHitMovingObject = false;
            this.Invoke(EnableMovingObjectHit, movingObjectHitCooldown);
        }
    }

    private void EnableMovingObjectHit() {
        canHitMovingObject = true;
    }

    /// <summary>
    /// Each category (walls, cars, moving objects) is handled at most once per collision, even when
    /// it has many contacts. Car contacts count only when both colliders are tagged Cars.
    /// </summary>
    void OnCollisionEnter(Collision collInfo) {
        bool handledWalls = false, handledCars = false, handledMovingObjects = false;
        for (int i = 0; i < collInfo.contacts.Length; i++) {
            var collContact = collInfo.contacts[i];

            if (!handledWalls && collContact.otherCollider.CompareTag("Walls") || collContact.thisCollider.CompareTag("Walls")) {
                // Wall scraping sfx!
                sounds.Crash(collInfo);

                isCollidingWithWall = true;
                WallHit(collContact, collInfo.relativeVelocity.magnitude);
                handledWalls = true;

            } else if (!handledCars && collContact.otherCollider.CompareTag("Cars") && collContact.thisCollider.CompareTag("Cars")) {
                
                // While collisions are off, each car collider pair hit is made non-colliding and
                // remembered, both colliders in turn, for restore.
                if (ignoringColliders) {
                    // Ignore cars, run manager
                    Physics.IgnoreCollision(collContact.thisCollider, collContact.otherCollider);
                    ignoredColliders.Add(collContact.thisCollider);
                    ignoredColliders.Add(collContact.otherCollider);
                } else { // regular collisions

                    // Car crash sfx!
                    sounds.Crash(collInfo);

                    CarHit(collContact, collInfo.relativeVelocity.magnitude);
                    handledCars = true;
                }

            } else if (!handledMovingObjects && (collContact.otherCollider.CompareTag("MovingObjects") || collContact.thisCollider.CompareTag("MovingObjects"))) {
                // Moving object crashing sfx!
                sounds.Crash(collInfo);
                
                // Picks whichever side of the contact carries the tag, so Crash is called on the
                // obstacle rather than on this car.
                var contactCollider = collContact.otherCollider.CompareTag("MovingObjects") ? collContact.otherCollider : collContact.thisCollider;
                MovingObjectHit(collInfo.relativeVelocity.magnitude);
                TrackMovingObjectCollider mobCollider = contactCollider.GetComponent<TrackMovingObjectCollider>();
                if (mobCollider) {
                    mobCollider.Crash();
                }
                
                handledMovingObjects = true;
            }
        }
    }

    /// <summary>
    /// Keeps the wall normal current while sliding along a wall, using the first wall contact and a
    /// shorter 3-unit ray.
    /// </summary>
    void OnCollisionStay(Collision collInfo) {
        for (int i = 0; i < collInfo.contacts.Length; i++) {
            var collContact = collInfo.contacts[i];

            if (collContact.otherCollider.CompareTag("Walls") || collContact.thisCollider.CompareTag("Walls")) {

                RaycastHit hitResult;
                if (Physics.Raycast(rb.position, collContact.point - rb.position, out hitResult, 3f, wallHitMask)) {
                    hitWallNormal = hitResult.normal;
                    localHitWallNormal = tf.InverseTransformDirection(hitResult.normal);
                }
                break;
            }
        }
    }

    void OnCollisionExit(Collision collInfo) {
        // An exit carries no contacts, so the wall is told by the collider left.
        if (collInfo.collider.CompareTag("Walls")) {
            StoppedCollidingWithWall();
        }
    }

    void StoppedCollidingWithWall() {
        isCollidingWithWall = false;
    }

    void DeactivateNitro() {
        nitro.Deactivate();
        input.ResetNitro();
    }

    /// <summary>
    /// Skid strength grows with the angle between velocity and heading and is full at 10 degrees,
    /// so 5 degrees gives 0.5. The skid sound is muted when the car is barely moving forward or is
    /// stopped.
    /// </summary>
    private void Update() {
        var skidIntensity = Mathf.Clamp01(Vector3.Angle(rb.velocity, tf.forward) / 10f);
        wheels.SetSkidIntensity(skidIntensity);
        var skidPerc = velo > 1f && !forcedStop ? skidIntensity : 0f;
        sounds.SetSkidVolume(skidPerc);

    }

    private void LateUpdate() {
        UpdateWheelLook();
    }

    void UpdateWheelLook()
    {
        var pos = tf.position;
        // currentSteerAngle already includes the step time, hence the large factor. The roll
        // amount is the distance moved since the last frame, negative when reversing.
        wheels.UpdateRotations(currentSteerAngle * 30f, Vector3.Distance(pos, lastPos) * Mathf.Sign(velocity.z));
        lastPos = pos;
    }

	/// <summary>
	/// Turning this off restores every pair stored by OnCollisionEnter and empties the list.
	/// </summary>
	void ToggleNoCollisions(bool enable) {
		ignoringColliders = enable;
		if (!ignoringColliders) {
			for (int i = 0; i < ignoredColliders.Count; i += 2) {
				Physics.IgnoreCollision(ignoredColliders[i], ignoredColliders[i + 1], false);
			}
			ignoredColliders.Clear();
		}
	}

    public void Reset(Transform point, bool withSpeed = true, bool keepSpeed = false) {
        var currentSpeed = rb.velocity.magnitude;

        // Shifts each car sideways by its id in the spawn point's frame, so cars placed at one
        // point do not overlap.
        tf.position = point.position + point.rotation * new Vector3(car.id, 0f, 0f);
        tf.rotation = point.rotation;

        velocity = Vector3.zero;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;

        // Restarts at 20 along the spawn direction, or at the previous speed when keepSpeed is
        // set.
        if (withSpeed) {
            var speed = keepSpeed ? currentSpeed : 20f;
            rb.velocity = point.rotation * Vector3.forward * speed;
        }
    }

    /// <summary>
    /// forceDrift holds drift on; ProcessInputs sets isDrifting again from steering on the next
    /// physics step.
    /// </summary>
    public void ToggleDrift(bool enable) {
        isDrifting = enable || forceDrift;
        if (!enable) {
            RecalcSpeedLimits();
        }
    }

    /// <summary>
    /// A fraction of the base speedLimit, negative when reversing and above 1 with nitro.
    /// </summary>
    public float GetVeloFactor() {
        return velo / speedLimit;
    }

    /// <summary>
    /// The display scales speed by 5 and truncates it, and shows 0 while forcedStop holds the car.
    /// </summary>
    public int GetDisplaySpeed() {
        return forcedStop ? 0 : (int)(veloAbs * 5f);
    }

    public string GetDebugString() {
        var locvelo = tf.InverseTransformDirection(rb.velocity);
        return locvelo.z.ToString("f2") + "\n" + rb.velocity.magnitude.ToString("f2");
    }

}
