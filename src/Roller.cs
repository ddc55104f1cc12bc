using UnityEngine;

/// <summary>
/// Drags tf sideways between start and end; its buttons pass their touches on to it.
/// </summary>
public class Roller : Touchable
{
	public Transform tf;
	public float start;
	public float end;
	const float dragThreshold = 0.05f;
	float touchStart;
	float positionAtTouch;

	/// <summary>
	/// True once the current touch has moved the list, so a button under it does not click.
	/// </summary>
	public bool WasDragged { get; private set; }

	protected virtual float Position
	{
		get { return tf.localPosition.x; }
		set { tf.SetLocalPositionX(value); }
	}

	protected virtual float PointerPosition()
	{
		return ToWorld(Input.mousePosition.x);
	}

	protected float ToWorld(float pixels)
	{
		return pixels / Screen.height * 2f * Device.UIRange;
	}

	public virtual void Init()
	{
		MoveToStart();
	}

	public override void OnTouchDown()
	{
		touchStart = PointerPosition();
		positionAtTouch = Position;
		WasDragged = false;
	}

	public override void OnTouchDrag()
	{
		float delta = PointerPosition() - touchStart;
		if (Mathf.Abs(delta) > dragThreshold)
		{
			WasDragged = true;
		}
		Position = Mathf.Clamp(positionAtTouch + delta, Mathf.Min(start, end), Mathf.Max(start, end));
	}

	public void MoveToStart()
	{
		Position = start;
	}

	public void MoveToEnd()
	{
		Position = end;
	}
}
