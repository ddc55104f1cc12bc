/// <summary>
/// Drivetrain layouts a car can be given.
/// </summary>
public enum DrivetrainType
{
	RWD,
	FWD,
	AWD
}
