// Stands in for the local notifications plugin: it records the requests it gets.
using System;
using System.Collections.Generic;

public static class Notifications
{
	public static int TimesAsked;
	public static readonly List<(DateTime time, string title, string message)> Scheduled = new List<(DateTime, string, string)>();

	public static void AskForNotifs()
	{
		TimesAsked++;
	}

	public static void CreateNotification(DateTime time, string title, string message)
	{
		Scheduled.Add((time, title, message));
	}
}
