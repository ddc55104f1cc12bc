/*
 * Points every roller button in this list item at the given roller.
 */
using UnityEngine;

public class ScrollListItem : MonoBehaviour 
{
	public RollerButton[] scrollListButtons;

	public void InitButtons(Roller roller)
	{
		for (int i=0; i<scrollListButtons.Length; i++)
		{
			scrollListButtons[i].roller = roller;
		}
	}
}
