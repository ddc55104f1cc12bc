/*
 * Switches the material's _ColorAmp between the two bounds on every frame, so the flare flickers.
 */
using UnityEngine;

public class Flare : MonoBehaviour {

    public float colorAmpMin, colorAmpMax;

    private Material mat;
    private int step;

    void Start() {
        mat = renderer.material;
    }

    void Update() {
        mat.SetFloat("_ColorAmp", step == 0 ? colorAmpMin : colorAmpMax);
        step = step == 0 ? 1 : 0;
    }
}
