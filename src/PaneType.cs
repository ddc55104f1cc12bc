/// <summary>
/// Identifies the menu panes.
/// </summary>
public enum PaneType
{
	Main,
	Garage,
	CarDetails,
	ChooseMode,
	ChooseMap,
	Rewards,
	Results,
	Shop,
	Achievements,
	Options
}
