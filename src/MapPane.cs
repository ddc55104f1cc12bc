/*
 * Lists one game mode's maps in a horizontal scroll list and routes map clicks. Locked maps go
 * through unlocking, maps on cooldown go through skipping the delay, and the rest are handed to
 * the menu controller. Load must run before the pane is shown, because Refresh walks the display
 * array that Load builds. Paid unlocks and skips store the clicked map in a pending field and ask
 * for confirmation; resources are spent only when the confirm callback runs.
 */
using UnityEngine;

public class MapPane : Pane
{
  public Transform scrollListAnchor;
  public HorizontalScrollList scrollList;
  private MapDisplay[] mapDisplays;
  private GameModeData parentMode;
  private MapData mapPendingUnlock;
  private MapData mapPendingSkip;

  public override void Init()
  {
    scrollList.Init();
    base.Init();
  }

  public void Load(GameModeData parentMode)
  {
    this.parentMode = parentMode;
    ClearExisting();
    CreateDisplays();
  }

  public string GetCurrentModeName()
  {
    return parentMode.GetDisplayName();
  }

  protected override void WillShow()
  {
    base.WillShow();
    Refresh();
  }

  public override void Show()
  {
    WillShow();
    // The list anchor starts 12 units left and slides to x 0 over 0.5 s; ShowFinished is scheduled
    // to match the slide time.
    scrollListAnchor.SetLocalPositionX(-12f);
    iTween.MoveTo(scrollListAnchor.gameObject,
      iTween.Hash("x", 0f, "time", 0.5f));
    this.Invoke(ShowFinished, 0.5f);

    Refresh();
  }
  
  public override void Hide()
  {
    WillHide();
    // Slides the list 12 units right with an accelerating ease. HideFinished deactivates the pane
    // and then stops any tween left on the anchor.
    iTween.MoveTo(scrollListAnchor.gameObject,
      iTween.Hash("x", 12f, "time", 0.5f, "easetype", iTween.EaseType.easeInQuint));
    this.Invoke(HideFinished, 0.5f);
  }

  protected override void HideFinished()
  {
    base.HideFinished();
    iTween.Stop(scrollListAnchor.gameObject);
  }

  public override void Refresh()
  {
    foreach (var mapDisplay in mapDisplays)
    {
      mapDisplay.Refresh();
    }
  }

  private void CreateDisplays()
  {
    // One display per map, created in map order, so the list order follows parentMode.maps.
    mapDisplays = new MapDisplay[parentMode.maps.Length];
    for (var i = 0; i < mapDisplays.Length; i++)
    {
      mapDisplays[i] = MapDisplay.Create();
      mapDisplays[i].Load(this, parentMode.maps[i], scrollList);
      scrollList.AddElement(mapDisplays[i].transform);
    }
    
    // This needs to go after all the elements are added so that it can use last bounds
    scrollList.FitBoundsToLength();
  }

  private void ClearExisting()
  {
    // Runs before CreateDisplays in Load, so a reload builds its displays after the list is
    // cleared.
    scrollList.Clear();
  }

  public void MapClicked(MapData mapData)
  {
    // Unlock state is checked first, so a locked map that also has a cooldown goes to unlocking.
    if (!mapData.isUnlocked)
    {
      TryUnlocking(mapData);
      return;
    }

    if (mapData.HasCooldown)
    {
      TrySkippingDelay(mapData);
      return;
    }

    ChooseMap(mapData);
  }

  private void TryUnlocking(MapData mapData)
  {
    // A cost with no prices unlocks the map at once, without any popup.
    if (!mapData.costToUnlock.HasNoPrices())
    {
      mapPendingUnlock = mapData;
      // Affordability is checked here only to choose which popup to show; the actual spend happens
      // in UnlockPendingMap.
      if (PlayerData.CanSpendResources(mapData.costToUnlock))
      {
        PopupManager.CreateSpendConfirmPopup(mapData.costToUnlock, UnlockPendingMap, null,
          "Unlock", "Are you sure you want to unlock?", "UNLOCK");
      }
      else
      {
        PopupManager.CreateInsufficientFundsPopup(mapData.costToUnlock);
      }

      return;
    }

    Unlock(mapData);
  }

  private void UnlockPendingMap()
  {
    // The map unlocks only if TrySpendingResources succeeds when the player confirms, not when the
    // popup opened.
    if (mapPendingUnlock && PlayerData.TrySpendingResources(mapPendingUnlock.costToUnlock))
    {
      Unlock(mapPendingUnlock);
    }
  }

  private void Unlock(MapData mapData)
  {
    mapData.Unlock();
    Refresh();
  }

  private void TrySkippingDelay(MapData mapData)
  {
    // Same flow as TryUnlocking, but using the skip cost and the separate mapPendingSkip field.
    if (!mapData.costToSkipDelay.HasNoPrices())
    {
      mapPendingSkip = mapData;
      if (PlayerData.CanSpendResources(mapData.costToSkipDelay))
      {
        PopupManager.CreateSpendConfirmPopup(mapData.costToSkipDelay, SkipDelayOnPendingMap, null,
          "Skip", "Are you sure you want to skip?", "SKIP");
      }
      else
      {
        PopupManager.CreateInsufficientFundsPopup(mapData.costToSkipDelay);
      }

      return;
    }

    SkipDelay(mapData);
  }

  private void SkipDelayOnPendingMap()
  {
    if (mapPendingSkip && PlayerData.TrySpendingResources(mapPendingSkip.costToSkipDelay))
    {
      SkipDelay(mapPendingSkip);
    }
  }

  private void SkipDelay(MapData mapData)
  {
    // The cleared cooldown is saved before the displays refresh.
    mapData.ClearCooldown();
    mapData.Save();
    Refresh();
  }

  public void ChooseMap(MapData mapData)
  {
    MenuControl.instance.MapPicked(mapData);
  }

  public void RewardsAction()
  {
    MenuControl.instance.ShowRewardsForCurrentGameMode();
  }
}
