/*
 * Sets the car details buttons to match a car state. Each case recolors or shows and hides the
 * same eight buttons, so the result does not depend on the previous state. The repair pulse is
 * stopped first and restarted only for a repairable car.
 */
using UnityEngine;

public class CarDetailsButtons : MonoBehaviour 
{
	public ColoredMenuButton resprayButton;
	public ColoredMenuButton repairButton;
	public ColoredMenuButton upgradesButton;
	public ColoredMenuButton playButton;
	public ColoredMenuButton playTrialButton;
	public ColoredMenuButton skipButton;
	public ColoredMenuButton buyButton;
	public ColoredMenuButton buyButton2;
	public ColoredMenuButton unlockButton;

	public void SetForState(CarState state, string carname, bool isInGarage = false)
	{
		// Stopping up front resets the repair button's color, so leaving Repairable for any other
		// state ends the pulse.
		SpritePulser pulse = repairButton.GetComponent<SpritePulser>();
		pulse.Stop();

		// A state with no case leaves every button as it was, with only the pulse stopped.
		switch (state)
		{
		case CarState.Ready:
			resprayButton.ToggleColor(true);
			repairButton.ToggleColor(false);
			upgradesButton.ToggleColor(true);
			// Play is hidden when the details are shown in the garage, even for a usable car.
			playButton.Toggle(!isInGarage);
			skipButton.Toggle(false);
			buyButton.Toggle(false);
			buyButton2.Toggle(false);
			unlockButton.Toggle(false);
			break;

		case CarState.Repairable:
			resprayButton.ToggleColor(true);
			repairButton.ToggleColor(true);
			pulse.Play();
			upgradesButton.ToggleColor(true);
			playButton.Toggle(!isInGarage);
			skipButton.Toggle(false);
			buyButton.Toggle(false);
			buyButton2.Toggle(false);
			unlockButton.Toggle(false);
			break;

		case CarState.BeingRepaired:
			resprayButton.ToggleColor(true);
			repairButton.ToggleColor(false);
			upgradesButton.ToggleColor(true);
			playButton.Toggle(false);
			skipButton.Toggle(true);
			buyButton.Toggle(false);
			buyButton2.Toggle(false);
			unlockButton.Toggle(false);
			break;

		case CarState.Unlocked:
			resprayButton.ToggleColor(true);
			repairButton.ToggleColor(false);
			upgradesButton.ToggleColor(false);
			playButton.Toggle(false);
			skipButton.Toggle(false);
			buyButton.Toggle(true);
			buyButton2.Toggle(true);
			unlockButton.Toggle(false);
			break;

		case CarState.Locked:
			resprayButton.ToggleColor(true);
			repairButton.ToggleColor(false);
			upgradesButton.ToggleColor(false);
			playButton.Toggle(false);
			skipButton.Toggle(false);
			buyButton.Toggle(false);
			// A locked car shows the unlock button and the second buy button but hides the first.
			buyButton2.Toggle(true);
			unlockButton.Toggle(true);
			break;
		}
	}
}
