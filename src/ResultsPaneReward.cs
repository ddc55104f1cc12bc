/*
 * Copies a reward's gold, VIP and exp into fields, writes them as plain integers to the three
 * labels and shows the object; Hide only deactivates it.
 */
using UnityEngine;

public class ResultsPaneReward : MonoBehaviour {
    public TextMesh xpDisplay;
    public TextMesh goldDisplay;
    public TextMesh vipDisplay;
    private int gold;
    private int vip;
    private int xp;

    public void Set(Reward reward) {
        gold = reward.Gold;
        vip = reward.Vip;
        xp = reward.Exp;

        Refresh();

        gameObject.SetActive(true);
    }

    void Refresh() {
        goldDisplay.text = gold.ToString();
        vipDisplay.text = vip.ToString();
        xpDisplay.text = xp.ToString();
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
