/// <summary>
/// Race modes; GameController sets up checkpoint and elimination parts based on this value.
/// </summary>
public enum RaceType
{
	Classic,
	Checkpoints,
	Elimination,
	Duel,
	Destruction
}
