/*
 * Holds a price that can be in gold, in vip currency, or in both, and answers which of them are
 * set. The amounts are private serialized fields, so they are set only through the constructors or
 * the WithGold and WithVip factories.
 */
using System;
using UnityEngine;

[Serializable]
public class Price
{
	[SerializeField]
	private int gold;
	[SerializeField]
	private int vip;

	public Price()
	{
		gold = 0;
		vip = 0;
	}

	public Price(int gold, int vip)
	{
		this.gold = gold;
		this.vip = vip;
	}

	public int Gold
	{
		get
		{
			return gold;
		}
	}

	public int Vip
	{
		get
		{
			return vip;
		}
	}

	public static Price WithGold(int gold)
	{
		return new Price(gold, 0);
	}

	public static Price WithVip(int vip)
	{
		return new Price(0, vip);
	}

	/// <summary>
	/// An amount counts as a price only when it is above zero, so a stored zero means no price in
	/// that currency.
	/// </summary>
	public bool HasGoldPrice()
	{
		return gold > 0;
	}

	public bool HasVipPrice()
	{
		return vip > 0;
	}

	public bool HasBothPrices()
	{
		return gold > 0 && vip > 0;
	}

	/// <summary>
	/// Checks for exact zeros, so it is true only when neither amount was set.
	/// </summary>
	public bool HasNoPrices()
	{
		return gold == 0 && vip == 0;
	}
	
	public override string ToString()
	{
		return string.Format("[Price: Gold={0}, Vip={1}]", Gold, Vip);
	}
}
