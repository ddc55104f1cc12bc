/// <summary>
/// Kinds of goal a map can set.
/// </summary>
public enum GoalType
{
	Position,
	Checkpoints,
	DuelWin
}
