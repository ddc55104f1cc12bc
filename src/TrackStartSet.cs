/*
 * Spawns a start-position prefab by name from TrackLayouts/StartPositions/ at the origin and
 * exposes its start point.
 */
using UnityEngine;

public class TrackStartSet : MonoBehaviour {

	const string startSetDirPath = "TrackLayouts/StartPositions/";
	
	public Transform startPoint;
	
	public static TrackStartSet Create(string prefabName) {
		return CreationHelper.Spawn<TrackStartSet>(startSetDirPath + prefabName, Vector3.zero);
	}
}
