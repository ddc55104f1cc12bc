/*
 * Serializable record of one promo pack: ids, required race, cash and VIP amounts, duration and
 * flags.
 */
using UnityEngine;

[System.Serializable]
public class PromoPackData {

	public string id;

	public string carId;

	public int minimumRace;

	public int cashAmount;

	public int vipAmount;

	public int durationHours;

	public string iapId;

	public bool isStarter;

	public bool infiniteEnergy;
}
