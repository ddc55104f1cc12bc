/*
 * Serializable entry for one shop item, with its rewards, display text, flags and picture index.
 */
using System;

[Serializable]
public class ShopData
{
	public string id;
	public int order;
	
	public int softReward;
	public int hardReward;
	public string displayName;

	public bool disablesAds;
	public bool isVideo;
	
	public int picIndex;
	public string shopHeader;
	public string shopLabel;
	
	public bool isBestWhenNotEnoughCurrency;
	
	/// <summary>
	/// An item with both rewards above zero counts as both soft and hard currency.
	/// </summary>
	public bool IsSoftCurrency()
	{
		return softReward > 0;
	}

	public bool IsHardCurrency()
	{
		return hardReward > 0;
	}
}
