/*
 * Shows one integer with spaces between thousands groups, either set instantly or counted up or
 * down over time. Update runs only while the component is enabled, so enabling it starts an
 * animation and disabling it ends one.
 */
using UnityEngine;
using System.Globalization;

public class PlayerInfoBarItem : MonoBehaviour
{
  public TextMesh display;
  private int val;
  private int prevVal;
  private int nextVal;
  private float animProgress;
  private bool isBeingAnimated;
  private NumberFormatInfo numberFormatter;
  private float speed = 1.0f;

  void Awake()
  {
    enabled = isBeingAnimated;
    numberFormatter = NumberFormatInfo.InvariantInfo.Clone() as NumberFormatInfo;
    // Invariant format with a space separator, so 1234567 shows as "1 234 567".
    numberFormatter.NumberGroupSeparator = " ";
  }

  public void SetImmediate(int newVal)
  {
    enabled = false;
    val = newVal;
    Refresh();
  }

  /// <summary>
  /// Set the value but animate it going there, and refresh
  /// </summary>
  public void SetAnimated(int newVal)
  {
    // An unchanged value starts no animation.
    if (val != newVal)
    {
      animProgress = 0f;
      nextVal = newVal;
      prevVal = val;
      enabled = true;
    }
  }

  void Update()
  {
    if (animProgress < 1f)
    {
      // With speed 1 the count takes one second. From 100 to 300, progress 0.5 shows 200; the cast
      // truncates fractional values toward zero.
      animProgress += Time.deltaTime * speed;
      val = (int)Mathf.Lerp(prevVal, nextVal, animProgress);
      Refresh();
    }
    else
    {
      val = nextVal;
      Refresh();
      enabled = false;
    }
  }

  public void StopAnimation()
  {
    // Only an animation in progress is finished here; its value snaps to the target.
    if (enabled)
    {
      val = nextVal;
      enabled = false;
      Refresh();
    }
  }

  private void Refresh()
  {
    display.text = val.ToString("n0", numberFormatter);
  }
}
