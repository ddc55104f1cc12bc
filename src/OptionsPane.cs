/*
 * Shows and cycles the camera mode, steering method and speed units kept in Options, with one
 * label per setting. Each Change action computes the next value, stores it in Options and
 * refreshes only its own label. Options.Save runs when the pane starts hiding. Show and Hide slide
 * an anchor two units vertically.
 */
using UnityEngine;
using MIVEFEN.MoPubLib;

public class OptionsPane : Pane
{
  public TextMesh chosenCameraModeDisplay;
  public TextMesh chosenSteeringMethodDisplay;
  public TextMesh chosenSpeedUnitsDisplay;
  public GameObject animationAnchor;
  public Window galleryWindow;

  protected override void WillShow()
  {
    // Labels are set before base.WillShow activates the object.
    RefreshCamera();
    RefreshSteering();
    RefreshUnits();
    base.WillShow();
  }

  protected override void WillHide()
  {
    base.WillHide();
    Options.Save();
  }

  public override void Show()
  {
    WillShow();
    iTween.Stop(animationAnchor);
    // Stops any running tween first, so a show that interrupts a hide restarts the slide from y 2.
    animationAnchor.transform.SetLocalPositionY(2f);
    iTween.MoveTo(animationAnchor, iTween.Hash("y", 0f, "time", 0.5f));
    this.Reinvoke(ShowFinished, 0.5f);
  }
  
  public override void Hide()
  {
    WillHide();
    iTween.Stop(animationAnchor);
    iTween.MoveTo(animationAnchor, iTween.Hash("y", 2f, "time", 0.5f));
    // HideFinished is scheduled at 0.25 s, halfway through the 0.5 s slide, so the pane
    // deactivates before the anchor reaches y 2.
    this.Reinvoke(HideFinished, 0.25f);
  }

  private void RefreshCamera()
  {
    // The generic word stays on screen if the mode matches neither case.
    var name = "Camera";
    switch (Options.CameraMode)
    {
      case CameraFollowMode.Normal:
        name = "Normal";
        break;
      case CameraFollowMode.Immersive:
        name = "Immersive";
        break;
    }
    chosenCameraModeDisplay.text = name;
  }

  private void RefreshSteering()
  {
    var name = "Steering";
    switch (Options.SteeringMethod)
    {
      case SteeringMethod.Tilt:
        name = "Tilt";
        break;
      case SteeringMethod.Buttons:
        name = "Buttons";
        break;
    }
    chosenSteeringMethodDisplay.text = name;
  }

  private void RefreshUnits()
  {
    var name = "Units";
    switch (Options.SpeedUnits)
    {
      case SpeedDisplayUnits.KPH:
        // KPH is labelled "KMH".
        name = "KMH";
        break;
      case SpeedDisplayUnits.MPH:
        name = "MPH";
        break;
    }
    chosenSpeedUnitsDisplay.text = name;
  }

  private void ChangeCameraAction()
  {
    // If the current mode matches neither case, the initial Normal is kept.
    var mode = CameraFollowMode.Normal;
    switch (Options.CameraMode)
    {
      case CameraFollowMode.Normal:
        mode = CameraFollowMode.Immersive;
        break;
      case CameraFollowMode.Immersive:
        mode = CameraFollowMode.Normal;
        break;
    }
    Options.CameraMode = mode;
    RefreshCamera();
  }

  private void ChangeSteeringAction()
  {
    var mode = SteeringMethod.Tilt;
    switch (Options.SteeringMethod)
    {
      case SteeringMethod.Tilt:
        mode = SteeringMethod.Buttons;
        break;
      case SteeringMethod.Buttons:
        // Switching back to tilt happens only when the device can tilt; otherwise Buttons stays
        // selected and the toggle changes nothing.
        mode = Device.CanTilt()
                 ? SteeringMethod.Tilt
                 : SteeringMethod.Buttons;
        break;
    }
    Options.SteeringMethod = mode;
    RefreshSteering();
  }

  private void ChangeUnitAction()
  {
    // An unmatched current value resets the units to KPH.
    var mode = SpeedDisplayUnits.KPH;
    switch (Options.SpeedUnits)
    {
      case SpeedDisplayUnits.KPH:
        mode = SpeedDisplayUnits.MPH;
        break;
      case SpeedDisplayUnits.MPH:
        mode = SpeedDisplayUnits.KPH;
        break;
    }
    Options.SpeedUnits = mode;
    RefreshUnits();
  }

  private void GalleryAction()
  {
    MenuControl.instance.ShowGalleryWindow();
  }
}
