/*
 * Draws one map entry in a scroll list from its MapData. A locked map shows a trophy lock and
 * unlock price, a map on cooldown shows a countdown and skip price, and a playable map shows its
 * energy cost and either a play price or a ready marker. Load binds the data and pane and draws
 * once without auto-unlock. Later Refresh calls may unlock the map and redraw.
 */
using UnityEngine;

public class MapDisplay : ScrollListItem {
    private const string prefabPath = "Prefabs/MapDisplay";
    private const string timeLockPrefabPath = "Prefabs/MapTimeLock";
    private const string levelLockPrefabPath = "Prefabs/MapLevelLock";
    private const string trophyLockPrefabPath = "Prefabs/MapTrophyLock";
    private MapData data;
    private MapPane pane;
    public TextMesh nameDisplay;
    public SpriteRenderer trophyIconDisplay;
    public SpriteRenderer statusIconDisplay;
    private bool isPicLoaded;
    public SpriteRenderer picRenderer;
    private Sprite pic;
    private LockOverlay lockOverlay;

    public GameObject priceObjects;
    public TextMesh priceTypeDisplay;
    public TextMesh priceDisplay;
    public SpriteRenderer priceIconRenderer;
    public SpriteRenderer priceButtonUnderlay;

    public GameObject readyToRace;
    public GameObject flashOverlay;

    //energy
    public GameObject energyGroup;
    public TextMesh energyCostDisplay;

    public static MapDisplay Create() {
        return CreationHelper.Spawn<MapDisplay>(prefabPath, Vector3.zero);
    }

    public void Load(MapPane pane, MapData mapData, HorizontalScrollList scrollList) {
        data = mapData;
        this.pane = pane;
        InitButtons(scrollList);

        nameDisplay.text = data.displayName;
        LoadPic();
        
        // Passing false keeps this first draw from unlocking the map; only later Refresh calls may
        // auto-unlock it.
        Refresh(false);
    }
    
    /// <summary>
    /// This overload is also the one ShowTimeLock schedules through Invoke, so timed refreshes may
    /// auto-unlock.
    /// </summary>
    public void Refresh() {

        Refresh(true);
    }
    
    public void Refresh(bool autoUnlockAllowed) {
        // The data is refreshed before its unlock and cooldown fields are read below.
        data.Refresh();
        RefreshTrophy();

        //REFRESH STANDARD MAP
        //if we don't have it yet, show the buy price
        if (!data.isUnlocked) {
            TogglePicGrayscale(true);
            SetStatusIcon(StatusIcon.Buyable);
            energyGroup.SetActive(false);

            // After Unlock, Refresh() redraws from the top so the tile shows the map's new state.
            if (autoUnlockAllowed && data.CanAutoUnlock()) {
                data.Unlock();
                Refresh();
            } else {

                ShowTrophyLock();

                Price price = data.costToUnlock;

                // With no unlock price, neither the price nor the ready marker is shown, only the
                // lock.
                if (!price.HasNoPrices()) {
                    ShowPrice("Unlock price", price, MenuButtonColor.Yellow);
                } else {
                    HidePriceAndReady();
                }
            }
        }
        //if the cooldown is active, show it
        else if (data.HasCooldown) {
            energyGroup.SetActive(false);
            TogglePicGrayscale(true);
            SetStatusIcon(StatusIcon.Cooldown);
            // ShowTimeLock also schedules a refresh for one second after the cooldown ends.
            ShowTimeLock();
            ShowPrice("Skip Price", data.costToSkipDelay, MenuButtonColor.Yellow);
        }
        //if the cooldown is not active, play version, if free, show it
        else {
            //energy
            energyGroup.SetActive(data.energyCost > 0);
            energyCostDisplay.text = data.energyCost.ToString();
                
            
            TogglePicGrayscale(false);
            SetStatusIcon(StatusIcon.Ready);
            RemoveLocks(true);


            if (data.costToPlay.HasNoPrices()) {
                ShowReady();
            } else {
                ShowPrice("Play For", data.costToPlay, MenuButtonColor.Green);
            }
        }
    }



    /// <summary>
    /// Shows the labelled price button tinted by color. Gold wins, so a price with both gold and
    /// VIP shows only gold, and a price without gold shows its VIP amount.
    /// </summary>
    void ShowPrice(string label, Price cost, MenuButtonColor color) {
        readyToRace.SetActive(false);
        priceObjects.SetActive(true);

        priceTypeDisplay.text = label;

        if (cost.HasGoldPrice()) {
            priceDisplay.text = cost.Gold.ToString();
            priceIconRenderer.sprite = SpriteManager.Instance.menuGoldLight;
        } else {
            priceDisplay.text = cost.Vip.ToString();
            priceIconRenderer.sprite = SpriteManager.Instance.menuVipLight;
        }

        priceButtonUnderlay.sprite = SpriteManager.Instance.GetLongButton(color);
    }

    void ShowReady() {
        readyToRace.SetActive(true);
        priceObjects.SetActive(false);
    }

