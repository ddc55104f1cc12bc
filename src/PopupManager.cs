/*
 * Creates the game's popups from prefabs under Resources and sets their callbacks and texts.
 * Nothing is returned, so callers react only through the callbacks they pass. Each method chooses
 * a prefab, calls Init with the actions and then sets the strings.
 */
using System;
using UnityEngine;

/// <summary>
/// Spawns the popups; each registers itself for the escape button in Init.
/// </summary>
public static class PopupManager
{
	const string infoPrefabPath = "Prefabs/InfoPopup";
	const string confirmPrefabPath = "Prefabs/ConfirmPopup";
	const string spendPrefabPath = "Prefabs/SpendPopup";
	const string insufficientFundsPrefabPath = "Prefabs/InsufficientFundsPopup";
	const string raterPrefabPath = "Prefabs/RaterPopup";

	public static void CreatePopup(PopupType type, Action confirmAction, Action closeAction, string label, string body)
	{
		// Any type other than Info uses the confirm prefab.
		Popup popup = CreationHelper.Spawn<Popup>(type == PopupType.Info ? infoPrefabPath : confirmPrefabPath);
		popup.Init(confirmAction, closeAction);
		popup.SetStrings(label, body);
	}

	public static void CreateSpendConfirmPopup(Price price, Action confirmAction, Action closeAction, string label, string body, string actionName)
	{
		SpendPopup popup = CreationHelper.Spawn<SpendPopup>(spendPrefabPath);
		popup.Init(confirmAction, closeAction);
		popup.SetStrings(label, body);
		// actionName labels the spend action, such as "BUY" from CarDetailsPane.
		popup.SetPrice(price, actionName);
	}

	public static void CreateInsufficientFundsPopup(Price price, string customEvent = null)
	{
		CreationHelper.Spawn<InsufficientFundsPopup>(insufficientFundsPrefabPath).Init(price, customEvent);
	}

	/// <summary>
	/// Escape counts as the back choice.
	/// </summary>
	public static void CreateRaterPopup(Action lowAction, Action midAction, Action highAction, Action backAction, string label, string body)
	{
		RaterPopup popup = CreationHelper.Spawn<RaterPopup>(raterPrefabPath);
		popup.Choose1 = lowAction;
		popup.Choose2 = midAction;
		popup.Choose3 = highAction;
		popup.Back = backAction;
		// No confirm action is passed; the back action also serves as the close action, and the
		// three choices are set as properties.
		popup.Init(null, backAction);
		popup.SetStrings(label, body);
	}
}
