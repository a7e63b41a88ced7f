/*
 * Builds shop entries from StoreKitExternalManager.products each time the object is enabled,
 * cloning the milk or coin template for every product marked show that is not yet on display. Each
 * product's isShow flag is cleared only on this component's first generation and is set when its
 * clone is made, so enabling the object again does not duplicate items. Clones go into the static
 * initProducts. The templates are then hidden and ScrollingInitHack on store repositions the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenerateShop : MonoBehaviour {
    public bool firstGeneration = true;
    public GameObject store;
    public GameObject milk;
    public GameObject coin;
    public bool isShop;
    /// <summary>
    /// Static, so it collects clones across instances; nothing here removes entries.
    /// </summary>
    public static List<GameObject> initProducts = new List<GameObject>();

    private void OnEnable()
    {
        isShop = true;
        GenerateProducts(StoreKitExternalManager.products);
    }

    private void OnDisable()
    {
        isShop = false;
    }

    public void GenerateProducts(List<StoreKitExternalManager.Product> products)
    {
        if (firstGeneration)
        {
            Debug.Log("First Generate Shop");
            // Clears flags on the shared product list rather than on the products argument, once
            // per component.
            StoreKitExternalManager.products.ForEach(x => { x.isShow = false; });
            firstGeneration = false;
        }
        for (var i = 0; i < products.Count; i++)
        {
            if (!products[i].show || products[i].isShow) continue;
            var prefab = products[i].type == StoreKitExternalManager.ProductType.Milk ? milk : coin;
            var itemProduct = (GameObject)Instantiate(prefab);
            var prefabTransform = prefab.transform;
            var itemTransform = itemProduct.transform;
            // Copying parent, scale and positions puts the clone in the template's container;
            // localPosition, set last, decides where it sits.
            itemTransform.parent = prefabTransform.parent;
            itemTransform.localScale = prefabTransform.localScale;
            itemTransform.position = prefabTransform.position;
            itemTransform.localPosition = prefabTransform.localPosition;
            // Uses the list index, e.g. Milk_2 for a Milk product at index 2.
            itemProduct.name = products[i].type.ToString() + "_" + i;
            itemProduct.SetActive(true);
            products[i].isShow = true;
            var shopItem = itemProduct.GetComponent<InitShopItem>();
            shopItem.price = products[i].price;
            shopItem.currency = products[i].currency;
            shopItem.text = products[i].name;
            shopItem.productId = products[i].id;
            Debug.Log("NAME: " + products[i].name);
            shopItem.count = products[i].count;
            shopItem.Refresh();
            initProducts.Add(itemProduct);
        }

        milk.SetActive(false);
        coin.SetActive(false);
        // Runs on every call, even when no new items were cloned.
        MakeReposition();
    }

    private void MakeReposition()
    {
        var instHack = store.GetComponent<ScrollingInitHack>();
        instHack.StartReposition(true);
    }
}
