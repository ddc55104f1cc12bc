/*
 * Shows the target car's hit points as "current/max" and rewrites the text only when the value has
 * changed.
 */
using UnityEngine;

public class HitpointDisplay : MonoBehaviour {

	public TextMesh display;
	
	private Car target;
	
	private int maxVal;
	/// <summary>
	/// The value -1 makes the first Refresh always write the text.
	/// </summary>
	private int currVal = -1;
	
	public void SetTarget(Car newTarget) {
		target = newTarget;
		InitForTarget();
		Refresh();
	}
	
	public void InitForTarget() {
		maxVal = target.maxHitPoints;
	}
	
	public void Refresh() {
		if(currVal != target.hitPoints) {
			currVal = target.hitPoints;
			display.text = string.Format("{0}/{1}", currVal, maxVal);
		}
	}
}
