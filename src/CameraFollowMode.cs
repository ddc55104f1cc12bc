/// <summary>
/// Camera behaviours chosen in Options and saved there as an integer.
/// </summary>
public enum CameraFollowMode
{
	Normal,
	Immersive
}
