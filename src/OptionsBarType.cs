/// <summary>
/// Which setting an options bar adjusts.
/// </summary>
public enum OptionsBarType
{
	Music,
	Sound,
	Gyro
}
