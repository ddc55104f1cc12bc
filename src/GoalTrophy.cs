/// <summary>
/// Trophy tiers for a goal, from none upwards.
/// </summary>
public enum GoalTrophy
{
	None,
	Bronze,
	Silver,
	Gold
}
