// Stand-in for the app store's billing service: product data and purchases.
using System.Collections.Generic;
using UnityEngine;

public class BillingProduct
{
    public string id;
    public string price;
    public string currency;
}

public static class BillingStandIn
{
    // Setting: the store cannot be reached, so product requests get no answer.
    public static bool Offline;
    // Only tests set this: the store then answers purchases as paid.
    public static bool AnswerPaidForTests;

    static readonly string[] priceTiers = { "0.99", "2.99", "4.99", "9.99", "19.99" };

    static BillingStandIn()
    {
        EngineHost.OnReset += () => { Offline = false; AnswerPaidForTests = false; };
    }

    // The store's data for the asked products in its price tiers, or null when it does not answer.
    public static List<BillingProduct> RequestProductData(string[] ids)
    {
        if (Offline)
        {
            Debug.Log("[billing] product data: no answer");
            return null;
        }
        List<BillingProduct> answer = new List<BillingProduct>();
        for (int i = 0; i < ids.Length; i++)
        {
            answer.Add(new BillingProduct { id = ids[i], price = priceTiers[Mathf.Min(i, priceTiers.Length - 1)], currency = "USD" });
        }
        Debug.Log("[billing] product data: " + answer.Count + " products");
        return answer;
    }

    // True when the purchase was paid.
    public static bool Purchase(string id)
    {
        Debug.Log("[billing] purchase " + id + ": " + (AnswerPaidForTests ? "paid" : "unpaid"));
        return AnswerPaidForTests;
    }
}
