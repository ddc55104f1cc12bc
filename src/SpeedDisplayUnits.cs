/// <summary>
/// Units the HUD shows speed in, chosen in Options.
/// </summary>
public enum SpeedDisplayUnits
{
	KPH,
	MPH
}
