/*
 * Maps a horizontal slider between startX and endX to one option, chosen by barType, with a value
 * between startValue and endValue. Init reads the current option as a 0–1 fraction. SliderMoved
 * turns a world x into a new fraction and writes the option back. Refresh moves the slider, scales
 * the bar and shows the percentage.
 */
using UnityEngine;

public class OptionsBar : MonoBehaviour {
    public float startX;
    public float endX;
    protected float length;
    protected float currentValue;
    public float startValue;
    public float endValue;
    public Transform slider;
    public Transform bar;
    Vector3 barInitialScale;
    public TextMesh labelDisplay;
    public string label;
    public OptionsBarType barType;

    void Start() {
        Init();
        Refresh();
    }

    protected virtual void Init() {
        length = endX - startX;
        barInitialScale = bar.localScale;

        switch (barType) {
            case OptionsBarType.Music:
                currentValue = Mathf.InverseLerp(startValue, endValue, Options.MusicVolume);
                break;
            case OptionsBarType.Sound:
                currentValue = Mathf.InverseLerp(startValue, endValue, Options.SoundVolume);
                break;
            case OptionsBarType.Gyro:
                currentValue = Mathf.InverseLerp(startValue, endValue, Options.GyroSensitivity);
                break;
        }
    }

    public void SliderMoved(float currentCoord) {
        // For example, with startX -2 and endX 2, a touch at x 1 gives 3/4 = 0.75; points past
        // either end clamp to 0 or 1.
        ChangeValue(Mathf.Clamp01((currentCoord - startX) / length));
        Refresh();
    }

    public virtual void Refresh() {
        slider.SetLocalPositionX(currentValue * length + startX);

        bar.localScale = new Vector3(currentValue * barInitialScale.x, barInitialScale.y, barInitialScale.z);

        // The percentage is truncated, so 0.756 shows as 75%.
        labelDisplay.text = label + " " + (int)(currentValue * 100f) + "%";
    }

    public virtual void ChangeValue(float newValue) {
        currentValue = newValue;
        float final = Mathf.Lerp(startValue, endValue, currentValue);

        switch (barType) {
            case OptionsBarType.Music:
                Options.MusicVolume = final;
                break;
            case OptionsBarType.Sound:
                Options.SoundVolume = final;
                break;
            case OptionsBarType.Gyro:
                Options.GyroSensitivity = final;
                break;
        }
    }
}
