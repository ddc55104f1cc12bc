/// <summary>
/// Selects the info or confirm prefab in PopupManager.CreatePopup.
/// </summary>
public enum PopupType
{
	Info,
	Confirm
}
