/*
 * A Roller that moves along local y, driven by the pointer's vertical screen coordinate.
 */
using UnityEngine;

public class VerticalRoller : Roller
{
	protected override float Position
	{
		get { return tf.localPosition.y; }
		set { tf.SetLocalPositionY(value); }
	}

	protected override float PointerPosition()
	{
		return ToWorld(Input.mousePosition.y);
	}
}
