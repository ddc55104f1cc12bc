using UnityEngine;

public static class Device
{
	/// <summary>
	/// Half the height of the menu view, in world units.
	/// </summary>
	public const float UIRange = 1f;

	public static bool CanTilt()
	{
		// A device with an accelerometer always reports gravity.
		return Input.acceleration != Vector3.zero;
	}

	public static bool IsConnected()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
}
