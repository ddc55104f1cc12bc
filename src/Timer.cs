using System;
using UnityEngine;

public static class Timer
{
	/// <summary>
	/// Upgrade times: "45s", "3m 05s", "2h 05m".
	/// </summary>
	public static string FormatSeconds(int seconds)
	{
		TimeSpan span = TimeSpan.FromSeconds(Mathf.Max(seconds, 0));
		if (span.TotalHours >= 1)
		{
			return string.Format("{0}h {1:00}m", (int)span.TotalHours, span.Minutes);
		}
		if (span.TotalMinutes >= 1)
		{
			return string.Format("{0}m {1:00}s", span.Minutes, span.Seconds);
		}
		return span.Seconds + "s";
	}

	/// <summary>
	/// Race times: 65.432 seconds gives "1:05.43".
	/// </summary>
	public static string FormatTime(float seconds)
	{
		int hundredths = Mathf.FloorToInt(seconds * 100);
		return string.Format("{0}:{1:00}.{2:00}", hundredths / 6000, hundredths / 100 % 60, hundredths % 100);
	}
}
