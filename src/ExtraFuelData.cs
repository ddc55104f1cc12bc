/*
 * Serializable pair of a fuel refill time and the price of skipping that wait.
 */
using System;

[Serializable]
public class ExtraFuelData
{
	public int refillTime;
	public Price skipRefillCost;

	public ExtraFuelData()
	{

	}

	public ExtraFuelData(int refillTime, Price skipRefillCost)
	{
		this.refillTime = refillTime;
		this.skipRefillCost = skipRefillCost;
	}
}
