/*
 * Main menu pane with its own show and hide animation: the background fades and the play bar
 * slides between y -1 and -0.66 over 0.5 s, then the matching finished hook runs. Private action
 * methods send button presses to the menu controller, the store restore call and promo reporting.
 */
using UnityEngine;

public class MainPane : Pane
{
    public GameObject playBar;
    public GameObject bg;
    public PromoPackMainDisplay promoDisplay;

    public override void Show()
    {
        WillShow();
        // Resetting the bar to -1 makes each slide start from the hidden position, even if an
        // earlier tween stopped partway.
        playBar.transform.SetLocalPositionY(-1f);
        iTween.FadeTo(bg, 1f, 0.5f);
        iTween.MoveTo(playBar, iTween.Hash("y", -0.66f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        // The 0.5 s delay matches the tween time, so ShowFinished runs when the slide ends.
        this.Invoke(ShowFinished, 0.5f);
        promoDisplay.Refresh();
    }

    public override void Hide()
    {
        WillHide();
        // Stops any running show slide first so two moves do not act on the bar at once.
        iTween.Stop(playBar);
        iTween.FadeTo(bg, 0f, 0.5f);
        iTween.MoveTo(playBar, iTween.Hash("y", -1f, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
        this.Invoke(HideFinished, 0.5f);
    }

    protected override void HideFinished()
    {
        base.HideFinished();
        // Stops both tweens once hidden so nothing keeps animating.
        iTween.Stop(playBar);
        iTween.Stop(bg);
    }

    private void ShowGarageAction()
    {
        MenuControl.instance.ShowPane(PaneType.Garage, true);
    }

    private void ShowSingleAction()
    {
        MenuControl.instance.ShowSinglePlayer();
    }

    private void Restore()
    {
        // The lock is set before the restore call, so further presses do nothing while it stays
        // set.
        if (!StoreManager.IsLocked)
        {
            StoreManager.IsLocked = true;
            Unibiller.restoreTransactions();
        }
    }

    private void SpecialPackAction()
    {
        SwrveReporter.ReportPromoPackClick();
        MenuControl.instance.ShowPromo(false);
    }

    private void ShowAchievsAction()
    {
        MenuControl.instance.ShowPane(PaneType.Achievements, true);
    }

    private void ShowShopAction()
    {
        MenuControl.instance.ShowShop();
    }

    private void SettingsAction()
    {
        MenuControl.instance.ShowOptions();
    }

    private void ExitAction()
    {
        MenuControl.instance.GoBack();
    }
}
