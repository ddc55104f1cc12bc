/*
 * While enabled, shows current XP over the next level's XP with group separators, redrawing on
 * each player data change.
 */
using UnityEngine;

public class XPDisplayBar : MonoBehaviour {
    public TextMesh display;

    void OnEnable() {
        Refresh();
        PlayerData.ChangedEvent += Refresh;
    }

    void OnDisable() {
        PlayerData.ChangedEvent -= Refresh;
    }

    void Refresh() {
        display.text = PlayerData.Xp.ToString("n0", Helper.numberFormatter) + " / " + PlayerData.NextLevelXP().ToString("n0", Helper.numberFormatter);
    }
}
