/// <summary>
/// Identifies which car stat, such as speed or hit points, is meant.
/// </summary>
public enum CarStatType
{
	MaxSpeed,
	Acceleration,
	NitroSpeed,
	NitroAmount,
	HitPoints
}
