/// <summary>
/// How the player steers, saved in Options.
/// </summary>
public enum SteeringMethod
{
	Buttons,
	Tilt
}
