using UnityEngine;

/// <summary>
/// Touch calls with the screen position of the pointer, for controls held at the same time.
/// </summary>
public class MultiTouchable : MonoBehaviour
{
	protected void OnMouseDown()
	{
		OnTouchDown(Input.mousePosition);
	}

	protected void OnMouseDrag()
	{
		OnTouchDrag(Input.mousePosition);
	}

	protected void OnMouseUp()
	{
		OnTouchUp();
	}

	public virtual void OnTouchDown(Vector2 touchPosition)
	{
	}

	public virtual void OnTouchDrag(Vector2 touchPosition)
	{
	}

	public virtual void OnTouchUp()
	{
	}
}
