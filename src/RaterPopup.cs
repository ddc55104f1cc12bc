/*
 * A popup with three choices. Each choice runs its callback if one is set, then closes.
 */
using UnityEngine;

public class RaterPopup : Popup 
{
	public System.Action Choose1;
	public System.Action Choose2;
	public System.Action Choose3;
	public System.Action Back;

	private void LowAction()
	{
		if (Choose1!=null) Choose1();
		Close();
	}

	private void midAction()
	{
		if (Choose2!=null) Choose2();
		Close();
	}

	private void HighAction()
	{
		if (Choose3!=null) 
		{
			Choose3();
		}
		Close();
	}
}
