/*
 * Buys access to a locked mission. UpdatePrice must come first, since it stores the mission index,
 * star count and price and fills the labels. BuyAcces spends that price; on success it marks the
 * mission as purchased, refreshes the map icons and returns to the main panel, and on failure it
 * opens the shop.
 */
using UnityEngine;

public class PurchaseAccess : MonoBehaviour
{
    public static PurchaseAccess instance;
    public UILabel priceLabel;
    public UILabel requiredStarsLabel;

    private int stars;
    private int missionIndex;
    private int price;

    void Awake()
    {
        instance = this;
    }

    public void UpdatePrice(int missionIndex, int stars, int price)
    {
        this.missionIndex = missionIndex;
        this.stars = stars;
        this.price = price;

        requiredStarsLabel.text = stars.ToString();
        // The label shows the localized "open_for" text followed by the price, separated by a
        // space.
        priceLabel.text = string.Format("{0} {1}", Localization.Get("open_for"), price);
    }

    public void BuyAcces()
    {
        if (MoneyManager.instance.SpendMoney(true, price))
        {
            MissionManager.Instance.missions[missionIndex].IsAccessPurchased = true;
            MapMain.instance.UpdateMapIcons();
            TitlePanelsManager.instance.ReturnToMain();
        }
        else
        {
            TitlePanelsManager.instance.ShowShop();
        }
    }
}
