/// <summary>
/// Game-wide set-up, run by the Loader once content is loaded.
/// </summary>
public static class Global
{
	public static void Init()
	{
		PlayerData.Load();
		Options.Load();
		EscapeButtonHandler.Init();
		CreationHelper.SpawnScriptInstance<AdManager>(PersistentAnchor.Get());
		CreationHelper.SpawnScriptInstance<InstantVideo>(PersistentAnchor.Get());
	}

	public static void LateInit()
	{
		StoreManager.Init();
	}
}
