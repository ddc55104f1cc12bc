/*
 * Gives lazy access to one locally spawned DebugMapData, loaded from a prefab under the persistent
 * anchor.
 */
using UnityEngine;

public class DebugMapData : MapData {
	const string prefabPath = "Prefabs/DebugMapData";
	public static DebugMapData instance;

	public static new DebugMapData Instance {
		get {
			// The object is spawned only while the static field is null, and later reads return
			// the cached object.
			if (instance == null) 
				instance = CreationHelper.SpawnLocal<DebugMapData>(prefabPath, PersistentAnchor.Get());
			return instance;
		}
	}

}
