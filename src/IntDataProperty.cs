/*
 * Integer DataProperty whose SetupLevel stores each level value unscaled, unlike the float
 * variant's factor of 100.
 */
using System;

[Serializable]
public class IntDataProperty : DataProperty
{
	public IntDataProperty()
	{
	}

	public void SetupLevel(int index, Price price, int value, int upgradeTime, Price upgradeSkipCost, int power)
	{
		Resize(index + 1);
		levelCosts[index] = price;
		levelValues[index] = value;
		levelUpgradeTimes[index] = upgradeTime;
		levelUpgradeSkipCosts[index] = upgradeSkipCost;
		levelPower[index] = power;
	}
}
