/*
 * A menu car model that can be shown, hidden and recolored. Each setter writes the same value to
 * every material in materialsWithColor: the base color, the _DecColor decal color, or the _SecTex
 * decal texture.
 */
using UnityEngine;

public class MenuCar : MonoBehaviour
{
    public CarModel model;
    public Material[] materialsWithColor;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void SetColor(Color color)
    {
        foreach (Material material in materialsWithColor)
        {
            material.color = color;
        }
    }

    public void SetDecalColor(Color color)
    {
        foreach (Material material in materialsWithColor)
        {
            material.SetColor("_DecColor", color);
        }
    }

    public void SetDecal(Texture texture)
    {
        foreach (Material material in materialsWithColor)
        {
            material.SetTexture("_SecTex", texture);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
