/*
 * Per-map AI tuning: skill and nitro factors (default 1), recommended player stats and the
 * opponent cars.
 */
using UnityEngine;

[System.Serializable]
public class MapAIData
{
    public float skill = 1;
    public float nitroFactor = 1;
    public float skillModifier;

    public int recommendedLevel;
    public int recommendedUpgradeCount;
    public int recommendedPower;

    public MapAICarData[] aiCars;
}
