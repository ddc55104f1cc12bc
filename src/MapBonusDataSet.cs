/*
 * Groups a map's gold, experience, nitro and repair bonus amounts with the bonus set prefab name.
 */
using UnityEngine;

[System.Serializable]
public class MapBonusDataSet
{
    public string bonusSetPrefabName;

    public MapBonusData goldBonus;
    public MapBonusData expBonus;
    public MapBonusData nitroBonus;
    public MapBonusData repairBonus;
}
