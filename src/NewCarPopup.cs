/*
 * Two-choice popup whose confirm handlers each run an optional callback and then destroy it; Start
 * centres it at the world origin.
 */
using System;
using UnityEngine;

public class NewCarPopup : Popup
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
    transform.position = Vector3.zero;
  }
}
