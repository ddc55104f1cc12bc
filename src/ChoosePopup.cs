/*
 * A popup offering two choices: each confirm handler runs its callback if one is assigned, then
 * destroys the popup. Start places it at z -4.
 */
using System;
using UnityEngine;

public class ChoosePopup : Popup
{
  public Action Choose1 = null;
  public Action Choose2 = null;
  public Action Back = null;

  private void ConfirmAction1()
  {
    if (Choose1 != null)
    {
      Choose1();
    }
    
    Close();
  }

  private void ConfirmAction2()
  {
    if (Choose2 != null)
    {
      Choose2();
    }

    Close();
  }

  void Start()
  {
    transform.position = new Vector3(0f, 0f, -4f);
  }
}
