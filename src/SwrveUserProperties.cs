using System.Collections.Generic;

public static class SwrveUserProperties
{
	/// <summary>
	/// Counts the upgrades still running too, since it is sent when one starts.
	/// </summary>
	public static void CarUpgraded(CarData car)
	{
		int upgradeCount = car.dtData.GetUpgradeCount(true) + car.nitroData.GetUpgradeCount(true);
		SwrveManager.Instance.ReportUserEvent(new Dictionary<string, string>()
		{
			{ SwrveReporter.GetCarEventName(car) + "_upgrades", upgradeCount.ToString() },
		});
	}

	/// <summary>
	/// The map number is 1-based within its mode, e.g. "beginner3".
	/// </summary>
	public static void MapUnlocked(MapData map)
	{
		SwrveManager.Instance.ReportUserEvent(new Dictionary<string, string>()
		{
			{ "LastUnlockedMap", SwrveReporter.GetModeName(map.parent) + (map.GetIndex() + 1) },
		});
	}
}
