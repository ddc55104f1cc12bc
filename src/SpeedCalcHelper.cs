using UnityEngine;

/// <summary>
/// The tables hold flat (input, factor) pairs sorted by ascending input.
/// </summary>
public static class SpeedCalcHelper
{
    /*
     * CONSTANTS
     */
    private static readonly float[] adjustmentFactors =
        {
            0.4f, 4, 0.5f, 2, 0.6f, 1.5f, 0.7f, 1.27f, 0.8f, 1.14f, 0.9f, 1.06f, 1, 1, 1.1f, 0.96f, 1.2f, 0.93f, 1.3f, 0.9f,
            1.4f, 0.88f, 1.5f, 0.86f, 1.6f, 0.85f, 1.7f, 0.83f, 1.8f, 0.83f, 1.9f, 0.81f, 2, 0.81f
        };

    private static readonly float[] limitFactors =
        {
            30, 0.228494623655914f, 40, 0.309139784946237f, 50, 0.403225806451613f, 60, 0.504032258064516f, 70, 0.611559139784946f,
            80, 0.732526881720430f, 90, 0.860215053763441f, 100, 1.001344086021510f, 110, 1.162634408602150f, 120,
            1.337365591397850f, 130, 1.532258064516130f
        };

    /*
     * EXPOSED FUNCTIONS
     */
	/// <summary>
	/// Returns the multiplier appropriate for the supplied adjustment
	/// </summary>
	public static float GetAdjustmentFactor(float adjustment)
	{
		// Example: an adjustment of 1.25 lies halfway between 1.2 (0.93) and 1.3 (0.9), giving
		// 0.915.
		return GetFactor(adjustmentFactors, adjustment);
	}

	/// <summary>
	/// Returns the multiplier appropriate for the supplied speed limit
	/// </summary>
	public static float GetSpeedLimitFactor(float speedLimit)
	{
		return GetFactor(limitFactors, speedLimit);
	}

    /// <summary>
    /// Helper function to interpolate their respective values taken from
    /// the data tables
    /// </summary>
    private static float GetFactor(float[] factorTable, float inputVal)
    {
        // iterate over values
        int foundIndex = factorTable.Length;
        // Finds the first pair whose input is strictly greater than inputVal.
        for (int x = 0; x < factorTable.Length / 2; x++)
        {
            if (factorTable[x * 2] > inputVal)
            {
                foundIndex = x * 2;
                break;
            }
        }

        // super-min
        if(foundIndex == 0)
        {
            // Inputs below the first table entry get the first factor, without extrapolation.
            return factorTable[1];
        }

        // super-max
        if(foundIndex == factorTable.Length)
        {
            // Inputs at or above the last entry (no match) get the last factor.
            return factorTable[factorTable.Length - 1];
        }

        // lerp time!
        float t = (factorTable[foundIndex] - inputVal) / (factorTable[foundIndex] - factorTable[foundIndex-2]);
        // t is 0 at the upper entry and 1 at the lower one, so the factors are passed in reversed
        // order.
        return Mathf.Lerp(factorTable[foundIndex + 1], factorTable[foundIndex - 1], t);
    }
}
