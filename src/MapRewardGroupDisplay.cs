/*
 * Builds the rewards block for one map: its name, bonus gold and exp, and one MapRewardDisplay per
 * goal step stacked downward from displayPlacement, then a separator. Create must place the
 * displays before the separator, since PlaceSeparator reads where PlaceDisplays left the marker.
 */
using UnityEngine;

public class MapRewardGroupDisplay : MonoBehaviour {
    private const string prefabPath = "Prefabs/MapRewardsGroup";
    public TextMesh mapNameDisplay;
    public TextMesh bonusGoldDisplay;
    public TextMesh bonusExpDisplay;
    private MapData data;
    private MapRewardDisplay[] displays;
    public Transform separator;
    public Transform displayPlacement;
    public float displayHeight;
    private float initialPlacementPos;

    public static MapRewardGroupDisplay Create(MapData data) {
        MapRewardGroupDisplay display = CreationHelper.Spawn<MapRewardGroupDisplay>(prefabPath, Vector3.zero);
        display.data = data;
        display.mapNameDisplay.text = data.displayName;
        Goal goal = display.data.goal;
        display.displays = new MapRewardDisplay[goal.TotalSteps];

        for (int i = 0; i < display.displays.Length; i++) {
            display.displays[i] = MapRewardDisplay.Create(goal.steps[i]);
        }

        display.PlaceDisplays();
        display.PlaceSeparator();
        display.SetBonusValues();

        return display;
    }


    public float GetHeight() {
        // Height is the number of rows plus one, minus twice the starting y, and never less than
        // five rows. For example, 3 steps with displayHeight 1 and a starting y of -0.5 give max(4
        // + 1, 5) = 5.
        return Mathf.Max((displays.Length + 1) * displayHeight - 2f * initialPlacementPos, 5f * displayHeight);
    }

    private void PlaceDisplays() {
        initialPlacementPos = displayPlacement.localPosition.y;

        Transform T = transform;

        for (int i = 0; i < displays.Length; i++) {
            Transform t = displays[i].transform;
            t.parent = T;
            t.localPosition = displayPlacement.localPosition;
            // Moves the marker down one row per display, so it ends one row below the last
            // display.
            displayPlacement.localPosition += -Vector3.up * displayHeight;
        }
    }

    private void PlaceSeparator() {
        Vector3 pos = displayPlacement.localPosition;
        // The separator goes at the marker or at least three rows down, whichever is lower.
        pos.y = Mathf.Min(-3f * displayHeight, pos.y);
        separator.localPosition = pos;
    }

    void SetBonusValues() {
        bonusGoldDisplay.text = data.GetCollectableGold().ToString("n0", Helper.numberFormatter);
        bonusExpDisplay.text = data.GetCollectableExp().ToString("n0", Helper.numberFormatter);
    }

    public void Refresh() {
        SetBonusValues();

        for (int i = 0; i < displays.Length; i++) {
            displays[i].Refresh();
        }
    }
}
