/*
 * Fills a spend confirmation with the action label and a price in one or both currencies. Gold
 * takes the first slot when set, and the second slot shows VIP only when both prices apply.
 */
using UnityEngine;

public class SpendPopup : Popup 
{
	public TextMesh tapActionDisplay;

	public GameObject priceObject;
	public TextMesh firstPriceDisplay;
	public SpriteRenderer firstPriceIcon;
	public TextMesh secondPriceDisplay;
	public SpriteRenderer secondPriceIcon;

	public void SetPrice(Price price, string actionName)
	{
		tapActionDisplay.text = actionName;

		if (price.HasBothPrices())
		{
			firstPriceDisplay.text = price.Gold.ToString();
			firstPriceIcon.sprite = SpriteManager.Instance.menuGoldDark;
			secondPriceDisplay.text = price.Vip.ToString();
			secondPriceIcon.sprite = SpriteManager.Instance.menuVipDark;
		}
		else
		{
			// The second slot is only hidden here. The both-prices branch leaves its active state
			// as it is.
			secondPriceDisplay.gameObject.SetActive(false);
			secondPriceIcon.gameObject.SetActive(false);

			if (price.HasGoldPrice())
			{
				firstPriceDisplay.text = price.Gold.ToString();
				firstPriceIcon.sprite = SpriteManager.Instance.menuGoldDark;
			}
			else
			{
				firstPriceDisplay.text = price.Vip.ToString();
				firstPriceIcon.sprite = SpriteManager.Instance.menuVipDark;
			}
		}
	}
}
