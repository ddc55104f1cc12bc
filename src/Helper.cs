using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Helper
{
	/// <summary>
	/// Groups thousands with spaces, for example 12 500.
	/// </summary>
	public static readonly NumberFormatInfo numberFormatter = CreateNumberFormatter();

	static NumberFormatInfo CreateNumberFormatter()
	{
		NumberFormatInfo formatter = NumberFormatInfo.InvariantInfo.Clone() as NumberFormatInfo;
		formatter.NumberGroupSeparator = " ";
		return formatter;
	}

	/// <summary>
	/// "100;50;20" gives {100, 50, 20}. A part that is not a number throws.
	/// </summary>
	public static int[] ParseStringToIntArray(string text, char separator)
	{
		string[] parts = text.Split(separator);
		int[] result = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			result[i] = int.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
		}
		return result;
	}

	/// <summary>
	/// One flag a character: "101" gives {true, false, true}.
	/// </summary>
	public static bool[] ParseStringToBoolArray(string text)
	{
		bool[] result = new bool[text.Length];
		for (int i = 0; i < text.Length; i++)
		{
			result[i] = text[i] == '1';
		}
		return result;
	}

	/// <summary>
	/// The numbers from start up to, but not including, end.
	/// </summary>
	public static List<int> GetOrderedIntList(int start, int end)
	{
		List<int> result = new List<int>();
		for (int i = start; i < end; i++)
		{
			result.Add(i);
		}
		return result;
	}

	/// <summary>
	/// Where the value lies between min (0) and max (1); not clamped, and NaN or infinite when
	/// min equals max.
	/// </summary>
	public static float ProgressWithinBounds(float value, float min, float max)
	{
		return (value - min) / (max - min);
	}

	/// <summary>
	/// "05:09" below an hour, "2:05:09" from an hour up.
	/// </summary>
	public static string SecondsToTimeString(int seconds)
	{
		TimeSpan span = TimeSpan.FromSeconds(Mathf.Max(seconds, 0));
		if (span.TotalHours >= 1)
		{
			return string.Format("{0}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
		}
		return string.Format("{0:00}:{1:00}", span.Minutes, span.Seconds);
	}

	/// <summary>
	/// "47h 05m 09s", for offers that run for hours.
	/// </summary>
	public static string SecondsToTimeStringAlt(int seconds)
	{
		TimeSpan span = TimeSpan.FromSeconds(Mathf.Max(seconds, 0));
		return string.Format("{0}h {1:00}m {2:00}s", (int)span.TotalHours, span.Minutes, span.Seconds);
	}
}
