/*
 * A scroll-list tile for one garage car. Load binds the CarData, wires the buttons, creates a
 * hidden time-lock overlay the first time, sets the car picture and calls Refresh. Refresh reloads
 * the data, shows the name and remaining hit points, and tints the repair button. For owned cars
 * it also shows a repair or upgrade countdown that blocks choosing until the countdown ends, after
 * which CountdownFinished refreshes again. Presses go through TryToChoose, and RepairAction starts
 * a repair when allowed.
 */
using UnityEngine;

public class GarageCarDisplay : ScrollListItem
{
    private const string prefabPath = "Prefabs/CarDisplay";
    private const string lockPrefabPath = "Prefabs/CarTimeLock";

    private CarData data;

    public TextMesh carNameDisplay;
    public TextMesh hitPointDisplay;
    public SpriteRenderer picRenderer;
    public SpriteRenderer statusRenderer;
    public SpriteRenderer repairRenderer;
    public TimeLockOverlay lockOverlay;
    private bool canBeChosen = false;

    private Sprite pic;

    public static GarageCarDisplay Create()
    {
        return CreationHelper.Spawn<GarageCarDisplay>(prefabPath);
    }

    public void Load(CarData data, HorizontalScrollList scrollList)
    {
        this.data = data;
        InitButtons(scrollList);

        // The overlay is created only when none is assigned, so a second Load reuses it.
        if (!lockOverlay)
        {
            lockOverlay = TimeLockOverlay.Create(lockPrefabPath, transform);
            lockOverlay.Hide();
        }

        LoadPic();
        Refresh();
    }

    public void Refresh()
    {
        data.Refresh(true);
        carNameDisplay.text = data.displayName;
        // For example, 30 remaining of 50 current hit points reads "30/50".
        hitPointDisplay.text = data.RemainingPlayerHitpoints + "/" + data.hitPoints.CurrentValue;
        if (data.IsOwned)
        {
            if (data.CanRepair())
            {
                repairRenderer.sprite = SpriteManager.Instance.menuSquareButtonGreen;
            }
            else
            {
                repairRenderer.sprite = SpriteManager.Instance.menuSquareButtonGray;
            }

            // Repair delay is checked before upgrade delay, so an owned car with both delays shows
            // only "Repairing" and its countdown.
            if (data.HasRepairDelay())
            {
                canBeChosen = false;
                lockOverlay.label.text = "Repairing";
                lockOverlay.Countdown(data.RepairDelay);
                // Schedules a Refresh for when the delay ends. That Refresh re-checks the car and
                // hides the lock if no delay remains.
                this.Invoke(CountdownFinished, data.RepairDelay);
                SetStatus(CarReadyStatus.NotReady);
            }
            else if (data.HasUpgradeDelay())
            {
                canBeChosen = false;
                lockOverlay.label.text = "Upgrading";
                lockOverlay.Countdown(data.LongestUpgradeDelay);
                this.Invoke(CountdownFinished, data.LongestUpgradeDelay);
                SetStatus(CarReadyStatus.NotReady);
            }
            else
            {
                canBeChosen = true;
                lockOverlay.Hide();
                SetStatus(CarReadyStatus.Ready);
            }
        }
        else
        {
            // Cars that are not owned can still be chosen, so their details open. They show the
            // locked status and a gray repair button.
            canBeChosen = true;
            lockOverlay.Hide();
            SetStatus(CarReadyStatus.Locked);

            repairRenderer.sprite = SpriteManager.Instance.menuSquareButtonGray;
        }

        // The picture is gray exactly while a delay blocks choosing.
        TogglePicGrayscale(!canBeChosen);
    }

    private void LoadPic()
    {
        Sprite sprite = SpriteManager.Instance.GetCarSprite(data.model);
        picRenderer.sprite = sprite;
    }

    private void TogglePicGrayscale(bool enable)
    {
        picRenderer.material.SetFloat("_GrayscaleFactor", enable ? 1f : 0f);
    }

    private void UnloadPic()
    {
    }

    private void CountdownFinished()
    {
        Refresh();
    }

    private void SetStatus(CarReadyStatus status)
    {
        // Statuses without a case below, such as Locked, keep this dark lock icon.
        Sprite icon = SpriteManager.Instance.menuIconLockedDark;
        switch (status)
        {
            case CarReadyStatus.Ready:
                icon = SpriteManager.Instance.menuLightGreen;
                break;
            case CarReadyStatus.NotReady:
                icon = SpriteManager.Instance.menuLightOrange;
                break;
            case CarReadyStatus.Error:
                icon = SpriteManager.Instance.menuLightRed;
                break;
        }

        statusRenderer.sprite = icon;
    }

    /// <summary>
    /// Opens the car details only when no repair or upgrade delay is running.
    /// </summary>
    public void TryToChoose()
    {
        if (canBeChosen)
        {
            MenuControl.instance.ShowCarDetails(data);
        }
    }
    
    private void RepairAction()
    {
        // A repair starts only if CanRepair allows it. Refresh then shows any repair delay that
        // the repair created.
        if (data.CanRepair())
        {
            data.StartRepair();
            Refresh();
        }
    }

    private void PressedAction()
    {
        TryToChoose();
    }

    private void OnDestroy()
    {
        UnloadPic();
    }
}
