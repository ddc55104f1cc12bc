/*
 * Serializable gold and vip amounts that GetCurrent turns into a new Price.
 */
using System;

[Serializable]
public class EditorPrice
{
	public int gold;
	public int vip;

	public Price GetCurrent()
	{
		return new Price(gold, vip);
	}
}
