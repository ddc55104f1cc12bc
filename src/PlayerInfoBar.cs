/*
 * Header bar showing gold, VIP currency, level and XP progress, kept in sync through
 * PlayerData.ChangedEvent. While the bar is showing, changes animate; while it is hidden they
 * apply instantly. Hide finishes any running animations, so a later show starts from the final
 * values. The shop button is visible only when the shop is allowed and no reward window is shown,
 * and either setter recomputes this.
 */
using UnityEngine;

public class PlayerInfoBar : MonoBehaviour
{
  public bool isShowing;
  public static PlayerInfoBar instance;
  public PlayerInfoBarItem goldDisplay;
  public PlayerInfoBarItem vipDisplay;
  public PlayerInfoBarItem levelDisplay;
  public ProgressBar xpBarDisplay;
  public GameObject shopButton;
  /// <summary>
  /// The last XP and level seen, used to detect a change and to count levels gained between
  /// refreshes.
  /// </summary>
  private bool isRewardWindowShown;
  private int lastXP;
  private int lastLevel;
  private bool isShopAllowed = true;

  public bool IsShopAllowed
  {
    set
    {
      isShopAllowed = value;
      RefreshShopButton();
    }
  }

  public bool IsRewardWindowShown
  {
    set
    {
      isRewardWindowShown = value;
      RefreshShopButton();
    }
  }

  public void Init()
  {
    // The static instance is set only here, so other panes reading PlayerInfoBar.instance need
    // Init to have run.
    instance = this;
  }

  void Awake()
  {
    // Mirrors whether the object starts active, since Show and Hide keep this flag and the
    // activation state together.
    isShowing = gameObject.activeSelf;
  }
  
  void Start()
  {
    // The displays are filled before the baselines are taken and the events subscribed; OnDestroy
    // removes the same three handlers.
    RefreshImmediate();
    lastXP = PlayerData.Xp;
    lastLevel = PlayerData.Level;
    PlayerData.ChangedEvent += Refresh;
    PlayerData.InsufficientGoldEvent += InsufficientGold;
    PlayerData.InsufficientVipEvent += InsufficientVip;
  }

  void OnDestroy()
  {
    PlayerData.ChangedEvent -= Refresh;
    PlayerData.InsufficientGoldEvent -= InsufficientGold;
    PlayerData.InsufficientVipEvent -= InsufficientVip;
  }

  private void Refresh()
  {
    if (isShowing)
    {
      RefreshAnimated();
    }
    else
    {
      RefreshImmediate();
    }
    
    lastXP = PlayerData.Xp;
    lastLevel = PlayerData.Level;
  }

  private void RefreshImmediate()
  {
    goldDisplay.SetImmediate(PlayerData.Gold);
    vipDisplay.SetImmediate(PlayerData.Vip);
    
    // Level is shown one higher than stored, so a stored level 0 reads 1.
    levelDisplay.SetImmediate(PlayerData.Level + 1);
    xpBarDisplay.SetImmediate(PlayerData.LevelProgress);
  }

  private void RefreshAnimated()
  {
    goldDisplay.SetAnimated(PlayerData.Gold);
    vipDisplay.SetAnimated(PlayerData.Vip);
    
    levelDisplay.SetAnimated(PlayerData.Level + 1);
    if (PlayerData.Xp != lastXP || PlayerData.Level != lastLevel)
    {
      // Each level gained since the last refresh adds 1 to the target value. Going from level 3 to
      // level 4 at progress 0.25 gives the bar 1.25.
      xpBarDisplay.SetAnimated(PlayerData.LevelProgress + (PlayerData.Level - lastLevel));
    }
  }
  
  public void Show()
  {
    isShowing = true;
    gameObject.SetActive(true);
  }
  
  public void Hide()
  {
    goldDisplay.StopAnimation();
    vipDisplay.StopAnimation();
    levelDisplay.StopAnimation();
    // Stops each display so its value jumps to its target before the bar deactivates.
    xpBarDisplay.StopAnimation(false);

    isShowing = false;
    gameObject.SetActive(false);
  }

  private void InsufficientGold()
  {
  }

  private void InsufficientVip()
  {
  }

  private void ToggleShopButton(bool show)
  {
    shopButton.SetActive(show);
  }

  private void DebugExpAction()
  {
    // Adds 200 XP on demand.
    PlayerData.AddExp(200);
  }

  private void ShopAction()
  {
    MenuControl.instance.ShowShop();
  }

  private void RefreshShopButton()
  {
    ToggleShopButton(isShopAllowed && !isRewardWindowShown);
  }
}
