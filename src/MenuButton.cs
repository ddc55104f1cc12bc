using UnityEngine;

/// <summary>
/// Calls control's methodToCall when released; ignored while menu input is disabled.
/// </summary>
public class MenuButton : Touchable
{
	public MonoBehaviour control;
	public string methodToCall;

	public override void OnTouchUp()
	{
		if (MenuControl.inputEnabled)
		{
			control.SendMessage(methodToCall);
		}
	}
}
