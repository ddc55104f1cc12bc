/// <summary>
/// Readiness outcomes for a car, including an error result.
/// </summary>
public enum CarReadyStatus
{
	Ready,
	NotReady,
	Locked,
	Error
}
