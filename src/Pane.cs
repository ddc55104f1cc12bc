/*
 * Base menu screen. Show and Hide run their Will and Finished steps back to back, and those steps
 * report to MenuControl. Subclasses override them to insert animations and delayed callbacks. Init
 * runs lazily on the first show if it was not called earlier.
 */
using UnityEngine;

public class Pane : MonoBehaviour, IEscapeBackable
{
  public PaneType type;
  public bool hasBottomBar;
  protected bool isInitialized;

  public virtual void Init()
  {
    isInitialized = true;
  }

  public virtual void Refresh()
  {
  }

  protected virtual void WillShow()
  {
    if (!isInitialized)
    {
      Init();
    }
    // WillShow activates the object; in this base class, HideFinished is where it is deactivated.
    gameObject.SetActive(true);
  }

  protected virtual void ShowFinished()
  {
    MenuControl.instance.PaneShown(this);
  }

  protected virtual void WillHide()
  {
    MenuControl.instance.PaneWillHide(this);
  }

  protected virtual void HideFinished()
  {
    gameObject.SetActive(false);
    MenuControl.instance.PaneHidden(this);
  }

  public virtual void Show()
  {
    WillShow();
    ShowFinished();
  }

  public virtual void Hide()
  {
    WillHide();
    HideFinished();
  }

  public virtual bool CanHide()
  {
    return true;
  }

  public virtual void PrepareToHide()
  {
  }

  public void EscapeButtonAction()
  {
    // Escape is ignored while menu input is disabled; otherwise the virtual Back runs, which by
    // default goes back a screen.
    if (MenuControl.inputEnabled)
    {
      Back();
    }
  }

  protected virtual void Back()
  {
    MenuControl.instance.GoBack();
  }

  public virtual void WillDestroy()
  {
  }
}
