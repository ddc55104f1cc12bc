using UnityEngine;

/// <summary>
/// On a moving obstacle; a car hitting it plays its crash sound.
/// </summary>
public class TrackMovingObjectCollider : MonoBehaviour
{
	public AudioSource crashSound;

	public void Crash()
	{
		crashSound.Play();
	}
}
