/*
 * A CarStatBar whose overridden overload only forwards to the base behavior.
 */
using UnityEngine;

public class HitpointCarStatBar : CarStatBar
{
    public override void SetForActual(DataProperty dataProperty, int currentValue)
    {
        base.SetForActual(dataProperty, currentValue);
    }
}
