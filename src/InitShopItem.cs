/*
 * Shop entry for currency. A milk item starts a StoreKitExternalManager purchase of productId. Any
 * other item spends price as milk and adds count coins, following the milk-flag argument order
 * used by MoneyManager. Refresh, run on Awake, writes the price, the count as x plus the number,
 * and the text into the labels.
 */
using System;

using UnityEngine;

public class InitShopItem : MonoBehaviour {
	public string price;
	public string currency;
	public int count;
	public bool milk;
	public string text;
	public string productId;

	public UILabel priceLabel;
	public UILabel countLabel;
	public UILabel centerLabel;

	public UISprite itemResource;
	public UISprite priceResource;

	void Awake()
	{
		Refresh();
	}

	private string GetPriceString()
	{
		return String.Format("{0}", price);
	}
	public static string GetCountString(int count)
	{
		return String.Format("x{0}", count);
	}

	public void Refresh()
	{
		priceLabel.text = GetPriceString();
		countLabel.text = GetCountString(count);
		centerLabel.text = text;
		itemResource.spriteName = milk ? "icn_resource_milk" : "icn_resource_coin";
		// The price icon shows only for non-milk items.
		priceResource.enabled = !milk;
	}

	public void Buy()
	{
		if (milk) 
		{
			// blockButton is set before the request, so further taps are ignored until it is
			// cleared.
			if( !StoreKitExternalManager.instance.blockButton)
			{
				StoreKitExternalManager.instance.blockButton = true;
				StoreKitExternalManager.instance.purchaseProduct(productId);
			}
		} 
		else 
		{
			// price must hold an integer here, since int.Parse throws on anything else.
			if (MoneyManager.instance.SpendMoney(true, int.Parse(price))) 
			{
				StatisticsManager.logCoinsPurchase(price, count.ToString(), "undefined");
				MoneyManager.instance.AddMoney(false, count, true);
			}
		}
	}
}
