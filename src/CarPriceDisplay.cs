/*
 * A scroll-list row that shows a label and the Vip amount of a price. Set activates it and Hide
 * deactivates it.
 */
using UnityEngine;

public class CarPriceDisplay : ScrollListItem
{
    public TextMesh priceDisplay;
    public TextMesh priceLabel;

    public void Set(string label, Price price)
    {
        gameObject.SetActive(true);
        priceLabel.text = label;
        priceDisplay.text = price.Vip.ToString();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
