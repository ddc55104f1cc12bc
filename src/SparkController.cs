/*
 * Drives two spark particle systems from the car's collisions with walls or cars, recognised by
 * their shared physic material. Enter picks a side from the contact's local x and bursts 60
 * particles on each side that is flagged. Stay plays or stops the sparks depending on how glancing
 * the contact is. Exit stops both systems and clears the side flags.
 */
using UnityEngine;

public class SparkController : MonoBehaviour {
	public ParticleSystem leftSparkles, rightSparkles;

	bool leftSparklesOn, rightSparklesOn;

	PhysicMaterial wallMaterial;
	PhysicMaterial carMaterial;

	void Start() {
		wallMaterial = ProjectMaterials.physicWalls;
		carMaterial = ProjectMaterials.physicCar;

		StopSparkles();
	}

	void PlaySparkles() {
		if(rightSparklesOn && !rightSparkles.isPlaying) rightSparkles.Play();
		if(leftSparklesOn && !leftSparkles.isPlaying) leftSparkles.Play();
	}

	void ExplodeSparkles() {
		if(rightSparklesOn) rightSparkles.Emit(60);
		if(leftSparklesOn) leftSparkles.Emit(60);
	}

	void StopSparkles() {
		rightSparkles.Stop();
		leftSparkles.Stop();
	}

	void OnCollisionEnter(Collision collInfo) {
		if(collInfo.contacts.Length > 0) {
			PhysicMaterial contactMaterial = collInfo.contacts[0].otherCollider.sharedMaterial;
			if(contactMaterial == wallMaterial || contactMaterial == carMaterial) {
				// Contacts within 0.2 units of the centre on x set no new side, so a head-on first
				// hit bursts only on sides already flagged.
				Vector3 localpoint = transform.InverseTransformPoint(collInfo.contacts[0].point);
				
				if(localpoint.x > 0.2f) {
					rightSparklesOn = true;
				} else if(localpoint.x < -0.2f) {
					leftSparklesOn = true;
				}
				
				ExplodeSparkles();
			}
		}
	}

	void OnCollisionExit(Collision collInfo) {
		// An exit carries no contacts, so the material is read from the collider left.
		PhysicMaterial contactMaterial = collInfo.collider.sharedMaterial;
		if(contactMaterial == wallMaterial || contactMaterial == carMaterial) {
			StopSparkles();
			rightSparklesOn = false;
			leftSparklesOn = false;
		}
	}

	void OnCollisionStay(Collision collInfo) {
		if(collInfo.contacts.Length > 0) {
			PhysicMaterial contactMaterial = collInfo.contacts[0].otherCollider.sharedMaterial;
			if(contactMaterial == wallMaterial || contactMaterial == carMaterial) {
				float factor = 0f;
				if(collInfo.contacts.Length > 0) {
					// The factor is 1 when the contact slides along the surface and 0 when it
					// moves straight into it. Above 0.5 the sparks play, but only on flagged
					// sides.
					factor = 1f - Mathf.Abs(Vector3.Dot(collInfo.contacts[0].normal, collInfo.relativeVelocity.normalized));
				}
				if(factor > 0.5f) {
					PlaySparkles();
				} else {
					StopSparkles();
				}
			}
		}
	}

	void UpdateSparkles(Collision collInfo, float factor = 1) {
		if(collInfo.rigidbody.velocity.sqrMagnitude > 400f) {
			PlaySparkles();
		} else {
			StopSparkles();
		}
	}
}
