// Stands in for the Unity engine: the plain physics (rigidbody integration, box raycasts, wheel ground checks).
using System;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	public struct LayerMask
	{
		// The layers the game names: Unity's default layer, then the project's own from layer 8.
		static readonly string[] names = { "Default", null, null, null, null, null, null, null, "Track", "TrackWalls" };

		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(names, layerName);
		}
	}

	public class PhysicMaterial : Object
	{
		public PhysicMaterial(string name)
		{
			this.name = name;
		}
	}

	public class Collider : Component
	{
		public PhysicMaterial sharedMaterial;
		public bool isTrigger;

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null)
					{
						return rb;
					}
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>Ray against this oriented box; no hit from inside.</summary>
		internal bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Transform tf = transform;
			Vector3 o = tf.InverseTransformPoint(origin) - center;
			Vector3 d = tf.InverseTransformPoint(origin + direction.normalized) - tf.InverseTransformPoint(origin);
			Vector3 half = size * 0.5f;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			int axis = -1;
			float sign = 0;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
				float di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float hi = Math.Abs(i == 0 ? half.x : i == 1 ? half.y : half.z);
				if (Math.Abs(di) < 1E-9f)
				{
					if (oi < -hi || oi > hi)
					{
						return false;
					}
					continue;
				}
				float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
				float s = -1f;
				if (t1 > t2)
				{
					float tmp = t1;
					t1 = t2;
					t2 = tmp;
					s = 1f;
				}
				if (t1 > tMin)
				{
					tMin = t1;
					axis = i;
					sign = s;
				}
				tMax = Math.Min(tMax, t2);
			}
			if (axis < 0 || tMin > tMax || tMin < 0)
			{
				return false;
			}
			Vector3 local = o + d * tMin;
			Vector3 point = tf.TransformPoint(local + center);
			float distance = (point - origin).magnitude;
			if (distance > maxDistance)
			{
				return false;
			}
			Vector3 n = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
			Vector3 scale = tf.localScale;
			n = new Vector3(n.x / scale.x, n.y / scale.y, n.z / scale.z);
			hit = new RaycastHit { point = point, normal = tf.TransformDirection(n).normalized, distance = distance, collider = this };
			return true;
		}
	}

	public class MeshCollider : Collider
	{
	}

	public class WheelCollider : Collider
	{
		public float radius = 0.5f;
		public float suspensionDistance = 0.3f;

		public bool isGrounded
		{
			get
			{
				WheelHit hit;
				return GetGroundHit(out hit);
			}
		}

		/// <summary>A ray down from the wheel centre over radius + suspensionDistance, ignoring its own body.</summary>
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = default(WheelHit);
			if (!gameObject.activeInHierarchy)
			{
				return false;
			}
			RaycastHit rh;
			if (!Physics.Cast(transform.position, -transform.up, radius + suspensionDistance, -1, attachedRigidbody, out rh))
			{
				return false;
			}
			hit = new WheelHit { point = rh.point, normal = rh.normal, collider = rh.collider };
			return true;
		}
	}

	public struct WheelHit
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider collider;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	/// <summary>Values of a collision, filled by the host or a test and delivered with EngineHost.Collide.</summary>
	public class Collision
	{
		public ContactPoint[] contacts = new ContactPoint[0];
		public Vector3 relativeVelocity;
		public Rigidbody rigidbody;
		public Collider collider;
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider thisCollider;
		public Collider otherCollider;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		Vector3 pendingVelocity;
		Vector3 pendingAngular;
		const float AngularDrag = 0.05f;
		const float MaxAngularVelocity = 7f;

		public Vector3 position
		{
			get { return transform.position; }
		}

		/// <summary>Volume-weighted centre of the body's box colliders, in the body's local space.</summary>
		public Vector3 centerOfMass
		{
			get
			{
				Vector3 sum = Vector3.zero;
				float total = 0f;
				foreach (BoxCollider box in GetComponentsInChildren<BoxCollider>())
				{
					if (box.isTrigger || box.attachedRigidbody != this)
					{
						continue;
					}
					Vector3 s = Vector3.Scale(box.size, box.transform.localScale);
					float v = Math.Abs(s.x * s.y * s.z);
					sum += transform.InverseTransformPoint(box.transform.TransformPoint(box.center)) * v;
					total += v;
				}
				return total > 0f ? sum / total : Vector3.zero;
			}
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			pendingVelocity += Change(force, mode);
		}

		public void AddRelativeTorque(float x, float y, float z, ForceMode mode)
		{
			// The torque goes through Change, so it is divided only by mass. Unity instead turns a
			// torque into angular velocity through the body's inertia tensor.
			pendingAngular += Change(transform.rotation * new Vector3(x, y, z), mode);
		}

		Vector3 Change(Vector3 f, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force:
					return f * (Time.fixedDeltaTime / mass);
				case ForceMode.Acceleration:
					return f * Time.fixedDeltaTime;
				case ForceMode.Impulse:
					return f / mass;
				default:
					return f;
			}
		}

		/// <summary>One fixed step: forces, wheel ground support, then position and rotation.</summary>
		internal void Step(float dt)
		{
			// Neither Physics.gravity nor drag on linear velocity is ever added to a body here. In
			// Unity, a rigidbody with useGravity, which is on by default, falls by gravity on each
			// step.
			velocity += pendingVelocity;
			angularVelocity += pendingAngular;
			pendingVelocity = Vector3.zero;
			pendingAngular = Vector3.zero;
			angularVelocity *= Mathf.Clamp01(1f - AngularDrag * dt);
			if (angularVelocity.magnitude > MaxAngularVelocity)
			{
				angularVelocity = angularVelocity.normalized * MaxAngularVelocity;
			}
			WheelCollider[] wheels = GetComponentsInChildren<WheelCollider>();
			foreach (WheelCollider w in wheels)
			{
				WheelHit hit;
				if (w.attachedRigidbody == this && w.GetGroundHit(out hit))
				{
					float into = Vector3.Dot(velocity, hit.normal);
					if (into < 0f)
					{
						velocity -= hit.normal * into;
					}
				}
			}
			Transform tf = transform;
			// The body moves by its velocity with no collision response, unlike Unity, where
			// colliders stop it. The ground is met only through the wheel checks above and the
			// lift below.
			tf.position = tf.position + velocity * dt;
			float angularSpeed = angularVelocity.magnitude;
			if (angularSpeed > 0f)
			{
				tf.rotation = Quaternion.AngleAxis(angularSpeed * dt * 180f / Mathf.PI, angularVelocity / angularSpeed) * tf.rotation;
			}
			// Lift the body so no wheel sits lower than its rest point (half the suspension travel).
			Vector3 lift = Vector3.zero;
			foreach (WheelCollider w in wheels)
			{
				WheelHit hit;
				if (w.attachedRigidbody == this && w.GetGroundHit(out hit))
				{
					float rest = w.radius + w.suspensionDistance * 0.5f;
					float dist = Vector3.Dot(w.transform.position - hit.point, hit.normal);
					if (rest - dist > Vector3.Dot(lift, hit.normal))
					{
						lift = hit.normal * (rest - dist);
					}
				}
			}
			tf.position = tf.position + lift;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		internal static void Reset()
		{
			gravity = new Vector3(0, -9.81f, 0);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Cast(origin, direction, maxDistance, layerMask, null, out hitInfo);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			RaycastHit hit;
			return Cast(origin, direction, maxDistance, layerMask, null, out hit);
		}

		/// <summary>Nearest hit on an active BoxCollider in the mask; triggers count only for plain raycasts.</summary>
		internal static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, Rigidbody exclude, out RaycastHit hitInfo)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (GameObject go in EngineHost.objects)
			{
				if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components)
				{
					RaycastHit hit;
					// Only BoxCollider components are tested, so a ray passes through a
					// MeshCollider or WheelCollider. Unity's raycasts hit those colliders too.
					if (c is BoxCollider box && !(exclude != null && (box.isTrigger || box.attachedRigidbody == exclude))
						&& box.Raycast(origin, direction, maxDistance, out hit) && (!found || hit.distance < hitInfo.distance))
					{
						hitInfo = hit;
						found = true;
					}
				}
			}
			return found;
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			IgnoreCollision(collider1, collider2, true);
		}

		/// <summary>Nothing to do: no collision is detected here, the host or a test delivers each one.</summary>
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
		}

		internal static void Step(float dt)
		{
			foreach (GameObject go in EngineHost.objects.ToArray())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				Rigidbody rb = go.GetComponent<Rigidbody>();
				if (rb != null)
				{
					rb.Step(dt);
				}
			}
		}
	}
}
