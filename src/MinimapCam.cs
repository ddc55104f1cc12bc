/*
 * Minimap camera, spawned from a prefab, that each frame sits height units above its target's
 * position, with the latest one stored in the static field.
 */
using UnityEngine;

public class MinimapCam : MonoBehaviour {
	
	const string prefabPath = "Prefabs/MinimapCam";

	public static MinimapCam instance;

	private Transform tf;
	
	public Transform target;
	
	public float height = 100f;
	
	void Awake() {
		instance = this;
		tf = transform;
	}

	public static void Create() {
		CreationHelper.Spawn<MinimapCam>(prefabPath, Vector3.zero);
	}

	void Update() {
		// target must be set before the first Update runs.
		Vector3 pos = target.position;
		pos.y += height;
		tf.position = pos;
	}
	
	public void SetTarget(Transform target) {
		this.target = target;
	}
}
