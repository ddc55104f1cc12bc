/*
 * A lock overlay spawned under a parent, optionally at a local position, that shows the level
 * needed to unlock.
 */
using UnityEngine;

public class LevelLockOverlay : LockOverlay
{
	public TextMesh levelDisplay;

	public static LevelLockOverlay Create(string prefabPath, Transform parent)
	{
		return CreationHelper.SpawnLocal<LevelLockOverlay>(prefabPath, parent);
	}

	public static LevelLockOverlay Create(string prefabPath, Transform parent, Vector3 position)
	{
		return CreationHelper.SpawnLocal<LevelLockOverlay>(prefabPath, parent, position);
	}

	/// <summary>
	/// For example, a stored level of 4 is shown as "5".
	/// </summary>
	public void SetLevel(int level)
	{
		// Levels are stored zero-based and shown one-based.
		levelDisplay.text = (level + 1).ToString();
	}
}
