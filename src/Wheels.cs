/*
 * Groups a car's four Wheel components. It initialises them, passes spin, steering and skid
 * intensity to each of them, and reports ground contact. Init must run first, since it builds the
 * array that the indexer and loops use. Skidmark objects are created or destroyed only when
 * ToggleSkids changes state. The rear pair is what the power-wheel checks test.
 */
using UnityEngine;

public class Wheels : MonoBehaviour {
	public Wheel wheelFL;
	public Wheel wheelFR;
	public Wheel wheelRL;
	public Wheel wheelRR;

	Wheel[] allWheels;
	public Wheel this[int index] { get { return allWheels[index]; } set { allWheels[index] = value; } }

	float avgRadius;

	bool skidsEnabled;

	public void Init() {
		allWheels = new Wheel[] { wheelFL, wheelFR, wheelRL, wheelRR};

		foreach(Wheel wheel in allWheels) {
			wheel.Init();
		}
		// The front-left collider's radius is used for all four wheels.
		avgRadius = wheelFL.col.radius;
	}


	void AddSkidmarks() {
		// The front wheels get 0.02 and the rear wheels get 0.03 as the last CreateSkidmarks
		// argument.
		wheelFL.SetSkid( Skidmarks.CreateSkidmarks(gameObject.name, ProjectMaterials.skids, 0.02f) );
		wheelFR.SetSkid( Skidmarks.CreateSkidmarks(gameObject.name, ProjectMaterials.skids, 0.02f) );
		wheelRL.SetSkid( Skidmarks.CreateSkidmarks(gameObject.name, ProjectMaterials.skids, 0.03f) );
		wheelRR.SetSkid( Skidmarks.CreateSkidmarks(gameObject.name, ProjectMaterials.skids, 0.03f) );
	}

	void RemoveSkidmarks() {
		wheelFL.RemoveSkid();
		wheelFR.RemoveSkid();
		wheelRL.RemoveSkid();
		wheelRR.RemoveSkid();
	}

	public void ToggleSkids(bool enable) {
		// Repeated calls with the same value do nothing, so marks are never created twice or
		// destroyed twice.
		if(!enable && skidsEnabled) {
			RemoveSkidmarks();
		} else if(enable && !skidsEnabled) {
			AddSkidmarks();
		}
		skidsEnabled = enable;
	}

	public void SetSkidIntensity(float intensity) {
		wheelFL.SetSkidIntensity(intensity);
		wheelFR.SetSkidIntensity(intensity);
		wheelRL.SetSkidIntensity(intensity);
		wheelRR.SetSkidIntensity(intensity);
	}

	public void UpdateRotations(float lateralAngle, float distanceTravelled) {
		// This is degrees per distance travelled. A wheel of radius 0.5 that travels pi units
		// turns 180*pi/(pi*0.5) = 360 degrees.
		float forwardAngle = 180f * distanceTravelled / (Mathf.PI * avgRadius);

		for(int i = 0; i < 4; i++) {
			allWheels[i].UpdateRotations(lateralAngle, forwardAngle);
		}
	}

	public bool AllOnGround() {
		bool onGround = true;
		for(int i = 0; i < allWheels.Length; i++) {
			onGround = onGround && allWheels[i].col.isGrounded;
		}
		return onGround;
	}

	public bool AnyOnGround() {
		bool onGround = false;
		for(int i = 0; i < allWheels.Length; i++) {
			onGround = onGround || allWheels[i].col.isGrounded;
		}
		return onGround;
	}

	public bool AllPowerWheelsOnGround() {
		return wheelRL.col.isGrounded && wheelRR.col.isGrounded;
	}
	
	public bool AnyPowerWheelOnGround() {
		return wheelRL.col.isGrounded || wheelRR.col.isGrounded;
	}

	public Vector3 GetWheelHitNormal() {
		Vector3 normal = wheelFL.groundNormal;
		normal += wheelFR.groundNormal;
		normal += wheelRL.groundNormal;
		normal += wheelRR.groundNormal;
		// This is an unweighted average of the stored normals. Each wheel's normal updates only
		// while it is grounded, so an airborne wheel keeps its last value.
		return (normal/4f).normalized;
	}
}