    void HidePriceAndReady() {
        readyToRace.SetActive(false);
        priceObjects.SetActive(false);
    }

    void ShowLevelLock() {
        RemoveLocks(false);
        LevelLockOverlay overlay = LevelLockOverlay.Create(levelLockPrefabPath, transform, Vector3.zero);
        overlay.SetLevel(data.levelToUnlock);
        lockOverlay = overlay;
    }

    /// <summary>
    /// Counts down CooldownSeconds and schedules Refresh one second later, so the tile leaves the
    /// cooldown state on its own; for example, 30 s left gives a refresh at 31 s. RemoveLocks,
    /// called first, cancels any earlier pending refresh.
    /// </summary>
    void ShowTimeLock() {
        RemoveLocks(false);
        TimeLockOverlay overlay = TimeLockOverlay.Create(timeLockPrefabPath, transform, Vector3.zero);
        overlay.Countdown(data.CooldownSeconds);
        overlay.label.text = "Race in";
        lockOverlay = overlay;
        this.Invoke(Refresh, data.CooldownSeconds + 1);
    }

    void ShowTrophyLock() {
        RemoveLocks(false);
        TrophyLockOverlay overlay = TrophyLockOverlay.Create(trophyLockPrefabPath, transform, Vector3.zero);
        overlay.SetTrophy(data.GetTrophyByValue(data.prevTrophysToUnlock));
        lockOverlay = overlay;
    }

    /// <summary>
    /// Without animation the overlay is removed at once. When animated, the overlay slides to y
    /// 0.44 over 0.5 s and then removes itself, the tile pulses to 110% and back, and a flash fades
    /// to half and out between 0.2 s and about 0.41 s, with buttons shining at 0.25 s. A pending
    /// timed Refresh is cancelled in every case.
    /// </summary>
    void RemoveLocks(bool animated = false) {
        if (lockOverlay) {
            if (!animated) {
                lockOverlay.Remove();
            } else {

                iTween.MoveTo(lockOverlay.gameObject, iTween.Hash("y", 0.44f, "time", 0.5f, "oncompletetarget", lockOverlay.gameObject, "oncomplete", "Remove"));


                // Both scale targets are read now, so the second tween returns the tile to its
                // current scale.
                iTween.ScaleTo(gameObject, iTween.Hash("scale", transform.localScale * 1.1f, "time", 0.1f, "delay", 0.2f, "easetype", iTween.EaseType.easeOutSine));
                iTween.ScaleTo(gameObject, iTween.Hash("scale", transform.localScale, "time", 0.1f, "delay", 0.31f, "easetype", iTween.EaseType.easeInSine));

                flashOverlay.SetActive(true);
                iTween.FadeTo(flashOverlay, iTween.Hash("amount", 0.5f, "time", 0.1f, "delay", 0.2f));
                iTween.FadeTo(flashOverlay, iTween.Hash("amount", 0f, "time", 0.1f, "delay", 0.31f, "oncompletetarget", gameObject, "oncomplete", "AnimatedRemoveLocksFinished"));

                this.Invoke(ShineButtons, 0.25f);
            }
        }

        this.CancelInvoke(Refresh);
    }


    void ShineButtons() {
        // Passing true includes inactive children, so shines under hidden objects run too.
        ButtonShineAnimation[] shines = GetComponentsInChildren<ButtonShineAnimation>(true);
        foreach (ButtonShineAnimation shine in shines) {
            shine.Shine();
        }
    }

    void AnimatedRemoveLocksFinished() {
        flashOverlay.SetActive(false);
    }

    void RefreshTrophy() {
        GoalTrophy trophy = data.goal.GetTrophy();
        trophyIconDisplay.sprite = SpriteManager.Instance.GetTrophyIcon(trophy);
    }

    enum StatusIcon { Ready, Locked, Cooldown, Buyable }

    void SetStatusIcon(StatusIcon icon) {
        switch (icon) {
            case StatusIcon.Ready:
                statusIconDisplay.sprite = SpriteManager.Instance.menuIconPlayLight;
                break;
            case StatusIcon.Locked:
                statusIconDisplay.sprite = SpriteManager.Instance.menuIconLockedLight;
                break;
            case StatusIcon.Cooldown:
                statusIconDisplay.sprite = SpriteManager.Instance.menuLightClock;
                break;
            case StatusIcon.Buyable:
                statusIconDisplay.sprite = SpriteManager.Instance.menuLightBuy;
                break;
        }
    }

    void LoadPic() {
        picRenderer.sprite = SpriteManager.Instance.GetSpriteByID(data.picID);
    }

    void TogglePicGrayscale(bool enable) {
        // Reading material gives this renderer its own material instance, so only this tile's
        // picture turns gray, at factor 1, or back to color, at factor 0.
        picRenderer.material.SetFloat("_GrayscaleFactor", enable ? 1f : 0f);
    }

    void UnloadPic() {
    }

    void ClickedAction() {
        pane.MapClicked(data);
    }

    void OnDestroy() {
        UnloadPic();
    }
}
