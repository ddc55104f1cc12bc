using UnityEngine;

/// <summary>
/// Turns the engine's mouse messages on this object's collider into touch calls.
/// </summary>
public class Touchable : MonoBehaviour
{
	protected void OnMouseDown()
	{
		OnTouchDown();
	}

	protected void OnMouseDrag()
	{
		OnTouchDrag();
	}

	protected void OnMouseUp()
	{
		OnTouchUp();
	}

	public virtual void OnTouchDown()
	{
	}

	public virtual void OnTouchDrag()
	{
	}

	public virtual void OnTouchUp()
	{
	}
}
