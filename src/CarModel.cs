/// <summary>
/// Names the kinds of car body a car can use.
/// </summary>
public enum CarModel
{
	Hatchback,
	Muscle,
	Buggy
}
