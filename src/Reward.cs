/*
 * Holds gold, vip and experience amounts, which are set only when the object is built. The
 * operators and Copy always return new instances, and empty does the same, so no shared zero
 * reward can be changed by mistake.
 */
using System;
using UnityEngine;

[Serializable]
public class Reward
{
	[SerializeField]
	private int gold;
	[SerializeField]
	private int vip;
	[SerializeField]
	private int exp;

	public Reward()
	{
		gold = 0;
		vip = 0;
		exp = 0;
	}

	public Reward(int gold, int vip, int exp)
	{
		this.gold = gold;
		this.vip = vip;
		this.exp = exp;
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

	public int Exp
	{
		get
		{
			return exp;
		}
	}
	
	public bool IsEmpty()
	{
		return Gold == 0 && Vip == 0 && Exp == 0;
	}

	public static Reward empty
	{
		get
		{
			return new Reward(0, 0, 0);
		}
	}

	public Reward Copy()
	{
		return new Reward(Gold, Vip, Exp);
	}

	public static Reward operator +(Reward reward1, Reward reward2)
	{
		return new Reward(reward1.Gold + reward2.Gold, reward1.Vip + reward2.Vip, reward1.Exp + reward2.Exp);
	}
	
	/// <summary>
	/// Each amount is scaled and rounded up separately; for example, gold 5 times 1.5 gives 7.5,
	/// which becomes 8.
	/// </summary>
	public static Reward operator *(Reward reward1, float mult)
	{
		return new Reward(Mathf.CeilToInt(reward1.Gold * mult), Mathf.CeilToInt(reward1.Vip * mult), Mathf.CeilToInt(reward1.Exp * mult));
	}
}
