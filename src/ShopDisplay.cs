/*
 * Sets up one shop item from ShopData: header text with an optional inline currency icon, the
 * soft- or hard-currency material and picture, the no-ads badge and the item id. Clicking reports
 * the id to the ShopPane.
 */
using UnityEngine;

public class ShopDisplay : MonoBehaviour {
    public ShopPane control;
    public string id;
    public TextMesh priceDisplay;
    public TextMesh rewardDisplay;
    public SpriteRenderer rewardPic;
    public GameObject noAds;


    private bool isVideo;

    public bool IsVideo { get { return isVideo; } }

    public void Setup(ShopData data) {

        if (data.shopHeader.Contains("<icon>")) {
            // The icon tag becomes a quad drawn with material slot 1, which is set just below.
            rewardDisplay.text = data.shopHeader.Replace("<icon>", "<quad material=1 x=0.1 y=0.2 width=0.8 height=0.6/>");
        } else {
            rewardDisplay.text = data.shopHeader;
        }

        Material[] newMaterials = rewardDisplay.renderer.materials;
        // The text renderer needs at least two materials for slot 1 to exist.
        newMaterials[1] = data.IsSoftCurrency() ? control.iconSoftMaterial : control.iconHardMaterial;
        rewardDisplay.renderer.materials = newMaterials;
        rewardPic.sprite = data.IsSoftCurrency() ? control.bigSoftSprites[data.picIndex] : control.bigHardSprites[data.picIndex];

        noAds.SetActive(data.disablesAds);

        id = data.id;
        isVideo = data.isVideo;
    }

    /// <summary>
    /// Video items always read Watch video; otherwise an empty price shows a plain Buy.
    /// </summary>
    public void SetPrice(string priceString) {
        if (isVideo) {
            priceDisplay.text = "Watch video";
        } else if (string.IsNullOrEmpty(priceString)) {
            priceDisplay.text = "Buy";
        } else {
            priceDisplay.text = "Buy " + priceString;
        }
    }

    void ClickedAction() {
        control.ItemClicked(id);
    }
}
