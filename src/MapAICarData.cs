/*
 * Names one AI opponent car and the upgrade levels it races with.
 */
using UnityEngine;

[System.Serializable]
public class MapAICarData
{
    public string carId;
    public CarUpgradeLevels upgradeLevels;
}
