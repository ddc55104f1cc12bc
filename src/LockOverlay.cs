using UnityEngine;

/// <summary>
/// Overlay laid over a locked card; Remove is also iTween's oncomplete after the lift animation.
/// </summary>
public class LockOverlay : MonoBehaviour
{
	public void Remove()
	{
		Destroy(gameObject);
	}
}
