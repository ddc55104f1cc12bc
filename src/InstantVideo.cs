using UnityEngine;
using MIVEFEN.MoPubLib;

/// <summary>
/// The instant video offer. Screens that must not be covered turn it off while they show.
/// </summary>
public class InstantVideo : MonoBehaviour
{
	public static InstantVideo instance;

	public static Reward RewardOverride;
	public static string VideoFinishedEventName;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The offer shows only while allowed and while a rewarded video is ready.
	/// </summary>
	public void SetCanShow(bool canShow)
	{
		gameObject.SetActive(canShow && AdManagerBase<AdManager>.IsRewardedVideoReady());
	}
}
