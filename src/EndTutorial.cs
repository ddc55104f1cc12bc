using UnityEngine;

/// <summary>
/// Touch button that starts the race after the tutorial and then hides itself.
/// </summary>
public class EndTutorial : MultiTouchButton
{
	public GameController gameController;
	
	public override void OnTouchDown (Vector2 position)
	{
		// The race starts before this button hides itself.
		gameController.StartRaceAfterTutorial();
		gameObject.SetActive(false);
	}
}
