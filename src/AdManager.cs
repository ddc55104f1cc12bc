using System;
using UnityEngine;
using MIVEFEN.MoPubLib;

/// <summary>
/// The game's ad rules on top of the MoPub library: an interstitial every few games, the entry
/// interstitial, and rewarded videos.
/// </summary>
public class AdManager : AdManagerBase<AdManager>
{
	private const string AdsEnabledPrefsKey = "AdsEnabled";

	public static int gameCount;
	public static event Action InterstitialClosed;
	public static event Action InterstitialReceiveFailed;

	public int gamesPerInterstitial = 3;

	/// <summary>
	/// Turned off for good by purchases that remove ads.
	/// </summary>
	public bool AdsEnabled
	{
		get { return PlayerPrefs.GetInt(AdsEnabledPrefsKey, 1) == 1; }
		set
		{
			PlayerPrefs.SetInt(AdsEnabledPrefsKey, value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public static bool TryShowEntryInterstitial()
	{
		return ShowInterstitial();
	}

	public void DisposeEntryInterstitial()
	{
		DestroyInterstitial();
	}

	/// <summary>
	/// Returns true when an interstitial started; InterstitialClosed fires when it ends.
	/// </summary>
	public bool CameBackFromGame()
	{
		gameCount++;
		return AdsEnabled && gameCount % gamesPerInterstitial == 0 && ShowInterstitial();
	}

	public void PlayVideoAd()
	{
		ShowRewardedVideo();
	}

	protected override void OnInterstitialLoadFailed()
	{
		if (InterstitialReceiveFailed != null)
		{
			InterstitialReceiveFailed();
		}
	}

	protected override void OnInterstitialDismissed()
	{
		if (InterstitialClosed != null)
		{
			InterstitialClosed();
		}
	}

	/// <summary>
	/// A Swrve campaign may override the reward and name an event to report; both apply once.
	/// </summary>
	protected override void OnRewardedVideoCompleted()
	{
		SessionInfo.AddVideoAdView();
		ShopData video = DataManager.Instance.shopDataManager.GetVideoData();
		Reward reward = InstantVideo.RewardOverride != null && !InstantVideo.RewardOverride.IsEmpty()
			? InstantVideo.RewardOverride
			: new Reward(video.softReward, video.hardReward, 0);
		PlayerData.AddReward(reward);
		SwrveReporter.ReportCurrencyGiven(reward);
		if (!string.IsNullOrEmpty(InstantVideo.VideoFinishedEventName))
		{
			SwrveReporter.ReportEvent(InstantVideo.VideoFinishedEventName);
		}
		InstantVideo.RewardOverride = null;
		InstantVideo.VideoFinishedEventName = null;
	}
}
