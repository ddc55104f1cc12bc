/*
 * Sets per-layer camera culling distances, replacing entries below 1 with the far clip plane.
 */
using UnityEngine;

public class CameraCullingDistanceAdjuster : MonoBehaviour
{
	public float[] cullingDistances;

	private void Awake () {
		Camera cam = GetComponent<Camera> ();
		for (int i = 0; i < cullingDistances.Length; i++) {
			if (cullingDistances [i] < 1) {
				cullingDistances [i] = cam.farClipPlane;
			}
		}
		cam.layerCullDistances = cullingDistances;
	}
}
