/*
 * Shows one display per achievement in a scroll list and lets the player claim every pending
 * achievement reward at once. Init must run before the pane is shown, since it caches the manager
 * and fills the display array that Refresh walks. Each Refresh recomputes the total unclaimed
 * reward into rewardToClaim, which the claim path pays out, marks claimed and then refreshes again
 * so the claim group hides.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementsPane : Pane {
	AchievementManager achievManager;
	AchievementDisplay[] achievDisplays;
	public VerticalScrollList scrollList;
	/// <summary>
	/// Total unclaimed reward as of the last Refresh; claiming pays exactly this value.
	/// </summary>
	Reward rewardToClaim;
	public GameObject claimGroup;


	public override void Init () {
		base.Init();
		achievManager = DataManager.Instance.achievementManager;
		scrollList.Init();
		SpawnAllAchievs();
	}

	protected override void WillShow () {
		base.WillShow();

		Refresh();

		if (InstantVideo.instance != null) {
			InstantVideo.instance.SetCanShow(false);
		}

		SwrveManager.Instance.ReportEvent("navigation.achievement.enter");
	}

	public override void Refresh () {
		base.Refresh();
		foreach (AchievementDisplay achievementDisplay in achievDisplays) {
			achievementDisplay.Refresh();
		}

		rewardToClaim = achievManager.GetTotalUnclaimedReward();
		ToggleClaimOption(!rewardToClaim.IsEmpty());
	}

	public void SpawnAllAchievs () {
		// Sized from Count and indexed by i in the order the achievements enumerate.
		achievDisplays = new AchievementDisplay[achievManager.Count];
		int i = 0;
		foreach (Achievement a in achievManager.achievements) {
			AchievementDisplay achievDisplay = AchievementDisplay.Create(a);
			achievDisplays[i] = achievDisplay;
			scrollList.AddElement(achievDisplay.transform, achievDisplay.GetHeight());
			i ++;
		}
		scrollList.RefreshEnd();
	}

	protected override void WillHide () {
		base.WillHide();

		if (InstantVideo.instance != null) {
			InstantVideo.instance.SetCanShow(true);
		}

		SwrveManager.Instance.ReportEvent("navigation.achievement.exit", new Dictionary<string, string>{ {"AchievExit", achievManager.HasAnyUnclaimed() ?  "1" : "0"}});
	}

	public void ToggleClaimOption (bool enable) {
		if (enable) {
			claimGroup.SetActive(true);
		}
		else {
			claimGroup.SetActive(false);
		}
	}

	void ClaimAllRewards() {
		ConfirmClaimAllRewards();
	}

	void ConfirmClaimAllRewards () {
		PlayerData.AddReward(rewardToClaim);
		SwrveReporter.ReportCurrencyGiven(rewardToClaim);
		achievManager.MarkRewardsClaimed();
		Refresh();
	}
}
