/*
 * Probes the ground and walls with raycasts for one car. FindGround casts down from the axis for
 * the ground point and normal and blends in a forward probe's normal. It also counts airborne and
 * upside-down time and calls CarLanded or ResetMe on the car. SweepSidesForWalls casts left and
 * right and passes the nearer wall hit to the drivetrain. Init must run first, because it builds
 * the layer masks and the probe lengths.
 */
using UnityEngine;

public class Sensors : MonoBehaviour {
	Rigidbody rb;
	Transform tf;
	Car car;
	Drivetrain dt;

	public Transform proxSensorLeft;
	public Transform proxSensorRight;
	public Transform proxSensorFront;

	public Transform carAxis;
	public Transform carBottomPoint;
	public Transform carForwardBottomPoint;

	float groundSearchDistance = 2f;
	float forwardGroundSearchDistance = 2f;

	int groundHitMask;
	int wallHitMask;

	public bool isNearGround;
	public Vector3 groundNormal = -Physics.gravity;
	public Vector3 groundCross = Vector3.forward;
	public Vector3 groundHit;

	public bool isGroundBelow;

	public float timeAirborne;
	public float timeFlipped;
	
	public void Init () {
		groundHitMask = (1 << LayerMask.NameToLayer( "Track" ));
		wallHitMask = (1 << LayerMask.NameToLayer( "TrackWalls" ));

		rb = rigidbody;
		tf = transform;
		dt = GetComponent<Drivetrain>();
		car = GetComponent<Car>();

		// Probe lengths come from the child points' local offsets times the x scale only.
		groundSearchDistance = (carAxis.localPosition.y-carBottomPoint.localPosition.y) * tf.localScale.x;
		forwardGroundSearchDistance = carForwardBottomPoint.localPosition.z * tf.localScale.x;
	}

	public bool FindGround() {
		RaycastHit groundHitInfo, frontHitInfo;

		if(Physics.Raycast(carAxis.position, -tf.up, out groundHitInfo, groundSearchDistance, groundHitMask)) {
			groundHit = groundHitInfo.point;
			groundNormal = groundHitInfo.normal;

			// The front normal is averaged in only when it lies within 33 degrees of the ground
			// normal.
			if(Physics.Raycast(proxSensorFront.position, proxSensorFront.forward, out frontHitInfo, forwardGroundSearchDistance, groundHitMask) && Vector3.Angle(groundNormal, frontHitInfo.normal) < 33f) {
				groundNormal = groundNormal + frontHitInfo.normal;
				groundNormal /= 2f;
				groundNormal = groundNormal.normalized;
				isNearGround = true;
				if(dt.drawDebugLines) Debug.DrawRay(proxSensorFront.position, proxSensorFront.forward*100f, Color.white); //Front
			}
			else if(Physics.Raycast(proxSensorFront.position, proxSensorFront.forward, out frontHitInfo, forwardGroundSearchDistance, wallHitMask)) {
				isNearGround = true; //That's a wall!
				if(dt.drawDebugLines) Debug.DrawRay(proxSensorFront.position, proxSensorFront.forward*forwardGroundSearchDistance, Color.magenta);
			} else {
				isNearGround = false;
				if(dt.drawDebugLines) Debug.DrawRay(proxSensorFront.position, proxSensorFront.forward*forwardGroundSearchDistance, Color.white);
			}
			// Crossing the normal with the car's left gives a forward direction along the surface;
			// a flat up normal yields world forward.
			groundCross = Vector3.Cross(groundNormal, -tf.right).normalized;
			if(isNearGround) {
				// A landing is reported only after more than 0.2 s airborne, and the timer resets
				// only while isNearGround is true.
				if(timeAirborne > 0.2f) {
					car.CarLanded(timeAirborne);
				}
				timeAirborne = 0f;
			}
			if(dt.drawDebugLines) Debug.DrawRay(carAxis.position, -tf.up*groundSearchDistance, Color.white); //Ground
		} else {
			isNearGround = false;
			// With no ground under the axis, the normal falls back to the direction opposite
			// gravity.
			groundNormal = -Physics.gravity;
			groundCross = Vector3.Cross(groundNormal, -tf.right).normalized;
			timeAirborne += Time.deltaTime;

			// If no track lies within 100 units below the car for over 2 seconds, the car is
			// reset.
			isGroundBelow = Physics.Raycast(carAxis.position, -tf.up, 100f, groundHitMask);
			if(!isGroundBelow) {
				timeFlipped += Time.deltaTime;
				if(timeFlipped > 2f) {
					car.ResetMe();
					timeFlipped = 0f;
				}
			} else {
				timeFlipped = 0f;
			}
		}

		if(dt.drawDebugLines) {
			Vector3 groundNormalToDraw = groundNormal*10f;
			Debug.DrawRay(carAxis.position, groundNormalToDraw, Color.yellow);
			Vector3 groundCrossToDraw = groundCross*10f;
			Debug.DrawRay(carAxis.position, groundCrossToDraw, Color.yellow);
			Vector3 gravToDraw = Physics.gravity.normalized*10f;
			Debug.DrawRay(carAxis.position, gravToDraw, Color.red);
		}

		return isNearGround;
	}

	public void SweepSidesForWalls() {
		// The ray length is four frames of travel at the current speed, floored at 0.01 so a
		// stopped car still casts.
		float sweepDistance = Mathf.Clamp((rb.velocity.magnitude * Time.deltaTime * 4f), 0.01f, float.MaxValue);

		RaycastHit leftHitInfo, rightHitInfo;

		bool isHitLeft = Physics.Raycast(proxSensorLeft.position, proxSensorLeft.forward, out leftHitInfo, sweepDistance, wallHitMask);
		bool isHitRight = Physics.Raycast(proxSensorRight.position, proxSensorRight.forward, out rightHitInfo, sweepDistance, wallHitMask);

		// When both sides hit, only the closer hit is passed on, and ties go to the right.
		if(isHitLeft && isHitRight) {
			if(leftHitInfo.distance < rightHitInfo.distance) {
				dt.WillHitWall(leftHitInfo);
			} else {
				dt.WillHitWall(rightHitInfo);
			}
		} else if(isHitLeft) {
			dt.WillHitWall(leftHitInfo);
		} else if(isHitRight) {
			dt.WillHitWall(rightHitInfo);
		}
	}

}
