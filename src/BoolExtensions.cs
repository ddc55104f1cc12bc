public static class BoolExtensions
{
	/// <summary>
	/// 1 for true, 0 for false, as the save strings store flags.
	/// </summary>
	public static int ToBit(this bool value)
	{
		return value ? 1 : 0;
	}

	public static string ToYesNoString(this bool value)
	{
		return value ? "Yes" : "No";
	}
}
