/*
 * Tells the player they lack gold or VIP currency. When the shop data offers a suitable item, the
 * popup's confirm buys it. The Price overload picks the currency and stores an optional event
 * name; a purchase sets that name as the currency event override and reports a tap event, and
 * cancelling clears the override.
 */
using UnityEngine;

public class InsufficientFundsPopup : Popup
{
  public GameObject goldGroup;
  public GameObject vipGroup;
  private string customEvent;

  public void Init(Price price, string customEvent = null)
  {
    this.customEvent = customEvent;
    // Gold wins whenever the price has any gold part, so a mixed price shows the gold group.
    Init(price.HasGoldPrice() ? CurrencyType.Gold : CurrencyType.Vip);
  }

  public void Init(CurrencyType currencyType)
  {
    if (currencyType == CurrencyType.Gold)
    {
      goldGroup.SetActive(true);
      vipGroup.SetActive(false);
    }
    else
    {
      goldGroup.SetActive(false);
      vipGroup.SetActive(true);
    }

    var data = DataManager.Instance.shopDataManager.GetBestDataWhenInsufficientResources(currencyType);

    if (data != null)
    {
      Init(() => InitiatePurchase(data.id),
          () => CancelPurchase());
    }
    else
    {
      // With no suggested item, the confirm and close actions are null, so either button only
      // closes the popup.
      base.Init(null, null);
    }
  }

  private void InitiatePurchase(string id)
  {
    if (!string.IsNullOrEmpty(customEvent))
    {
      StoreManager.CurrencyEventOverride = customEvent;
      SwrveReporter.ReportEvent(customEvent + ".tap_buy");
    }

    StoreManager.PurchaseItem(id);
  }

  private void CancelPurchase()
  {
    if (!string.IsNullOrEmpty(customEvent))
    {
      StoreManager.CurrencyEventOverride = null;
    }
  }
}
