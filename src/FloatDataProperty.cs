/*
 * Stores float level values in the base DataProperty arrays as integers scaled by 100, and formats
 * the float readings for display with an optional suffix.
 */
using UnityEngine;

[System.Serializable]
public class FloatDataProperty : DataProperty
{
	public FloatDataProperty()
	{
	}

	protected override float Factor { get { return 100; } }

	public override string ParamToCurrentString(int param, string suffix = null)
	{
		// The raw param is divided by the factor first, so 250 shows as 2.5 before the current
		// value.
		return RoundToCentesimal(param / Factor) + suffix + "/" + CurrentFloatValue + suffix;
	}

	public override string CurrentToMaxString(string suffix = null)
	{
		return CurrentFloatValue + suffix + "/" + MaxFloatValue + suffix;
	}

	public override string ValueString(string suffix = null)
	{
		return CurrentFloatValue + suffix;
	}

	public override string NextValueString(string suffix = null)
	{
		return NextFloatValue + suffix;
	}

	public override string MaxValueString(string suffix = null)
	{
		return MaxFloatValue + suffix;
	}

	public void SetupLevel(int index, Price price, float value, int upgradeTime, Price upgradeSkipCost, int power)
	{
		Resize(index + 1);
		levelCosts[index] = price;
		// The cast truncates toward zero, so 1.25 is stored as 125 and 0.999 as 99.
		levelValues[index] = (int)(value * Factor);
		levelUpgradeTimes[index] = upgradeTime;
		levelUpgradeSkipCosts[index] = upgradeSkipCost;
		levelPower[index] = power;
	}
}
