/*
 * Long menu button whose underlay sprite comes from SpriteManager for the stored colour, or is a
 * gray sprite while colour is toggled off. Set wires the target, method name and colour and
 * activates the object; SetAction and SetDisplay change only one side.
 */
using UnityEngine;

public class ColoredMenuButton : MenuButton
{
	public SpriteRenderer underlay;
	public MenuButtonColor currentColor;

	public void Set(MonoBehaviour target, string actionName, MenuButtonColor color)
	{
		control = target;
		methodToCall = actionName;
		currentColor = color;
		RefreshColor();
		gameObject.SetActive(true);
	}

	public void SetAction(MonoBehaviour target, string actionName)
	{
		control = target;
		methodToCall = actionName;
	}

	public void SetDisplay(MenuButtonColor color)
	{
		currentColor = color;
		RefreshColor();
	}

	void RefreshColor()
	{
		underlay.sprite = SpriteManager.Instance.GetLongButton(currentColor);
	}

	public void ToggleColor(bool enable)
	{
		if (enable)
		{
			RefreshColor();
		}
		else
		{
			underlay.sprite = SpriteManager.Instance.menuButtonLongGray;
		}
	}

	public void Toggle(bool enable)
	{
		gameObject.SetActive(enable);
	}

	public override void OnTouchDown()
	{
		base.OnTouchDown();
		// The underlay turns 180 degrees while pressed; losing focus also resets it, so a press
		// cut off before touch-up does not leave it turned.
		underlay.transform.SetLocalEulerZ(180);
	}

	public override void OnTouchUp()
	{
		base.OnTouchUp();
		underlay.transform.SetLocalEulerZ(0);
	}

	void OnApplicationFocus(bool regainedFocus)
	{
		if (!regainedFocus)
		{
			underlay.transform.SetLocalEulerZ(0);
		}
	}
}
