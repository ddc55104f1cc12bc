/*
 * Serializable gold, vip and exp amounts that GetCurrent turns into a new Reward.
 */
using System;

[Serializable]
public class EditorReward
{
	public int gold;
	public int vip;
	public int exp;
	
	public Reward GetCurrent()
	{
		return new Reward(gold, vip, exp);
	}
}
