/*
 * Looks up shop items and in-app purchase definitions by id, order or flag. Each lookup returns
 * the first match or null.
 */
using UnityEngine;
using System;

public class ShopDataManager : MonoBehaviour
{
	public ShopData[] shopItems = new ShopData[0];

	public IAPDefinition[] androidIAPs = new IAPDefinition[0];
	public IAPDefinition[] iosIAPs = new IAPDefinition[0];
	
	public Reward VideoRewardOverride { get; set; }
	
	/// <summary>
	/// Always returns the android list, and SetCurrentPlatformIAPs replaces that same list.
	/// </summary>
	public IAPDefinition[] GetCurrentPlatformIAPs()
	{
		return androidIAPs;
	}
	
	public void SetCurrentPlatformIAPs(IAPDefinition[] iaps)
	{
		androidIAPs = iaps;
	}
	
	public ShopData GetData(string id)
	{
		return Array.Find(shopItems, sd => sd.id == id);
	}
	
	public ShopData GetData(int order)
	{
		return Array.Find(shopItems, sd => sd.order == order);
	}
	
	public ShopData GetVideoData()
	{
		return Array.Find(shopItems, sd => sd.isVideo);
	}
	
	/// <summary>
	/// Gold selects a flagged item with a soft reward; any other currency selects a flagged item
	/// with a hard reward.
	/// </summary>
	public ShopData GetBestDataWhenInsufficientResources(CurrencyType currency)
	{
		if (currency == CurrencyType.Gold)
		{
			return Array.Find(shopItems, sd => sd.isBestWhenNotEnoughCurrency && sd.IsSoftCurrency());
		}
		else
		{
			return Array.Find(shopItems, sd => sd.isBestWhenNotEnoughCurrency && sd.IsHardCurrency());
		}
	}

	/// <summary>
	/// Returns 0 when no purchase definition for the current platform has this id.
	/// </summary>
	public float GetReferencePrice(string id)
	{
		IAPDefinition iap = Array.Find(GetCurrentPlatformIAPs(), item => item.id == id);
		
		return (iap != null) ? iap.referencePrice : 0;
	}
}
