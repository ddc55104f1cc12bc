/*
 * Amount granted by one collectable bonus type; zero unless set.
 */
using UnityEngine;

[System.Serializable]
public class MapBonusData
{
    public int amount;

    public MapBonusData()
    {
        amount = 0;
    }
}
