// Stands in for the Android permission check plugin. The game never asks for permissions at run time, so a permission
// counts as granted only once the host or a test adds it to Granted.
using System.Collections.Generic;

public static class AndroidPermissionChecker
{
	public static readonly HashSet<string> Granted = new HashSet<string>();

	public static bool IsPermissionGranted(string permission)
	{
		return Granted.Contains(permission);
	}
}
