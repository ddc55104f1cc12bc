/*
 * A lock overlay spawned under a parent that shows a completion percentage; for example, 40 is
 * shown as "40%".
 */
using UnityEngine;

public class CompletionLockOverlay : LockOverlay
{
	public TextMesh completionDisplay;

	public static CompletionLockOverlay Create(string prefabPath, Transform parent)
	{
		return CreationHelper.SpawnLocal<CompletionLockOverlay>(prefabPath, parent);
	}

	public void SetCompletion(int percent)
	{
		completionDisplay.text = percent + "%";
	}
}
