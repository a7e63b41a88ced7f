/*
 * Keeps one persistent store manager and builds a shared product list of milk packs, sold through
 * the billing calls, and coin packs, priced in milk. Milk pack prices are filled in from store
 * data when none has arrived yet or when it is older than productDataMaxAge. A paid purchase adds
 * the pack's count through MoneyManager. Awake seeds the static products list and resets
 * answerTime, and CheckTime and isError read both, so Awake has to run first; Start then makes the
 * first request. Failures show as localized messages on whichever panels manager exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreKitExternalManager : MonoBehaviour
{
    public enum ProductType
    {
        Milk,
        Coin
    }

    [Serializable]
    public class Product
    {
        public string id;
        public string name;
        public string price;
        public string currency;
        public int count;
        public bool show = true;
        [HideInInspector]
        public bool isShow;
        public ProductType type;
    }

    /// <summary>
    /// Set by the first manager to wake; any later copy destroys itself in Awake.
    /// </summary>
    public static StoreKitExternalManager instance;
    /// <summary>
    /// Static, so it outlives the manager object; milk entries come first in milkPackIds order,
    /// followed by the coin entries.
    /// </summary>
    public static List<Product> products = new List<Product>();
    /// <summary>
    /// Time of the last non-null store answer, in realtimeSinceStartup seconds; -1 means no answer
    /// yet, which is what isError reports.
    /// </summary>
    private static float answerTime = -1f;

    // Milk packs are priced by the store; coin packs are priced in milk here.
    public string[] milkPackIds = { "milk_pack_small", "milk_pack_medium", "milk_pack_large" };
    /// <summary>
    /// Read in step with milkPackIds: Awake takes milkPackCounts[i] for every id, so this array
    /// needs at least as many entries.
    /// </summary>
    public int[] milkPackCounts = { 10, 35, 80 };
    public int[] coinPackPrices = { 5, 20, 50 };
    /// <summary>
    /// Read in step with coinPackPrices, whose length sets how many coin packs there are; index 1
    /// becomes coin_pack_1, giving 5000 coins for 20 milk.
    /// </summary>
    public int[] coinPackCounts = { 1000, 5000, 15000 };
    /// <summary>
    /// Seconds before an answer goes stale; if the store answered at 100 s, a call at 3800 s sees
    /// an age of 3700 and asks again.
    /// </summary>
    public float productDataMaxAge = 3600f;

    [HideInInspector]
    public bool blockButton;

    // True while the store has not answered a product data request.
    public static bool isError
    {
        get { return answerTime < 0f; }
    }

    private void Awake()
    {
        // A manager in a later scene removes itself, so the first one keeps its list and answer
        // time.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        products = new List<Product>();
        answerTime = -1f;
        for (int i = 0; i < milkPackIds.Length; i++)
        {
            // Hidden until the store gives the price.
            products.Add(new Product { id = milkPackIds[i], name = "Milk pack " + (i + 1), count = milkPackCounts[i], show = false, type = ProductType.Milk });
        }
        for (int i = 0; i < coinPackPrices.Length; i++)
        {
            // Ids count from 0 while names count from 1, so coin_pack_0 is "Coin pack 1"; the
            // price is the milk amount as text and shows at once.
            products.Add(new Product { id = "coin_pack_" + i, name = "Coin pack " + (i + 1), count = coinPackCounts[i], price = coinPackPrices[i].ToString(), currency = "milk", type = ProductType.Coin });
        }
    }

    private void Start()
    {
        CheckTime();
    }

    public void CheckTime()
    {
        if (isError || Time.realtimeSinceStartup - answerTime > productDataMaxAge)
        {
            List<BillingProduct> answer = BillingStandIn.RequestProductData(milkPackIds);
            // A null answer leaves answerTime untouched, so isError stays true and the next call
            // tries again.
            if (answer == null) return;
            answerTime = Time.realtimeSinceStartup;
            foreach (BillingProduct data in answer)
            {
                Product p = products.Find(x => x.id == data.id);
                // Ids not in the list are skipped; coin packs are never touched here, since only
                // milkPackIds are requested.
                if (p == null) continue;
                p.price = data.price;
                p.currency = data.currency;
                p.show = true;
            }
        }
    }

    public void purchaseProduct(string productId)
    {
        Product product = products.Find(x => x.id == productId);
        // A missing product counts as unpaid, and Purchase is not called for it.
        bool paid = product != null && BillingStandIn.Purchase(productId);
        // The block is lifted whether or not the payment went through.
        blockButton = false;
        if (paid)
        {
            // The product type isn't checked, so a coin pack goes through the same Purchase call
            // and credits its count the same way.
            MoneyManager.instance.AddMoney(true, product.count);
        }
        else
        {
            ShowMessage("purchase_failed");
        }
    }

    public void showError()
    {
        ShowMessage("store_error");
    }

    private void ShowMessage(string key)
    {
        // The title panels take precedence; if neither manager exists, the message is dropped.
        if (TitlePanelsManager.instance != null)
        {
            TitlePanelsManager.instance.ShowMessage(Localization.Get(key));
        }
        else if (GameplayPanelsManager.instance != null)
        {
            GameplayPanelsManager.instance.ShowMessage(Localization.Get(key));
        }
    }
}
