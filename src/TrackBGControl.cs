/*
 * Drives a background camera that mirrors the player camera in a scaled copy of the scene. Two
 * track extent points and two background extent points define a scale per axis. Each LateUpdate
 * maps the player camera's world position into background local space, copies its rotation and
 * field of view, and keeps the optional skysphere on the background camera. Init runs on Awake and
 * is retried each LateUpdate until every required reference is assigned.
 */
using UnityEngine;

public class TrackBGControl : MonoBehaviour {
	
	public static TrackBGControl instance;

	public Transform trackExtent1;
	public Transform trackExtent2;
	
	private Vector3 trackExtent1Pos;
	private Vector3 trackExtent2Pos;
	
	public Transform extent1;
	public Transform extent2;
	
	private Vector3 extent1Pos;
	private Vector3 extent2Pos;
	
	private Vector3 trackSize;
	private Vector3 size;

	private Vector3 totalSize;

	public Camera playerCamera;
	private Transform playerCameraTransform;
	
	public Camera bgCamera;
	private Transform bgCameraTransform;

	public Transform skysphere;

	private bool initialized;

	void Awake() {
		Init();
	}

	void Init() {

		instance = this;
		
		// While any reference is missing, initialized stays false and nothing is computed.
		if(!trackExtent1 || !trackExtent2 || !extent1 || !extent2 || !playerCamera || !bgCamera) {
			return;
		}
		
		trackExtent1Pos = trackExtent1.position;
		trackExtent2Pos = trackExtent2.position;
		
		trackSize = trackExtent2Pos - trackExtent1Pos;
		
		extent1Pos = extent1.localPosition;
		extent2Pos = extent2.localPosition;
		
		size = extent2Pos - extent1Pos;
		
		playerCameraTransform = playerCamera.transform;
		bgCameraTransform = bgCamera.transform;
		
		trackSize = ProcessSize(trackSize);
		size = ProcessSize(size);

		// For example, track extents 200 apart on x and background extents 2 apart give a factor
		// of 0.01 on x.
		totalSize = new Vector3(size.x / trackSize.x, size.y / trackSize.y, size.z / trackSize.z);
		
		initialized = true;
	}
	
	public void SetPlayerCamera(Camera cam) {
		playerCamera = cam;
		playerCameraTransform = playerCamera.transform;
	}
	
	void LateUpdate() {

		// The frame that succeeds in initializing still skips the camera update.
		if(!initialized) {
			Init();
			return;
		}
		
		bgCameraTransform.localPosition = ProcessPosition(playerCameraTransform.position);
		bgCameraTransform.rotation = playerCameraTransform.rotation;
		bgCamera.fieldOfView = playerCamera.fieldOfView;
		
		if(skysphere) {
			skysphere.localPosition = bgCameraTransform.localPosition;
		}
	}
	
	/// <summary>
	/// An axis of zero length becomes 1, which keeps the division in Init finite.
	/// </summary>
	Vector3 ProcessSize(Vector3 size) {
		var processedSize = size;
		if(Mathf.Approximately(processedSize.x, 0f)) {
			processedSize.x = 1;
		}
		if(Mathf.Approximately(processedSize.y, 0f)) {
			processedSize.y = 1;
		}
		if(Mathf.Approximately(processedSize.z, 0f)) {
			processedSize.z = 1;
		}
		
		return processedSize;
	}
	
	Vector3 ProcessPosition(Vector3 position) {
		var localPos = position - trackExtent1Pos;

		// A camera 50 units past trackExtent1 on x, with a factor of 0.01, lands 0.5 units past
		// extent1.
		var movedPos = new Vector3(localPos.x * totalSize.x, localPos.y * totalSize.y, localPos.z * totalSize.z);
		
		return movedPos + extent1Pos;
	}
}
