/// <summary>
/// Colours a menu button can be set to.
/// </summary>
public enum MenuButtonColor
{
	Green,
	Yellow
}
