/*
 * Third-person chase camera for one car. This transform trails the target's position and a
 * smoothed version of its rotation, an inner anchor yaws the rig, and the camera's local offset
 * moves in and out with a speed factor that also sets the field of view. Init must run before
 * SetTarget, and SetTarget before the first LateUpdate, because LateUpdate reads the cached
 * rigidbody, drivetrain, nitro and controller. Hit shakes and nitro shakes are added on top of
 * that offset. Once the race-finished event fires, the rig eases to a fixed pose instead.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour {
	public static FollowCamera	instance;

	Transform		worldAnchor;
	public Transform innerAnchor;

	public Transform target, lookTarget;
	Rigidbody targetRb;
	Drivetrain targetDt;
	Nitro targetNitro;
	int targetID;

	public Transform camTransform;
	Camera cam;
	CarController input;

	public bool allowRotation = false;
	
	float currentLatRot = 0f, currentVeloMag = 0f;

	Vector3 currentPosition, targetPosition;
	public Vector3 basePosition = new Vector3(0f, 5.0f, -8f);

	public float dynamicMoveMagnitude = 0.5f;
	float currentDynamicMove = 0f;

	float speedFactor = 0f;

	bool isShaking = false;
	public float baseShakeMagnitude = 0.2f;
	public float nitroShakeMagnitude = 0.05f;
	public float shakeDecay = 0.01f;
	float shakeMagnitude = 0f;

	Vector3 anchorPos;

	float currentAngle = 0f, targetAngle = 0f;
	Vector3 currentUp;

	bool nitroOn;

	float nitroShakeCurrFadeTime;
	float nitroShakeMaxFadeTime;
	float nitroShakeMinFadeTime;

	float nitroShakeFactor;

	float nitroBoostTime;

	float[] gearChangeTresholds;
	int currentGear;
	float gearChangeProgress;

	void Start() {
		targetPosition = currentPosition = basePosition;
	}

	public float minFOV = 60f, maxFOV = 80f, nitroBoostFOV = 10f;

	bool isRaceFinished = false;

	public void Init() {
		worldAnchor = transform;
		instance = this;
		cam = camTransform.camera;
		GameController.RaceFinishedEvent += RaceFinished;
	}

	void RaceFinished() {
		isRaceFinished = true;
	}
	
	void OnDestroy() {
		GameController.RaceFinishedEvent -= RaceFinished;
	}

	public void SetTarget(Car newTarget) {
		target = newTarget.transform;
		lookTarget = newTarget.cameraLookPoint;
		targetID = newTarget.id;

		targetRb = target.rigidbody;
		targetDt = target.GetComponent<Drivetrain>();
		targetNitro = target.GetComponent<Nitro>();
		input = target.GetComponent<CarController>();

		float maxSpeed = targetDt.speedLimit;
		// These are bands for the camera's own shift effect. For example, a speedLimit of 100
		// gives bands below 0, from 0 to 70, from 70 to 90 and above 90. The float.MaxValue bound
		// keeps the indexing in range.
		gearChangeTresholds = new float[] { 0f, 0.7f*maxSpeed, 0.9f*maxSpeed, float.MaxValue };
		RefreshCurrentGear();
		currentUp = target.up;
	}

	public void Shake(float magnitudeFactor = 1f) {
		shakeMagnitude = baseShakeMagnitude*magnitudeFactor;
		isShaking = true;
		// This also snaps the dynamic offset to its closest setting for the jolt.
		speedFactor = -1f;
	}

	public void ShakeForTarget(int id, float magnitudeFactor = 1f) {
		if(targetID == id) {
			Shake(magnitudeFactor);
		}
	}
	
	public Vector3 ApplyShake(Vector3 position) {
		// Normalising gives a random direction of exactly shakeMagnitude length, so only the decay
		// shrinks the shake.
		Vector2 offset = Random.insideUnitCircle.normalized * shakeMagnitude;
		position.x += offset.x;
		position.y += offset.y;
		shakeMagnitude -= shakeDecay * Time.deltaTime;
		if(shakeMagnitude <= 0f) {
			shakeMagnitude = 0f;
			isShaking = false;
		}
		return position;
	}

	void RefreshTargetAngle() {
		if(!isRaceFinished) {
			// Reversing faster than 3 units per second swings the inner anchor 180 degrees.
			if(targetDt.velo > -3f) {
				targetAngle = 0f;
			} else {
				targetAngle = 180f;
			}
		} else {
			targetAngle = 155f;
		}
	}

	void LateUpdate() {
		worldAnchor.position = target.position;
		worldAnchor.rotation = Quaternion.Slerp(worldAnchor.rotation, target.rotation, Time.deltaTime*4f);

		Vector3 velocity = targetRb.velocity;
		// Below 2 units per second the unit forward vector is used instead, so currentVeloMag
		// never drops under 1.
		if(velocity.sqrMagnitude < 4f) {
			velocity = target.forward;
		}

		if(!isRaceFinished) {
			RefreshTargetAngle();

			currentVeloMag = velocity.magnitude;
			float zeroSpeedFactor = 20f;
			if(input.brake > 0.1f) {
				speedFactor = -1f;
			} else if(input.throttle > 0.8f) {
				// Example: at speed 15 with steer 0.75, 15/20 gives 0.75, the steer penalty is
				// (0.75-0.5)*2 = 0.5, which leaves 0.25, and squaring gives 0.0625. Steering up to
				// 0.5 costs nothing.
				float zeroFactor = Mathf.Clamp(currentVeloMag, 0f, zeroSpeedFactor) / zeroSpeedFactor;
				float lerpFactor = Time.deltaTime;
				if(targetNitro.on) {
					// nitroOn is still false on the first nitro frame because ApplyNitroShake sets
					// it later in this method. The 2 second boost adds 0.5 during its first second
					// and takes off 0.25 during its second.
					if(!nitroOn) {
						nitroBoostTime = 2f;
					}
					if(nitroBoostTime > 0f) {
						if(nitroBoostTime > 1f) {
							zeroFactor += 0.5f;
						} else {
						zeroFactor -= 0.25f;
						}
						nitroBoostTime -= Time.deltaTime;
					}
					zeroFactor += 0.5f;
					lerpFactor *= 2f;
				}
				zeroFactor -= (Mathf.Clamp(Mathf.Abs(input.steer), 0.5f, 1f)-0.5f)*2f;
				zeroFactor *= zeroFactor;
				speedFactor = Mathf.Lerp( speedFactor, zeroFactor, lerpFactor);
			} else {
				speedFactor = Mathf.Lerp( speedFactor, 0f, Time.deltaTime*2f);
			}

			// An upshift happens once speed passes the current band's top. A downshift happens
			// only below the bound two steps down, so with a speedLimit of 100, gear 3 drops only
			// under 70.
			if(currentVeloMag > gearChangeTresholds[currentGear]) {
				currentGear++;
				gearChangeProgress = 0f;
			} else if(currentGear > 1 && currentVeloMag < gearChangeTresholds[currentGear-2]) {
				currentGear--;
			}

			// For about a second after an upshift, the factor dips during the first half and
			// climbs back during the second half.
			if(gearChangeProgress < 1f) {
				if(gearChangeProgress < 0.5f) {
					speedFactor -= gearChangeProgress/5f*Time.timeScale;
				} else if(gearChangeProgress < 1f) {
					speedFactor += (gearChangeProgress-0.5f)/5f*Time.timeScale;
				}				
				gearChangeProgress += Time.deltaTime;
			}

			// With magnitude 0.5 and base z of -8, a factor of 1 targets z -8.5 and a factor of -1
			// targets z -7.5. x stays at basePosition.x.
			currentDynamicMove = dynamicMoveMagnitude*speedFactor;

			targetPosition.y = basePosition.y;
			targetPosition.z = basePosition.z - currentDynamicMove;
			currentPosition = Vector3.Lerp(currentPosition, targetPosition, Time.deltaTime*2f);
			
			Vector3 results = currentPosition;
			
			// Pulling back by one dynamicMoveMagnitude gives 60+20 = 80. SoftClampFOV halves any
			// overshoot below 60 or above 90.
			cam.fieldOfView = SoftClampFOV(minFOV+(maxFOV-minFOV)*(basePosition.z-currentPosition.z)/dynamicMoveMagnitude, minFOV, maxFOV+nitroBoostFOV, 2f);
			
			if(isShaking) results = ApplyShake(results);
			// ApplyNitroShake overwrites shakeMagnitude, so nitro sets the shake strength. nitroOn
			// is cleared only here.
			if(targetNitro.on) {
				results = ApplyNitroShake(results);
			} else {
				nitroOn = false;
			}
			
			camTransform.localPosition = results;

			currentAngle = Mathf.LerpAngle(currentAngle, targetAngle, Time.deltaTime*2f);
			innerAnchor.localEulerAngles = new Vector3(0f, currentAngle, 0f);
			// The up vector trails the car's up vector so LookAt doesn't jerk with each bump.
			currentUp = Vector3.Lerp(currentUp, target.up, Time.deltaTime);
			camTransform.LookAt(lookTarget.position, currentUp);
		} else {
			innerAnchor.localRotation = Quaternion.Slerp(innerAnchor.localRotation, new Quaternion(-0.009833815f,0.976401f,0.0908943f,0.1956599f), Time.deltaTime);
			camTransform.localPosition =  Vector3.Lerp(camTransform.localPosition, new Vector3(-0.1522874f,0.8647543f,-3.38911f), Time.deltaTime);
			camTransform.localRotation = Quaternion.Slerp(camTransform.localRotation, new Quaternion(0.04715635f,-0.03434528f,0.001621641f,0.9982956f), Time.deltaTime);
			cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, 34f, Time.deltaTime);
		}
	}

	Vector3 ApplyNitroShake(Vector3 camPosition) {
		if(!nitroOn) {
			// These values are captured once per activation. The fade runs from the starting time
			// left down to 20% of it. If TimeLeft is zero or less, the max is pushed 1 above the
			// min.
			nitroShakeMaxFadeTime = targetNitro.TimeLeft;
			nitroShakeCurrFadeTime = nitroShakeMaxFadeTime;
			nitroShakeMinFadeTime = nitroShakeMaxFadeTime*0.2f;
			nitroOn = true;
			if(nitroShakeMaxFadeTime <= nitroShakeMinFadeTime) {
				nitroShakeMaxFadeTime = nitroShakeMinFadeTime + 1f;
			}
		}
		// The current time is held at the min, so the faded strength lasts until the nitro ends.
		nitroShakeFactor = Helper.ProgressWithinBounds(nitroShakeCurrFadeTime, nitroShakeMinFadeTime, nitroShakeMaxFadeTime)/2f+0.5f;
		shakeMagnitude = nitroShakeMagnitude*nitroShakeFactor;
		nitroShakeCurrFadeTime -= Time.deltaTime;
		if(nitroShakeCurrFadeTime < nitroShakeMinFadeTime) {
			nitroShakeCurrFadeTime = nitroShakeMinFadeTime;
		}

		return ApplyShake(camPosition);
	}

	void RefreshCurrentGear() {
		int currentGear = 0;
		float velo = targetDt.velo;
		// This picks the first band whose bound exceeds the speed, and the final float.MaxValue
		// bound ends the loop.
		while(currentGear < gearChangeTresholds.Length) {
			if (velo < gearChangeTresholds[currentGear]) { break; } else { currentGear++; }
		}
		this.currentGear = currentGear;
	}

	public void Toggle(bool enable) {
		camTransform.camera.enabled = enable;
		if(enable && TrackBGControl.instance) {
			TrackBGControl.instance.SetPlayerCamera(cam);
		}
	}

	/// <summary>
	/// Values inside [min, max] pass through unchanged. Outside that range, the excess is divided
	/// by power; for example, val 100, max 90 and power 2 returns 95.
	/// </summary>
	float SoftClampFOV(float val, float min, float max, float power) {
		if(val > max) {
			return val + (max - val) / power;
		} else if(val < min) {
			return min - (min - val) / power;
		}
		return val;
	}
}
