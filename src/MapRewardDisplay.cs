/*
 * Shows the reward of one goal step: gold, Vip and exp amounts, a status light and a trophy icon.
 * Create spawns the prefab, stores the step and calls Refresh. Subclasses can override the status
 * and trophy hooks to change how those two parts are drawn.
 */
using UnityEngine;

public class MapRewardDisplay : MonoBehaviour
{
    protected const string prefabPath = "Prefabs/MapRewardDisplay";

    private Goal.GoalStep step;

    public SpriteRenderer statusIcon;
    public SpriteRenderer icon;
    public TextMesh goldRewardDisplay;
    public TextMesh vipRewardDisplay;
    public TextMesh expRewardDisplay;

    public static MapRewardDisplay Create(Goal.GoalStep step)
    {
        MapRewardDisplay display = CreationHelper.Spawn<MapRewardDisplay>(prefabPath);
        display.step = step;
        display.Refresh();
        return display;
    }

    /// <summary>
    /// Completed steps get the green light and all others get the red light.
    /// </summary>
    protected virtual void SetStatusDisplay(bool done)
    {
        statusIcon.sprite = done ? SpriteManager.Instance.menuLightGreen : SpriteManager.Instance.menuLightRed;
    }

    protected virtual void SetTrophyDisplay(GoalTrophy trophy)
    {
        icon.sprite = SpriteManager.Instance.GetTrophyIcon(trophy); 
    }

    public void Refresh()
    {
        goldRewardDisplay.text = step.reward.Gold.ToString();
        vipRewardDisplay.text = step.reward.Vip.ToString();
        expRewardDisplay.text = step.reward.Exp.ToString();
        SetStatusDisplay(step.completed);
        SetTrophyDisplay(step.trophy);
    }
}
