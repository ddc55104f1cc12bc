// Stands in for the Swrve SDK's SwrveComponent: the MonoBehaviour on the SwrvePrefab that owns the SDK and
// initialises it when it wakes.
using Swrve;
using UnityEngine;

public class SwrveComponent : MonoBehaviour
{
	public static SwrveComponent Instance { get; private set; }

	public SwrveSDK SDK;

	void Awake()
	{
		Instance = this;
		SDK = new SwrveSDK();
		SDK.Init();
	}
}
