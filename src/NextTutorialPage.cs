/*
 * Touch button that shows the next tutorial page and hides this one.
 */
using UnityEngine;

public class NextTutorialPage : MultiTouchButton
{
	public GameObject NextPage;
	
	public override void OnTouchDown (Vector2 position)
	{
		NextPage.SetActive(true);
		gameObject.SetActive(false);
	}
}
