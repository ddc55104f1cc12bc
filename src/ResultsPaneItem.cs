/*
 * Fills and shows one results row: position, name, car, upgrade count, and a third column holding
 * a custom label, a formatted time or a goal count. Positions come in zero-based and are shown
 * one-based, so 0 displays as 1.
 */
using UnityEngine;

public class ResultsPaneItem : MonoBehaviour {
    public TextMesh positionDisplay;
    public TextMesh nameDisplay;
    public TextMesh timeDisplay;
    public TextMesh carDisplay;
    public TextMesh upgradesDisplay;

    public void Show(int position, string name, string customLabel, string carName, int upgradeCount, bool hasCancelled) {
        positionDisplay.text = (position + 1).ToString();
        nameDisplay.text = name;
        // A cancelled racer shows Cancelled! in place of the label.
        timeDisplay.text = hasCancelled ? "Cancelled!" : customLabel;
        carDisplay.text = carName;
        upgradesDisplay.text = upgradeCount.ToString();
        gameObject.SetActive(true);
    }

    public void Show(int position, string name, float time, string carName, int upgradeCount, bool hasCancelled) {
        positionDisplay.text = (position + 1).ToString();
        nameDisplay.text = name;
        timeDisplay.text = hasCancelled ? "Cancelled!" : Timer.FormatTime(time);
        carDisplay.text = carName;
        upgradesDisplay.text = upgradeCount.ToString();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Puts the goal count in the time column.
    /// </summary>
    public void ShowWithGoal(int position, string name, int goalCount, string carName, int upgradeCount, bool hasCancelled) {
        positionDisplay.text = (position + 1).ToString();
        nameDisplay.text = name;
        timeDisplay.text = goalCount.ToString();
        carDisplay.text = carName;
        upgradesDisplay.text = upgradeCount.ToString();
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
