/*
 * Fills the gold, silver and bronze tier labels with the given texts and shows the object.
 */
using UnityEngine;

public class ResultsGoalTiers : MonoBehaviour {
    public TextMesh goldLabel;
    public TextMesh silverLabel;
    public TextMesh bronzeLabel;

    public void Show(string gold, string silver, string bronze) {
        goldLabel.text = gold;
        silverLabel.text = silver;
        bronzeLabel.text = bronze;
        gameObject.SetActive(true);
    }
}
