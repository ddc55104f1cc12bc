/*
 * A window that shows or hides its upgrade button and moves the refill button to match.
 */
using UnityEngine;

public class FuelWindow : Window
{
    public GameObject refillButton;
    public float initialRefillPosition;
    public GameObject upgradeButton;

    /// <summary>
    /// When active, the refill button sits at initialRefillPosition. Otherwise the upgrade button
    /// is hidden and the refill button moves to local x 0.
    /// </summary>
    public void SetUpgradeActive(bool active)
    {
        if (active)
        {
            upgradeButton.SetActive(true);
            refillButton.transform.SetLocalPositionX(initialRefillPosition);
        }
        else
        {
            upgradeButton.SetActive(false);
            refillButton.transform.SetLocalPositionX(0f);
        }
    }
}
