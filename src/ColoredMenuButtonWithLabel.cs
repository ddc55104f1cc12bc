/*
 * A coloured menu button that sets its text label before the base setup.
 */
using UnityEngine;

public class ColoredMenuButtonWithLabel : ColoredMenuButton
{
	public TextMesh labelDisplay;

	public void Set(MonoBehaviour target, string actionName, MenuButtonColor color, string label)
	{
		labelDisplay.text = label;
		Set(target, actionName, color);
	}
}
