/*
 * Shows a car as flashing while it waits to return to its normal collision layer, and only moves
 * it back once nothing else is overlapping it. It adds a trigger box and counts how many layer-30
 * objects are inside it. PulseStart starts a chain of Invoke calls that switches the child mesh
 * renderers and the scene projector on and off every half second. Four seconds later it begins the
 * overlap check. When the check finds the trigger clear, it restores layer 30 on the child mesh
 * collider's object, stops the flashing and destroys this component; otherwise it checks again
 * every second.
 */
using UnityEngine;

public class AfterRestartCheck : MonoBehaviour {
	public bool stop = false;

	MeshRenderer[] meshes;
	Projector projector;

	bool isCol = false;

	GameObject carToChange;

	BoxCollider col;
	/// <summary>
	/// Count of layer-30 colliders inside the trigger. Enter raises it and exit lowers it; it is
	/// clamped at zero so an unmatched exit cannot leave it negative.
	/// </summary>
	public int trigCnt = 0;


	void Awake () {

		col = gameObject.AddComponent<BoxCollider> ();
		col.isTrigger = true;
		col.size = new Vector3 (3, 1, 6);
		col.center = new Vector3 (0.0f, 0.2f, 0.0f);

		meshes = gameObject.GetComponentsInChildren<MeshRenderer> ();
		projector = FindObjectOfType<Projector> ();

		carToChange = gameObject.GetComponentInChildren<MeshCollider>().gameObject;
	}

	void OnTriggerEnter( Collider other )
	{

		if (other.gameObject.layer == 30)
		{

			// Colliders on this same game object are not counted.
			if (other.gameObject != this.gameObject)
			{
				isCol = true;
				trigCnt++;
			}

		}
	}

	void OnTriggerExit( Collider other )
	{
		if (other.gameObject.layer == 30)
		{
			if( other.gameObject != this.gameObject )
			{
				trigCnt--;
				if( trigCnt <= 0 )
				{
					trigCnt = 0;
					isCol = false;
				}
			}
		}
	}
	void Update()
	{
		// Keeps isCol in step with the count each frame, clearing both once the count is zero or
		// below.
		if( trigCnt <= 0 )
		{
			trigCnt = 0;
			isCol = false;
		}
	}

	void ChangeCarLayerBack()
	{
		PerformLayerChange();
	}

	public void ChangeCarLayerBack( GameObject carToChange )
	{
		// Looks up the child mesh collider's object and stores it when found, then runs the same
		// check as the timed callback.
		carToChange = gameObject.GetComponentInChildren<MeshCollider>().gameObject;

		if( carToChange != null )
			this.carToChange = carToChange;
		PerformLayerChange();
	}

	public void PulseStart () {
		stop = false;
		meshes = gameObject.GetComponentsInChildren<MeshRenderer> ();
		projector = FindObjectOfType<Projector> ();

		if (meshes != null && meshes.Length > 0) {
			PulseOff ();
		}
		// The first overlap check runs four seconds after flashing begins.
		Invoke ("ChangeCarLayerBack",4.0f);
	}

	public void PulseStop()
	{
		CancelInvoke ("PulseOff");
		CancelInvoke ("PulseOn");
		CancelInvoke ("ChangeCarLayerBack");

		// Leaves the meshes and projector visible after the pending flash and check callbacks are
		// cancelled.
		for (int i = 0; i < meshes.Length; i++) 
			meshes [i].enabled = true;

		if (projector != null) {
			projector.enabled = true;
		}
		Destroy (col);
		carToChange.gameObject.GetComponentInChildren<MeshCollider>().gameObject.layer = 30;
		stop = true;
	}

	void PerformLayerChange()
	{
		// While something still overlaps, the change is postponed and retried one second later, so
		// it can keep polling until the space is clear.
		if (!isCol)
		{
			Destroy (col);
			carToChange.gameObject.GetComponentInChildren<MeshCollider>().gameObject.layer = 30;
			stop = true;
			PulseStop ();

			Destroy( this );
		}
		else
		{
			Invoke ("ChangeCarLayerBack",1.0f);
		}
	}

	void PulseOn()
	{
		if (meshes == null || meshes.Length == 0) {
			meshes = gameObject.GetComponentsInChildren<MeshRenderer> ();
			projector = FindObjectOfType<Projector> ();
		}

		for (int i = 0; i < meshes.Length; i++)
			meshes[i].enabled = true;

		if (projector != null) {
			projector.enabled = true;
		}
		// With stop set, PulseOn schedules itself again rather than PulseOff, so the meshes stay
		// visible while the loop keeps running.
		if( !stop )
			Invoke ("PulseOff", 0.5f);
		else
			Invoke ("PulseOn", 0.5f);
	}

	void PulseOff()
	{
		if (meshes == null || meshes.Length == 0) {
			meshes = gameObject.GetComponentsInChildren<MeshRenderer> ();
			projector = FindObjectOfType<Projector> ();
		}
		for (int i = 0; i < meshes.Length; i++)
			meshes[i].enabled = false;

		if (projector != null) {
			projector.enabled = false;
		}

		if( !stop )		
			Invoke ("PulseOn", 0.5f);
		else
			Invoke ("PulseOn", 0.5f);

		
	}
}
