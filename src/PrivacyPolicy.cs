using System;
using UnityEngine;

/// <summary>
/// The privacy notice the Loader shows once the menu has loaded.
/// </summary>
public class PrivacyPolicy : MonoBehaviour
{
	public static event Action<bool> onClosed;

	public void Close()
	{
		gameObject.SetActive(false);
		if (onClosed != null)
		{
			onClosed(true);
		}
	}
}
