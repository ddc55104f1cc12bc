/*
 * Holds the player's settings in static fields shared across the game. Load reads each setting
 * from PlayerPrefs with a default. Save writes them all and flushes; nothing is saved when a field
 * changes on its own. Music volume goes through a property, so its listeners hear of every change,
 * including the one Load makes.
 */
using System;
using UnityEngine;

/// <summary>
/// Player settings, kept in PlayerPrefs by Save and read back by Load.
/// </summary>
public static class Options
{
	public static event Action MusicVolumeChangedEvent;

	public static CameraFollowMode CameraMode;
	public static SteeringMethod SteeringMethod;
	public static SpeedDisplayUnits SpeedUnits;
	public static float SoundVolume;
	public static float GyroSensitivity;
	static float musicVolume;

	public static float MusicVolume
	{
		get { return musicVolume; }
		set
		{
			musicVolume = value;
			if (MusicVolumeChangedEvent != null)
			{
				MusicVolumeChangedEvent();
			}
		}
	}

	public static void Load()
	{
		// Enums are stored as integers, so reordering their values changes what existing saved
		// settings mean.
		CameraMode = (CameraFollowMode)PlayerPrefs.GetInt("OptionsCameraMode", (int)CameraFollowMode.Normal);
		// Steering defaults to tilt when the device can tilt, otherwise to buttons; a saved choice
		// always wins.
		SteeringMethod = (SteeringMethod)PlayerPrefs.GetInt("OptionsSteering", (int)(Device.CanTilt() ? SteeringMethod.Tilt : SteeringMethod.Buttons));
		SpeedUnits = (SpeedDisplayUnits)PlayerPrefs.GetInt("OptionsSpeedUnits", (int)SpeedDisplayUnits.KPH);
		SoundVolume = PlayerPrefs.GetFloat("OptionsSoundVolume", 1f);
		GyroSensitivity = PlayerPrefs.GetFloat("OptionsGyroSensitivity", 1f);
		MusicVolume = PlayerPrefs.GetFloat("OptionsMusicVolume", 1f);
	}

	public static void Save()
	{
		PlayerPrefs.SetInt("OptionsCameraMode", (int)CameraMode);
		PlayerPrefs.SetInt("OptionsSteering", (int)SteeringMethod);
		PlayerPrefs.SetInt("OptionsSpeedUnits", (int)SpeedUnits);
		PlayerPrefs.SetFloat("OptionsSoundVolume", SoundVolume);
		PlayerPrefs.SetFloat("OptionsGyroSensitivity", GyroSensitivity);
		PlayerPrefs.SetFloat("OptionsMusicVolume", MusicVolume);
		PlayerPrefs.Save();
	}
}
