/*
 * A scroll-list tile for one game mode. Create spawns the prefab, and Load binds the mode data and
 * pane, wires the buttons, picks the picture and, by default, calls Refresh. Refresh draws either
 * a locked state (grayscale picture, lock icon, lock overlay and unlock price) or a playable state
 * with completion percent. A locked mode whose level and completion requirements are now met is
 * unlocked on the spot and redrawn. When an unlocked mode still has a lock overlay, the overlay is
 * animated away with a small bump and a button shine.
 */
using UnityEngine;
using System;

public class GameModeDisplay : ScrollListItem
{
    private const string prefabName = "Prefabs/ModeDisplay";
    private const string lockPrefabName = "Prefabs/ModeLock";
    private const string completionLockPrefabName = "Prefabs/ModeCompletionLock";

    private GameModeData data;
    private GameModePane pane;

    public SpriteRenderer picRenderer;
    private Sprite pic;
    public TextMesh modeNameDisplay;
    public SpriteRenderer iconDisplay;
    public GameObject statusGroup;
    public TextMesh percentDisplay;
    public GameObject priceGroup;
    public TextMesh priceDisplay;
    public SpriteRenderer priceIconDisplay;

    private LockOverlay lockOverlay;

    public static GameModeDisplay Create()
    {
        return CreationHelper.Spawn<GameModeDisplay>(prefabName);
    }

    /// <summary>
    /// Pass refresh as false to bind without drawing. A later Refresh call is then needed to fill
    /// the texts.
    /// </summary>
    public void Load(GameModePane pane, GameModeData gameModeData, HorizontalScrollList scrollList, bool refresh = true)
    {
        data = gameModeData;
        this.pane = pane;
        InitButtons(scrollList);
        LoadPic();
        if (refresh) Refresh();
    }

    public void Refresh()
    {
        modeNameDisplay.text = data.GetDisplayName();

        if (!data.isUnlocked)
        {
            TogglePicGrayscale(true);
            percentDisplay.gameObject.SetActive(false);
            SetIcon(Icon.Locked);

            // The mode stays locked while the player level is below levelToUnlock or the previous
            // mode's completion is below previousCompletionToUnlock. For example, levelToUnlock 5
            // at player level 4 keeps the lock.
            if (data.levelToUnlock > PlayerData.Level || data.previousCompletionToUnlock > data.parent.GetPreviousModeCompletion(data))
            {
                SetLock();
            }
            else
            {
                // Both requirements are met, so the mode is unlocked, Refresh runs again to draw
                // the unlocked state, and then the pane shows its popup.
                data.Unlock();
                Refresh();
                pane.ShowUnlockedPopup();
            }
        }
        else
        {
            // A new mode gets a lock overlay here so that the removal animation below plays for
            // it. SetLock also turns the price on, but TogglePrice(false) below switches it back
            // off.
            if (data.isNew)
            {
                SetLock();
            }

            percentDisplay.gameObject.SetActive(true);
            percentDisplay.text = data.percentComplete + "%";
            TogglePrice(false);
            TogglePicGrayscale(false);
            SetIcon(Icon.Ready);

            // The overlay moves to y 0.44 over 0.5 s and its Remove is called when the move ends.
            // Meanwhile the tile scales to 110% at 0.20 s and back at 0.31 s, and the buttons
            // shine at 0.25 s.
            if (lockOverlay)
            {
                iTween.MoveTo(lockOverlay.gameObject, iTween.Hash("y", 0.44f, "time", 0.5f, "oncompletetarget", lockOverlay.gameObject, "oncomplete", "Remove"));
                
                iTween.ScaleTo(gameObject, iTween.Hash("scale", transform.localScale * 1.1f, "time", 0.1f, "delay", 0.20f, "easetype", iTween.EaseType.easeOutSine));
                // Both scale targets are computed from the scale at call time, so this second
                // tween restores the starting size.
                iTween.ScaleTo(gameObject, iTween.Hash("scale", transform.localScale        , "time", 0.1f, "delay", 0.31f, "easetype", iTween.EaseType.easeInSine));
                
                this.Invoke(ShineButtons, 0.25f);
            }
        }
    }

    /// <summary>
    /// The overlay is built only once: a level lock when levelToUnlock is above 0, otherwise a
    /// completion lock. The unlock price is then shown.
    /// </summary>
    private void SetLock()
    {
        if (!lockOverlay)
        {
            if (data.levelToUnlock > 0)
            {
                var l = LevelLockOverlay.Create(lockPrefabName, transform);
                l.SetLevel(data.levelToUnlock);
                lockOverlay = l;
            }
            else
            {
                var c = CompletionLockOverlay.Create(completionLockPrefabName, transform);
                c.SetCompletion(data.previousCompletionToUnlock);
                lockOverlay = c;
            }
        }

        TogglePrice(true);

        Price price = data.costToUnlock;
        // A Vip price takes precedence over a gold price. With neither, the price text and icon
        // are left as they were.
        if (price.HasVipPrice())
        {
            priceIconDisplay.sprite = SpriteManager.Instance.menuVipLight;
            priceDisplay.text = price.Vip.ToString();
        }
        else if (price.HasGoldPrice())
        {
            priceIconDisplay.sprite = SpriteManager.Instance.menuGoldLight;
            priceDisplay.text = price.Gold.ToString();
        }
    }

    private void ShineButtons()
    {
        var buttons = GetComponentsInChildren<ButtonShineAnimation>(true);
        foreach (var button in buttons)
        {
            button.Shine();
        }
    }

    /// <summary>
    /// The price and status groups are exclusive: turning one on turns the other off.
    /// </summary>
    private void TogglePrice(bool enable)
    {
        priceGroup.SetActive(enable);
        statusGroup.SetActive(!enable);
    }

    private void LoadPic()
    {
        // Picks the mode sprite whose name equals picId. When none matches, Find yields null and
        // modePicDefault is used instead.
        Sprite sprite = Array.Find<Sprite>(SpriteManager.Instance.modePics, (s) => { return s.name == data.picId; });

        if (!sprite)
        {
            sprite = SpriteManager.Instance.modePicDefault;
        }

        picRenderer.sprite = sprite;
    }

    private void TogglePicGrayscale(bool enable)
    {
        picRenderer.material.SetFloat("_GrayscaleFactor", enable ? 1f : 0f);
    }

    private void UnloadPic()
    {
    }

    private void OnDestroy()
    {
        UnloadPic();
    }

    private void ClickedAction()
    {
        pane.GameModeClicked(data);
    }

    /// <summary>
    /// None hides the icon. Locked and Ready show their matching sprites.
    /// </summary>
    private void SetIcon(Icon icon)
    {
        switch (icon)
        {
            case Icon.None:
                iconDisplay.gameObject.SetActive(false);
                break;
            case Icon.Locked:
                iconDisplay.gameObject.SetActive(true);
                iconDisplay.sprite = SpriteManager.Instance.menuIconLockedLight;
                break;
            case Icon.Ready:
                iconDisplay.gameObject.SetActive(true);
                iconDisplay.sprite = SpriteManager.Instance.menuIconPlayLight;
                break;
        }
    }

    private enum Icon
    {
        None,
        Locked,
        Ready,
    }
}
