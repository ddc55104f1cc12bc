/*
 * Drives one car stat bar: a shader-cutoff fill on the bar renderer plus an optional text label,
 * both fed from a DataProperty. The SetFor methods choose which DataProperty string goes on the
 * label (actual, next, or upgrade level). SetBarProgress turns one or two progress values into
 * shader cutoffs. SetForMax and SetForInf fill the bar completely and show fixed text, while Show
 * and Hide toggle the whole object.
 */
using UnityEngine;

public class CarStatBar : MonoBehaviour
{
    public CarStatType statType;

    public string suffix;

    public TextMesh barLabel;

    public Renderer bar;

    public int roundPlaces = 0;

    public bool showMax = false;

    public virtual void SetForActual(DataProperty dataProperty)
    {
        SetBarProgress(dataProperty.Progress);

        if (showMax)
        {
            SetBarLabel(dataProperty.CurrentToMaxString(suffix));
        }
        else
        {
            SetBarLabel(dataProperty.ValueString(suffix));
        }
    }

    public virtual void SetForActual(DataProperty dataProperty, int currentValue)
    {
        SetBarProgress(dataProperty.Progress);

        if (showMax)
        {
            SetBarLabel(dataProperty.CurrentToMaxString(suffix));
        }
        else
        {
            SetBarLabel(dataProperty.ParamToCurrentString(currentValue, suffix));
        }
    }

    public virtual void SetForNext(DataProperty dataProperty)
    {
        SetBarProgress(dataProperty.Progress);

        if (showMax)
        {
            SetBarLabel(dataProperty.NextValueString(suffix));
        }
        else
        {
            SetBarLabel(dataProperty.NextValueString(suffix));
        }
    }

    public virtual void SetForNext(DataProperty dataProperty, int currentValue)
    {
        SetBarProgress(dataProperty.Progress);
        
        if (showMax)
        {
            SetBarLabel(dataProperty.NextValueString(suffix));
        }
        else
        {
            SetBarLabel(dataProperty.ParamToNextString(currentValue, suffix));
        }
    }

    public virtual void SetForUpgrade(DataProperty dataProperty)
    {
        SetBarProgress(dataProperty.Progress, dataProperty.NextProgress);
        if (showMax)
        {
            // With showMax the label shows the current level over LevelCount minus one. For
            // example, currLevel 2 with LevelCount 5 reads "2/4".
            SetBarLabel(dataProperty.currLevel + "/" + (dataProperty.LevelCount - 1));
        }
        else
        {
            SetBarLabel(dataProperty.currLevel.ToString());
        }
    }

    public virtual void SetForUpgrade(DataProperty dataProperty, int currentValue)
    {
        // This overload ignores showMax and always uses the param-to-next string.
        SetBarProgress(dataProperty.Progress, dataProperty.NextProgress);

        SetBarLabel(dataProperty.ParamToNextString(currentValue, suffix));
    }

    public void SetForMax()
    {
        SetBarProgress(1f);
        SetBarLabel("Max");
    }

    public void SetForInf()
    {
        SetBarProgress(1f);
        SetBarLabel("INF");
    }

    /// <summary>
    /// _Cutoff is the larger of the two progress values clamped to 0..1, and _CutoffLength is the
    /// clamped gap between them. Progress 0.4 with upgrade 0.6 gives a cutoff of 0.6 and a length
    /// of 0.2. With the default upgradedProgress of 0, the difference is negative and clamps to a
    /// length of 0.
    /// </summary>
    private void SetBarProgress(float progress, float upgradedProgress = 0f)
    {
        // Renderer.material returns a material instance for this renderer, so these values change
        // only this bar.
        Material material = bar.material;
        material.SetFloat("_Cutoff", Mathf.Clamp01(Mathf.Max(progress, upgradedProgress)));
        material.SetFloat("_CutoffLength", Mathf.Clamp01(upgradedProgress - progress));
    }
    
    private void SetBarLabel(string labelText)
    {
        // The label is optional. When none is assigned, only the bar fill changes.
        if (barLabel)
        {
            barLabel.text = labelText;
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
