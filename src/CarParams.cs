/// <summary>
/// What a race needs to spawn and tune one car.
/// </summary>
public class CarParams
{
	public string prefabName;
	public string displayName;
	public int upgradeCount;
	public int power;
	public int hitPoints;
	public DrivetrainParams dtParams;
	public NitroParams nitroParams;
}
