using MIVEFEN.Rater.Standard;
using MIVEFEN.Rater.Controller;
using MIVEFEN.Rater;
using UnityEngine;

/// <summary>
/// Feeds session counters to the rater and routes its answers to the game's popups.
/// </summary>
public class StandardRater : StandardRaterBase<StandardRater>
{
	private string[] triggers = new string[] {"show_apprater_1", "show_apprater_2", "show_apprater_3"};

	/*
	 * To use the rater, simply call the below method when appropriate - we suggest on first victory and on exit from the game.
	 * Note that the "0" passed in should correspond to the position in the "triggers" string array.
	 * */
	public static void TryShowing(int zone)
	{
		StandardRater.Instance.Show(StandardRater.Instance.triggers[zone]);
	}

	public override void Init()
	{
		//optional - passes the rater all the data it needs
		Init(() => SessionInfo.Session,
			 () => SessionInfo.GameCounter,
			 () => SessionInfo.GameBalance,
			 () => SessionInfo.WonInARow,
			 () => CanShowRaterWindow(),
			 () => ShowRaterWindow());

		//optional - if you capture analytics, you can set up this data here
		SetAnalyticsAction(SendReport);
	}

	/*
	 * To use the Rater, hook this into the function that opens the rater UI element. Starting out, you can show an EtceteraAndroid dialog
	 * or a simple NGUI dialog - the most common action is to take the player your applications Google Play page.
	 * */
	void ShowRaterWindow()
	{
		// prevent video from showing over the Rater popup
		if (InstantVideo.instance != null)
		{
			// Every exit path of the popup must re-enable InstantVideo, or video stays blocked
			// after the rater closes.
			InstantVideo.instance.SetCanShow(false);
		}

		PopupManager.CreateRaterPopup(
			() => NoActionOverride(),
			() => MidActionOverride(), 
			() => HighActionOverride(),
			() => NoActionOverride(),
			"Rater",
			"How would you rate the game?");
	}

	private void NoActionOverride()
	{
		NoAction();

		if (InstantVideo.instance != null)
		{
			InstantVideo.instance.SetCanShow(true);
		}
	}

	private void HighActionOverride()
	{
		HighAction();

		if (InstantVideo.instance != null)
		{
			InstantVideo.instance.SetCanShow(true);
		}
	}

	/// <summary>
	/// Video is re-enabled only when the thanks popup is confirmed, not when the rating is
	/// recorded.
	/// </summary>
	private void MidActionOverride()
	{
		PopupManager.CreatePopup(PopupType.Info,
			() => ThanksConfirm(),
			() => ThanksConfirm(),
			"Rater",
			"Thanks!");

		LowAction();
	}

	private void ThanksConfirm()
	{
		if (InstantVideo.instance != null)
		{
			InstantVideo.instance.SetCanShow(true);
		}
	}

	/*
	 * To use the Rater, hook this into the function that opens the rater UI element. It returns a boolean saying whether it is possible to
	 * open the Rater UI at this time (eg, if an opening screen is running, you may want to wait and try again later).
	 * */
	private bool CanShowRaterWindow()
	{
		return true;
	}

	private void SendReport(string action, string category)
	{
	}

	// EXAMPLE
	// simply drop this in an VGUICameraAwakeScript in the main start scene, so it will be activated when the start scene starts.
	// This script simply lets you debug what is going on and see changes as they occur - not something to ship with.
	public void DrawDebugGUI()
	{
		// Only filled when "show" is pressed, and it is reset on every GUI pass, so it shows for
		// one pass only.
		string canShow = string.Empty;

		int buttonWidthTwo = Screen.width / 17;
		int buttonHeight = Screen.height / 10;

		GUILayout.BeginArea(new Rect(100,Screen.height/6f, 4 * buttonWidthTwo, Screen.height));
		GUILayout.BeginHorizontal();
		GUILayout.Label(SessionInfo.Session.ToString());
		GUILayout.Label(SessionInfo.GameCounter.ToString());
		GUILayout.Label(SessionInfo.GameBalance.ToString());
		GUILayout.Label(SessionInfo.WonInARow.ToString());
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if(GUILayout.Button("+", GUILayout.Width(buttonWidthTwo), GUILayout.Height(buttonHeight)))
		{
			SessionInfo.AddSession();
		}

		if (GUILayout.Button("+", GUILayout.Width(buttonWidthTwo), GUILayout.Height(buttonHeight)))
		{
			SessionInfo.AddGameCount();
		}

		if(GUILayout.Button("+", GUILayout.Width(buttonWidthTwo), GUILayout.Height(buttonHeight)))
		{
			SessionInfo.AddGameBalance();
		}

		if(GUILayout.Button("+", GUILayout.Width(buttonWidthTwo), GUILayout.Height(buttonHeight)))
		{
			SessionInfo.AddWonInARow();
		}
		GUILayout.EndHorizontal();

		if(GUILayout.Button("test", GUILayout.Height(buttonHeight)))
		{
		}

		if(GUILayout.Button("show", GUILayout.Height(buttonHeight)))
		{
			TryShowing(0);
			this.CanShow(this.triggers[0]);
			canShow = AppRaterController.CanShowRaterForTrigger(this.triggers[0]).ToString();
		}
		
		if(GUILayout.Button("Reset", GUILayout.Height(buttonHeight)))
		{
			// Wipes every PlayerPrefs key, including the stored session count.
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
		}
		GUILayout.Label(canShow);
		GUILayout.EndArea();
	}
}
