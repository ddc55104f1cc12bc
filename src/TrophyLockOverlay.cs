/*
 * A lock overlay spawned from a prefab that shows the icon SpriteManager gives for a GoalTrophy.
 */
using UnityEngine;

public class TrophyLockOverlay : LockOverlay
{
	public SpriteRenderer trophyDisplay;

	public static TrophyLockOverlay Create(string prefabPath, Transform parent, Vector3 position)
	{
		return CreationHelper.SpawnLocal<TrophyLockOverlay>(prefabPath, parent, position);
	}

	public void SetTrophy(GoalTrophy trophy)
	{
		trophyDisplay.sprite = SpriteManager.Instance.GetTrophyIcon(trophy);
	}
}
