/*
 * Shows the finished race's results: one row per racer, the reward total and a win banner.
 * Checkpoint races show goal counts and three goal tiers in place of times. Leaving the pane
 * claims the reward once. Back, reached from the continue button, escape or a forced hide, waits
 * for an interstitial ad if one plays. AfterAd then adds the reward and tells the menu the results
 * were left. The shop button is disabled while this pane shows.
 */
using UnityEngine;
using MIVEFEN.MoPubLib;

public class ResultsPane : Pane
{
  public ResultsPaneItem[] resultItems;
  public ResultsPaneReward rewardDisplay;
  private Reward reward;
  public GameObject congratsObject;
  public GameObject loadingObject;

  public TextMesh variableLabel;
  public ResultsGoalTiers goalTiers;
  private bool rewardsClaimed;

  public override void Init()
  {
    base.Init();
  }

  protected override void WillShow()
  {
    base.WillShow();
    PlayerInfoBar.instance.IsShopAllowed = false;
    // Nothing is filled if the current race is not finished, and the rows keep their earlier
    // contents.
    if (RaceData.IsCurrentFinished())
    {
      var raceData = RaceData.current;
      var results = raceData.racerResults;

      if (raceData.raceType != RaceType.Checkpoints)
      {
        for (var i = 0; i < raceData.RacerCount; i++)
        {
          // Row i shows the i-th entry of racerResults; the name and car come from the racer with
          // that result's racerID.
          var result = results[i];
          var racer = raceData.racers[result.racerID];
          // In elimination races every row after the first is labelled eliminated, before the
          // destroyed check is reached.
          if (raceData.raceType == RaceType.Elimination && i != 0)
          {
            resultItems[i].Show(i, racer.name, "Eliminated",
              racer.carParams.displayName, racer.carParams.upgradeCount, result.cancelled);
          }
          else if (result.destroyed)
          {
            resultItems[i].Show(i, racer.name, "Destroyed",
              racer.carParams.displayName, racer.carParams.upgradeCount, result.cancelled);
          }
          else
          {
            resultItems[i].Show(i, racer.name, result.time,
              racer.carParams.displayName, racer.carParams.upgradeCount, result.cancelled);
          }
        }
      }
      else
      {
        for (var i = 0; i < raceData.RacerCount; i++)
        {
          var result = results[i];
          var racer = raceData.racers[result.racerID];

          resultItems[i].ShowWithGoal(i, racer.name, result.otherGoalCount,  
            racer.carParams.displayName, racer.carParams.upgradeCount, result.cancelled);
        }

        SetLabelsForCheckpoints();
        var goal = raceData.map.goal;
        // Reads the first three goal steps, so a checkpoint map's goal needs at least three.
        goalTiers.Show(goal.steps[0].value.ToString(), goal.steps[1].value.ToString(), goal.steps[2].value.ToString());
      }

      // Rows beyond the racer count are hidden; with 4 racers and 6 rows, rows 4 and 5 are hidden.
      for (int i = raceData.RacerCount; i < resultItems.Length; i++)
      {
        resultItems[i].Hide();
      }
      // The reward is stored here, so Claim later adds the same value that was displayed.
      reward = raceData.GetTotalReward();
      rewardDisplay.Set(reward);

      SetCongrats(raceData);

      StandardRater.TryShowing(0);
    }
  }

  protected override void ShowFinished()
  {
    base.ShowFinished();
    
    SwrveManager.Instance.ReportEvent("navigation.race_summary", null);
  }

  private void SetLabelsForCheckpoints()
  {
    variableLabel.text = "Checkpoints";
  }

  private void SetCongrats(RaceData raceData)
  {
    if (raceData.raceType != RaceType.Checkpoints)
    {
      // The player counts as the winner when the first result belongs to racer 0.
      bool didWin = raceData.racerResults[0].racerID == 0;
      congratsObject.SetActive(didWin);
    }
    else
    {
      congratsObject.SetActive(false);
    }
  }

  private void Claim()
  {
    var raceData = RaceData.current;

    // In trial mode the map is still saved and the reward still added, but no collection mark,
    // cooldown or achievement progress is recorded.
    if (!MenuControl.isTrial)
    {
      raceData.MarkRewardAsCollected();
      raceData.map.StartCooldown();
    }

    raceData.map.Save();

    PlayerData.AddReward(reward);
    SwrveReporter.ReportCurrencyGiven(reward);

    if (!MenuControl.isTrial)
    {
      var achievementManager = DataManager.Instance.achievementManager;
      achievementManager.CheckForTrophies();
      if (!RaceData.current.playerReceivedAnyDamage)
      {
        achievementManager.IncrementNoDamageRaces();
      }
    }
  }

  private void ContinueAction()
  {
    Back();
  }

  public override bool CanHide()
  {
    // The pane can hide only after Back has marked the reward claimed.
    return base.CanHide() && rewardsClaimed;
  }

  public override void PrepareToHide()
  {
    base.PrepareToHide();
    // A hide requested before the player continues runs the claim flow.
    Back();
  }

  /// <summary>
  /// Marks rewards claimed so CanHide lets the pane go, then waits for the ad if one plays. Runs
  /// once; a later Back, while the ad plays, does nothing.
  /// </summary>
  protected override void Back()
  {
    if (rewardsClaimed)
    {
      return;
    }
    rewardsClaimed = true;

    // The handler is attached before asking about the ad, so the ad's close event reaches AfterAd;
    // with no ad, AfterAd is called directly.
    AdManager.InterstitialClosed += AfterAd;

    var adAvailable = AdManager.Instance.CameBackFromGame();

    if (adAvailable)
    {
      loadingObject.SetActive(true);
    }
    else
    {
      AfterAd();
    }
  }

  private void AfterAd()
  {
    // Unsubscribes first, so a later interstitial close does not claim again.
    AdManager.InterstitialClosed -= AfterAd;

    Claim();
    MenuControl.instance.LeftResults();
  }

  protected override void WillHide()
  {
    PlayerInfoBar.instance.IsShopAllowed = true;
    base.WillHide();
  }
}
