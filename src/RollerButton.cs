using UnityEngine;

/// <summary>
/// A button on a scroll list item: drags move the list, and a release only clicks if the list did
/// not move.
/// </summary>
public class RollerButton : MenuButton
{
	public Roller roller;

	public override void OnTouchDown()
	{
		base.OnTouchDown();
		roller.OnTouchDown();
	}

	public override void OnTouchDrag()
	{
		roller.OnTouchDrag();
	}

	public override void OnTouchUp()
	{
		if (!roller.WasDragged)
		{
			base.OnTouchUp();
		}
	}
}
