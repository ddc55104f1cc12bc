// Stands in for the Android permission check plugin. The game never asks for permissions at run time, and no device
// grants any here.
public static class AndroidPermissionChecker
{
	public static bool IsPermissionGranted(string permission)
	{
		return false;
	}
}
