/// <summary>
/// The display states that CarDetailsPane derives for a car in GetState.
/// </summary>
public enum CarState
{
	Locked,
	Unlocked,
	Ready,
	Repairable,
	BeingRepaired
}
