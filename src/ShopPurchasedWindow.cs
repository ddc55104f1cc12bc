/*
 * Shows a purchase confirmation with a VIP or gold splash, a matching icon, the amount and a name.
 * Joining the escape stack and setting the info bar's flag happen in OnEnable and OnDisable, so
 * they follow the object's active state rather than Show and Hide calls.
 */
using UnityEngine;

public class ShopPurchasedWindow : Window, IEscapeBackable {
    public SpriteRenderer splashDisplay;
    public SpriteRenderer rewardIcon;
    public TextMesh rewardDisplay;
    public TextMesh nameDisplay;
    public TextMesh titleDisplay;

    public Sprite vipSplash;
    public Sprite goldSplash;


    public enum CurrencyType { Vip = 1, Gold = 2 }

    public void Show(CurrencyType currencyType, int currencyAmount, string name) {
        splashDisplay.sprite = currencyType == CurrencyType.Vip ? vipSplash : goldSplash;
        rewardIcon.sprite = currencyType == CurrencyType.Vip ? SpriteManager.Instance.menuVipLight : SpriteManager.Instance.menuGoldLight;
        rewardDisplay.text = currencyAmount.ToString("n0", Helper.numberFormatter);
        nameDisplay.text = name;

        // Amounts of 10 or less get the shorter title.
        if (currencyAmount > 10) {
            titleDisplay.text = "Congratulations! You bought:";
        } else {
            titleDisplay.text = "Congratulations!";
        }

        Show();
    }

    void OnEnable() {
        EscapeButtonHandler.Register(this);
        PlayerInfoBar.instance.IsRewardWindowShown = true;
    }

    void OnDisable() {
        EscapeButtonHandler.Deregister(this);
        PlayerInfoBar.instance.IsRewardWindowShown = false;
    }

    public override void Hide() {
        base.Hide();
        // Lets instant videos show again once the window closes.
        InstantVideo.instance.SetCanShow(true);
    }

    public void EscapeButtonAction() {
        Hide();
    }
}
