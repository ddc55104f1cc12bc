/*
 * Shows the number of passed checkpoints against the total as "n/total" and updates it through
 * CheckpointSet.CheckpointsChangedEvent.
 */
using UnityEngine;

public class CheckpointDisplay : MonoBehaviour {
	
	public TextMesh display;
	private int checkpointCount;
	
	public void Init(int checkpointCount) {
		
		this.checkpointCount = checkpointCount;
		
		Set(0);
		
		// Each call adds one more handler, so Init should run once per object.
		CheckpointSet.CheckpointsChangedEvent += Set;
	}
	
	void OnDestroy() {
		CheckpointSet.CheckpointsChangedEvent -= Set;
	}
	
	public void Set(int checkpoints) {
		display.text = string.Format("{0}/{1}", checkpoints, checkpointCount);
	}
	
	public void Toggle(bool enable) {
		gameObject.SetActive(enable);
	}
}
