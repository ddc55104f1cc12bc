/// <summary>
/// Identifies an achievement; its name forms the save key, e.g. AchievementFirstGoldTrophy.
/// </summary>
public enum AchievementID
{
	FirstGoldTrophy,
	ThreeGoldTrophies,
	FirstCleanRace,
	ThreeCleanRaces
}
