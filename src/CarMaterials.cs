/*
 * Switches every brake-light object on or off together.
 */
using UnityEngine;

public class CarMaterials : MonoBehaviour
{
	public GameObject[] brakeLights;

	public void ToggleLights(bool enable)
	{
		for (int i = 0; i < brakeLights.Length; i++)
		{
			brakeLights[i].SetActive(enable);
		}
	}
}
