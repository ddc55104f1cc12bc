/*
 * Runs startup as one coroutine chain. Start fills the bar while waiting for SwrveManager setup,
 * the content download, the first content version that loads and global init, then StartManual
 * launches Load. Load loads the Menu scene asynchronously, may wait up to five seconds for an
 * interstitial to cache, waits for the privacy policy to close and shows the entry ad if allowed.
 * Hide then fades the loader out and Autodestroy removes it. Load and the event handlers share the
 * ad and policy flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Loader : MonoBehaviour, IEscapeBackable
{
	public static Loader instance;
	float angle;

	public LoadingBar bar;
	bool isHiding;
	public PrivacyPolicy privacyPolicy;
	bool privacyPolicyClosed;

	public PermissionCheckManager permissionCheckManager;

	/// <summary>
	/// Starts true, becomes false in Awake, and becomes true again in Hide once the fade begins.
	/// </summary>
	public static bool loaderDone = true;
	public static event EventExtensions.EventDelegate LoaderWillHide;
	public static event EventExtensions.EventDelegate LoaderHidden;

	public static bool IsVisible
	{
		// False when no loader exists, or once Hide has started fading it out.
		get { return instance && !instance.isHiding; }
	}

	bool isWaitingForInterstitial;
	bool isInterstitialShowing;
	float timeToWaitForInterstitial = 5.0f;
	bool interstitialTimedOut = false;
	bool skipEntryInterstitial = false;
	
	void Awake()
	{
		loaderDone = false;
		instance = this;
	}

	IEnumerator Start()
	{
		bar.Init();
		bar.SetProgress(0.1f);

        yield return StartCoroutine(InitSwrve());
		yield return StartCoroutine(DownloadNewContent());
		LoadBestContent();
		yield return StartCoroutine(AwakeManual());
		yield return new WaitForEndOfFrame();
		yield return StartCoroutine(StartManual());
	}

	IEnumerator InitSwrve()
    {
        yield return StartCoroutine(SwrveManager.Instance.Init());
        if (SwrveManager.Instance.EverythingOK)
        {            
            ReportAndroidPermissionStatus();
        }
    }
    
    IEnumerator DownloadNewContent()
	{
		DataManager.Create();
        yield return StartCoroutine(SwrveManager.Instance.DownloadNewContent());
		bar.SetProgress(0.3f);
	}

    void ReportAndroidPermissionStatus()
    {
        try
        {
            Dictionary<string, string> permissions = new Dictionary<string, string> {
                {"android.permission.WRITE_EXTERNAL_STORAGE", "permissions.file_access"},
                {"android.permission.ACCESS_COARSE_LOCATION", "permissions.localization"}
            };

            foreach (KeyValuePair<string, string> pair in permissions)
            {
                bool granted = AndroidPermissionChecker.IsPermissionGranted(pair.Key);
                // Each permission sends one event; for example, a granted storage permission
                // reports "permissions.file_access.yes". Any exception ends the reporting without
                // stopping startup.
                SwrveReporter.ReportEvent(pair.Value + (granted ? ".yes" : ".no"));
            }
        }
        catch (Exception)
        {
        }
    }
    
    /// <summary>
    /// If loading a version throws, that version is removed and GetBestVersion is asked again.
    /// DataManager.Init runs only after a version loads, and all other versions are purged.
    /// </summary>
    void LoadBestContent()
	{
		bool failedToLoad = true;
		while (failedToLoad)
		{
			Version inMemoryVersion = SwrveManager.Instance.GetBestVersion();
			try
			{
				DataManager.SetRemoteVersion(inMemoryVersion);
				DataManager.Instance.LoadContent(inMemoryVersion);
				SwrveManager.Instance.PurgeAllOtherVersions(inMemoryVersion);
				failedToLoad = false;
			}
			catch (Exception)
			{
				SwrveManager.Instance.RemoveVersion(inMemoryVersion.ToString());
				failedToLoad = true;
			}
		}

		DataManager.Init();
	}

	IEnumerator AwakeManual()
	{
		bar.SetProgress(0.4f);

		SessionInfo.AddSession();

		if (SessionInfo.Session > 1)
		{
			AdManager.gameCount = 1;
		}

		// Without a policy object the policy counts as already closed, so Load does not wait for
		// it.
		if (privacyPolicy)
		{
			PrivacyPolicy.onClosed += PrivacyPolicyClosed;
		}
		else
		{
			privacyPolicyClosed = true;
		}

		AdManager.InterstitialReceiveFailed += InterstitialReceiveFailed;

		EscapeButtonHandler.Register(this);

		Global.Init();
		
		bar.SetProgress(0.5f);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// Keeps the loader alive through the Menu scene load, so the Load coroutine keeps running
		// after the scene changes.
		DontDestroyOnLoad(gameObject);
		yield return null;
	}

	IEnumerator StartManual()
	{
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		Shader.WarmupAllShaders();

		Global.LateInit();

		if (SessionInfo.Session == 1)
		{
			SwrveReporter.ReportCurrencyGiven(PlayerData.Gold, PlayerData.Vip);
		}

		yield return null; //to let the other coroutine start
		this.StartCoroutine(Load);
	}

	IEnumerator Load()
	{
		isWaitingForInterstitial = ShouldWaitForAd();

		AsyncOperation asyncOp = Application.LoadLevelAsync("Menu");

		while (!asyncOp.isDone || isWaitingForInterstitial)
		{
			if (isWaitingForInterstitial)
			{
				timeToWaitForInterstitial -= Time.unscaledDeltaTime;
				if (timeToWaitForInterstitial <= 0 || IsInterstitialCached())
				{
					// Example: the timer runs out with nothing cached, so the flag is true and
					// Hide later disposes of the entry interstitial. An ad cached after two
					// seconds leaves the flag false.
					interstitialTimedOut = timeToWaitForInterstitial <= 0 && !IsInterstitialCached();
					InterstitialReceiveFailed();
					// An ad cached in time is still shown as the entry ad.
					skipEntryInterstitial = interstitialTimedOut;
				}
			}
			// Maps scene progress into the 0.5 to 0.9 band; for example, 0.5 shows as 0.7.
			bar.SetProgress(asyncOp.progress * 0.4f + 0.5f);
			yield return null;
		}

		if (privacyPolicy)
		{
			privacyPolicy.gameObject.SetActive(true);
		}

		while (!privacyPolicyClosed)
		{
			yield return null;
		}

		// The close handler is attached before showing, so InterstitialClosed can end the wait
		// below. If TryShowEntryInterstitial returns false, the wait is skipped.
		if (!skipEntryInterstitial && AdManager.Instance.AdsEnabled && IsInterstitialCached())
		{
			AdManager.InterstitialClosed += InterstitialClosed;
			isInterstitialShowing = AdManager.TryShowEntryInterstitial();
		}

		while (isInterstitialShowing)
		{
			yield return null;
		}

		Hide();
	}

	void Hide()
	{
		// Removing a handler that was never attached does nothing, so this runs whether or not an
		// ad was shown.
		AdManager.InterstitialClosed -= InterstitialClosed;

        if (interstitialTimedOut)
		{
			AdManager.Instance.DisposeEntryInterstitial();
		}

		EventExtensions.EventExtensions.Fire(LoaderWillHide);

		isHiding = true;
		// Setting the hiding flag first makes IsVisible false during the half-second fade. iTween
		// calls Autodestroy by name when the fade completes.
		iTween.FadeTo(gameObject, iTween.Hash("amount", 0f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "Autodestroy"));
		
		InstantVideo.instance.SetCanShow(true);
		loaderDone = true;

		EscapeButtonHandler.Deregister(this);
		// From here on, back presses go to the menu.
		EscapeButtonHandler.Register(MenuControl.instance);
	}

	void Autodestroy()
	{
		EventExtensions.EventExtensions.Fire(LoaderHidden);

		if(InstantVideo.instance != null)
		{
			InstantVideo.instance.SetCanShow(true);
		}

		Destroy(gameObject);
	}

	void PrivacyPolicyClosed(bool obj)
	{
		privacyPolicyClosed = true;
	}

	public void EscapeButtonAction()
	{
		// Escape closes the privacy policy only while it is still open; otherwise it does nothing.
		if (privacyPolicy && !privacyPolicyClosed)
		{
			privacyPolicy.Close();
		}
	}

	bool ShouldWaitForAd()
	{
		return AdManager.IsConnected() && AdManager.Instance.AdsEnabled;
	}

	bool IsInterstitialCached()
	{
		return AdManager.IsInterstitialReady();
	}

	/// <summary>
	/// Ends both the wait and any entry ad for this load; also ends the wait when an ad becomes
	/// cached in time, and Load then lets that ad show.
	/// </summary>
	void InterstitialReceiveFailed()
	{
		isWaitingForInterstitial = false;
		skipEntryInterstitial = true;
		AdManager.InterstitialReceiveFailed -= InterstitialReceiveFailed;
	}

	void InterstitialClosed()
	{
		isInterstitialShowing = false;
	}

	string GetTag()
	{
		return "[Loader] ";
	}
}
