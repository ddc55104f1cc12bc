/*
 * Base popup with a title, body text and optional confirm and close callbacks; each button runs
 * its callback and then destroys the popup. Init registers the popup for the escape button and
 * OnDestroy deregisters it, so escape acts as close while the popup exists.
 */
using System;
using UnityEngine;

public class Popup : MonoBehaviour, IEscapeBackable
{
  public TextMesh labelDisplay;
  public TextMesh bodyDisplay;
  protected Action onConfirmAction;
  protected Action onCloseAction;

  /// <summary>
  /// Must be called for escape handling to work and for the callbacks to be set.
  /// </summary>
  public void Init(Action confirmAction, Action closeAction)
  {
    EscapeButtonHandler.Register(this);
    onConfirmAction = confirmAction;
    onCloseAction = closeAction;
  }

  public void SetStrings(string label, string body)
  {
    labelDisplay.text = label;
    bodyDisplay.text = body;
  }

  private void ConfirmAction()
  {
    if (onConfirmAction != null)
    {
      onConfirmAction();
    }
    Close();
  }
  
  private void CloseAction()
  {
    if (onCloseAction != null)
    {
      onCloseAction();
    }
    Close();
  }

  /// <summary>
  /// Close the popup
  /// </summary>
  public void Close()
  {
    Destroy(gameObject);
  }

  public void EscapeButtonAction()
  {
    CloseAction();
  }

  void OnDestroy()
  {
    EscapeButtonHandler.Deregister(this);
  }
}
