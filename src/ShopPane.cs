/*
 * Shop screen listing currency packs and video offers. Init binds each display to shop data by
 * index and subscribes to store events for price loading and completed purchases; WillDestroy
 * removes both. Prices are read from the store on each show and when the store finishes
 * initialising, and video offers get none. A click plays a rewarded video or starts a store
 * purchase. While the purchase confirmation window is open, it keeps the pane from hiding.
 */
using UnityEngine;
using MIVEFEN.MoPubLib;

public class ShopPane : Pane
{
  public ShopDisplay[] displays;
  private string[] priceStrings;
  public ShopPurchasedWindow purchasedWindow;
  public GameObject animationAnchor;

  public Sprite[] bigSoftSprites;
  public Sprite[] bigHardSprites;
  public Material iconSoftMaterial;
  public Material iconHardMaterial;

  public override void Init()
  {
    base.Init();
    var dataManager = DataManager.Instance.shopDataManager;
    // Binds the first min(shop items, displays) entries; with 6 items and 5 displays, the sixth
    // item gets no display.
    for (int i = 0; i < dataManager.shopItems.Length && i < displays.Length; i++)
    {
      displays[i].Setup(dataManager.shopItems[i]);
    }

    StoreManager.ItemPurchasedEvent += ItemPurchased;
    StoreManager.Initd += StoreInitialized;
  }

  private void StoreInitialized()
  {
    UpdatePrices();
  }

  public void SetPrices(string[] prices)
  {
    priceStrings = prices;
  }

  public override void Show()
  {
    WillShow();
    iTween.Stop(animationAnchor);
    // Starts 2 units below and slides up to y 0 over 0.5 s; Hide slides back down, with
    // HideFinished scheduled at 0.25 s.
    animationAnchor.transform.SetLocalPositionY(-2f);
    iTween.MoveTo(animationAnchor, iTween.Hash("y", 0f, "time", 0.5f));
    this.Reinvoke(ShowFinished, 0.5f);
  }
  
  public override void Hide()
  {
    WillHide();
    iTween.Stop(animationAnchor);
    iTween.MoveTo(animationAnchor, iTween.Hash("y", -2f, "time", 0.5f));
    this.Reinvoke(HideFinished, 0.25f);
  }

  protected override void ShowFinished()
  {
    base.ShowFinished();
    // The shop button is turned off in both WillShow and ShowFinished, and turned back on only
    // after the hide finishes.
    PlayerInfoBar.instance.IsShopAllowed = false;
    SwrveManager.Instance.ReportEvent("navigation.shop.enter", null);
  }

  protected override void HideFinished()
  {
    base.HideFinished();
    PlayerInfoBar.instance.IsShopAllowed = true;
  }

  public override void Refresh()
  {
    // Uses the strings given by SetPrices, one per display by index, so the array must be at least
    // as long as displays.
    if (priceStrings != null && priceStrings.Length > 0)
    {
      for (var i = 0; i < displays.Length; i++)
      {
        displays[i].SetPrice(priceStrings[i]);
      }
    }
  }

  public void ItemClicked(string id)
  {
    var data = DataManager.Instance.shopDataManager.GetData(id);
    if (data.isVideo)
    {
      // A video offer needs both a connection and a ready rewarded ad; otherwise an information
      // popup appears. Either way, no store purchase starts.
      if (AdManagerBase<AdManager>.IsConnected() && AdManagerBase<AdManager>.IsRewardedVideoReady())
      {
        SwrveReporter.ReportVideoWatched();
        AdManager.Instance.PlayVideoAd();
      }
      else
      {
        PopupManager.CreatePopup(PopupType.Confirm, null, null, "Video",
          "Unfortunately, we don't have\nan ad for you at the moment");
      }

      return;
    }
    
    // Paid items are blocked offline, and the item's order number goes into the reported event
    // name.
    if (!Device.IsConnected())
    {
      PopupManager.CreatePopup(PopupType.Confirm, null, null, "Problem",
        "You need to be connected\nto the Internet!");
      SwrveManager.Instance.ReportEvent("shop.inap" + data.order + ".purchase_no_wifi", null);
      return;
    }

    StoreManager.PurchaseItem(id);
  }

  public void ItemPurchased(string itemId)
  {
    // The confirmation window appears only when StoreManager has an additional purchase reward
    // set. It shows gold with the soft amount for soft-currency items, and VIP with the hard
    // amount otherwise.
    if (StoreManager.AdditionalPurchaseReward != null)
    {
      var data = DataManager.Instance.shopDataManager.GetData(itemId);
      if (data != null)
      {
        purchasedWindow.Show(data.IsSoftCurrency()
          ? ShopPurchasedWindow.CurrencyType.Gold
          : ShopPurchasedWindow.CurrencyType.Vip,
          data.IsSoftCurrency() ? data.softReward : data.hardReward, data.displayName);
      }
    }
  }

  private void UpdatePrices()
  {
    for (var i = 0; i < displays.Length; i++)
    {
      // Video displays get an empty price string instead of a store lookup.
      var price = displays[i].IsVideo 
                    ? string.Empty 
                    : StoreManager.GetPriceStringFor(displays[i].id);
      displays[i].SetPrice(price);
    }
  }

  protected override void WillShow()
  {
    base.WillShow();
    UpdatePrices();
    // Instant video is held off while the shop is open and allowed again when it starts hiding.
    InstantVideo.instance.SetCanShow(false);
    PlayerInfoBar.instance.IsShopAllowed = false;
  }

  protected override void WillHide()
  {
    base.WillHide();
    if (InstantVideo.instance != null)
    {
      InstantVideo.instance.SetCanShow(true);
    }
    SwrveManager.Instance.ReportEvent("navigation.shop.exit", null);
  }

  public override bool CanHide()
  {
    // Does not call base.CanHide; only an open purchase window blocks hiding.
    return !purchasedWindow.IsActive();
  }

  public override void PrepareToHide()
  {
    // Closing the window here lets a following CanHide check pass.
    if (purchasedWindow.IsActive())
    {
      purchasedWindow.Hide();
    }
  }

  public override void WillDestroy()
  {
    base.WillDestroy();
    StoreManager.ItemPurchasedEvent -= ItemPurchased;
    StoreManager.Initd -= StoreInitialized;
  }
}
