/*
 * Shop button that buys count boosters for price coins or milk. Awake fills the labels and picks
 * the milk or coin icon. BuyBooster spends the money, logs the purchase and adds the boosters.
 */
using System;

using UnityEngine;

public class InitBuyBoostButton : MonoBehaviour {
	public int price;
	public int count;
	public Boosters.Booster booster;

	public UILabel labelPrice;
	public UILabel labelCount;
	public UISprite boosterIcon;
	public UISprite resource;
	public bool milk;

	void Awake()
	{
		labelCount.text = InitShopItem.GetCountString(count);
		labelPrice.text = price.ToString();
		resource.spriteName = milk ? "icn_resource_milk" : "icn_resource_coin";
	}

	public void BuyBooster()
	{
		if (MoneyManager.instance.SpendMoney(milk, price)) {
			StatisticsManager.logBoosterPurchase(booster, milk, price, count, StatisticsManager.inShopPurchase);
			Boosters.AddBoosters(booster, count);
		} else {
			if (!Application.loadedLevelName.Equals("GamePlay")) {
				TitlePanelsManager.instance.ShowShop();
			} else {
				GameplayPanelsManager.instance.ShowShop();
			}
		}
	}

}
