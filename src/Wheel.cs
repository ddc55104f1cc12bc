/*
 * Keeps one wheel's visual model in step with its WheelCollider. Update presses the model to the
 * ground contact height or eases it back, and UpdateRotations spins and steers it. While skids are
 * enabled, each grounded frame adds a mark and keeps the returned index to chain the next mark.
 */
using UnityEngine;

public class Wheel : MonoBehaviour {
	public Transform model;
	public WheelCollider col;
	public bool canSteer;

	Transform tf;
	Vector3 initialPosition, modelPosition;
	Quaternion initialModelRotation;
	public Skidmarks skids;
	bool skidEnabled;
	float skidIntensity;
	int lastSkid = -1;
	public float scaleFactor = 0f;

	float forwardRotAngle;
	public Vector3 groundNormal;

	public void Init () {
		tf = transform;
		if(!col) col = GetComponent<WheelCollider>();
		initialPosition = model.localPosition;
		// The rest height sits half the suspension travel below the model's starting position.
		initialPosition.y -= col.suspensionDistance/2f;
		initialModelRotation = model.localRotation;
	}

	public void UpdateRotations(float lateralAngle, float forwardAngle) {
		forwardRotAngle += forwardAngle;
		// Repeat keeps the accumulated spin within 0 to 360.
		forwardRotAngle = Mathf.Repeat(forwardRotAngle, 360f);

		if(canSteer) {
			// Steerable wheels rebuild their rotation from the stored spin, while the others
			// rotate incrementally.
			model.localRotation = (Quaternion.Euler(forwardRotAngle, lateralAngle, 0f)) * initialModelRotation;
		} else {
			model.Rotate(forwardAngle, 0f, 0f);
		}
	}

	public void SetSkidIntensity(float skidIntensity) {
		this.skidIntensity = skidIntensity;
	}

	public void SetSkid(Skidmarks skid) {
		skids = skid;
		skidEnabled = true;
	}

	public void RemoveSkid() {
		if(skids)
			Destroy(skids.gameObject);
		skidEnabled = false;
	}

	void Update() {
		WheelHit groundHitInfo;
		if(col.GetGroundHit(out groundHitInfo)) {
			if(skidEnabled) {
				lastSkid = skids.AddSkidMark(tf.position - tf.up*col.radius*scaleFactor, groundHitInfo.normal, skidIntensity, lastSkid);
			}
			// The contact height is clamped between the full suspension travel below and 0.035
			// above.
			float yPos = Mathf.Clamp ((tf.InverseTransformPoint(groundHitInfo.point).y + col.radius), -col.suspensionDistance, 0.035f);
			model.localPosition = new Vector3 (initialPosition.x, yPos, initialPosition.z);
			groundNormal = groundHitInfo.normal;
		} else {
			HeightResetUpdate();
		}

	}

	public void HeightResetUpdate() {
		// The blend is a fixed 0.2 per frame, so how fast the model returns depends on the frame
		// rate.
		model.localPosition = Vector3.Lerp( model.localPosition, initialPosition, 0.2f );	
	}
}
