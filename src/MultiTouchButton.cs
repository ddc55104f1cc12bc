using UnityEngine;

/// <summary>
/// Sends control's methodToCall when touched.
/// </summary>
public class MultiTouchButton : MultiTouchable
{
	public MonoBehaviour control;
	public string methodToCall;

	public override void OnTouchDown(Vector2 touchPosition)
	{
		control.SendMessage(methodToCall);
	}
}
