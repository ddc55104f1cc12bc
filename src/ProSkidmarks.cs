using UnityEngine;

/// <summary>
/// Skidmark settings only; this class has no behaviour of its own.
/// </summary>
public class ProSkidmarks : MonoBehaviour {

	public bool loggingEnabled = false; // if enabled will log data used for debugging

	/// <summary>
	/// Per-emitter limit on the number of marks.
	/// </summary>
	public int maxMarks = 128; // maximum number of skidmarks per emitter
	public float markWidth = 0.33f; // width of each skidmark
	public float groundOffset = 0.02f; // height off ground, used to stop skidmark z-sorting problems
	public float minDistance = 0.1f; // minimum distance between skidmarks
}
