/// <summary>
/// Four game modes whose order matters, because boot casts each chapter-row index to a mode and
/// uses the mode's name in its map ids.
/// </summary>
public enum GameMode
{
	Beginner,
	Standard,
	Expert,
	Master
}
