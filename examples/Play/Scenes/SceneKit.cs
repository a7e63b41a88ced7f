/*
 * Wraps the construction steps the scene builders share: creating named, parented GameObjects;
 * adding a component on a new child; and making NGUI labels, sprites, buttons, toggles and atlases
 * with fixed default sizes. Most helpers return what they create so calls can nest, as in
 * Inactive(Go(...)). Objects without a parent that should stand alone come from
 * EngineHost.CreatePrefab. The booster tables and the store and resource builders let different
 * scenes make the same UI with the same layout and wiring.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Small helpers the scene builders share: what the editor would do by hand.
public static class SceneKit
{
    public static GameObject Go(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        // With no parent, the object stays at the scene root.
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        return go;
    }

    public static GameObject Go(string name, Component parent)
    {
        // A null component also gives an object at the root.
        return Go(name, parent != null ? parent.gameObject : null);
    }

    public static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        return Go(name, parent).AddComponent<T>();
    }

    public static GameObject Inactive(GameObject go)
    {
        // Deactivating the object also hides every child, and returning it lets creation calls be
        // wrapped.
        go.SetActive(false);
        return go;
    }

    public static UILabel Label(string name, GameObject parent, string text = "")
    {
        UILabel label = Add<UILabel>(name, parent);
        label.text = text;
        // Every label gets the same 200 by 30 size; callers change it where needed.
        label.width = 200;
        label.height = 30;
        return label;
    }

    public static UILabel Text(string name, GameObject parent, string key)
    {
        // The label starts with the current translation, and UILocalize keeps the key on the
        // object.
        UILabel label = Label(name, parent, Localization.Get(key));
        label.gameObject.AddComponent<UILocalize>().key = key;
        return label;
    }

    public static GameObject Popup(string name, GameObject parent)
    {
        // Popups always start inactive and wait for something to show them.
        return Inactive(Go(name, parent));
    }

    public static UISprite Sprite(string name, GameObject parent, string spriteName = null, UIAtlas atlas = null)
    {
        UISprite sprite = Add<UISprite>(name, parent);
        // Both atlas and sprite name may be null; the sprite is always 100 by 100.
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        sprite.width = 100;
        sprite.height = 100;
        return sprite;
    }

    public static UIButton Button(string name, GameObject parent, EventDelegate.Callback callback = null)
    {
        GameObject go = Go(name, parent);
        // The collider is what lets an NGUI button receive clicks; without a callback, the button
        // does nothing when clicked.
        go.AddComponent<BoxCollider>();
        UIButton button = go.AddComponent<UIButton>();
        if (callback != null)
        {
            EventDelegate.Add(button.onClick, callback);
        }
        return button;
    }

    public static UIToggle Toggle(string name, GameObject parent, int group = 0, bool value = false)
    {
        GameObject go = Go(name, parent);
        go.AddComponent<BoxCollider>();
        UIToggle toggle = go.AddComponent<UIToggle>();
        toggle.group = group;
        // startsActive and value are set from the same flag, so the toggle starts in the requested
        // state.
        toggle.startsActive = value;
        toggle.value = value;
        return toggle;
    }

    public static UIAtlas Atlas(string name, params string[] sprites)
    {
        // The atlas lives on a prefab object. Each entry only records a name and a 64x64 size,
        // with no texture.
        UIAtlas atlas = EngineHost.CreatePrefab(name).AddComponent<UIAtlas>();
        List<UISpriteData> list = new List<UISpriteData>();
        foreach (string s in sprites)
        {
            UISpriteData data = new UISpriteData();
            data.name = s;
            data.width = 64;
            data.height = 64;
            list.Add(data);
        }
        atlas.spriteList = list;
        return atlas;
    }

    public static GameObject Prefab(string name, GameObject parent = null)
    {
        // Without a parent the object is a separate prefab; with one it is an ordinary child.
        if (parent == null)
        {
            return EngineHost.CreatePrefab(name);
        }
        return Go(name, parent);
    }

    // A resource's count on the resources panel: its label, and the plus button by it that opens the shop.
    public static UILabel ResourceLabel(GameObject parent, string name, List<GameObject> pluses, EventDelegate.Callback onPlus)
    {
        UILabel label = Label(name + "Label", parent);
        // The plus button is anchored 10 to the side of the label and added to pluses so the
        // caller can collect it.
        label.alignment = NGUIText.Alignment.Left;
        UIButton plus = Button(name + "Plus", parent, onPlus);
        plus.gameObject.AddComponent<UISprite>().spriteName = "icn_plus";
        AnchorToLabel anchor = plus.gameObject.AddComponent<AnchorToLabel>();
        anchor.Label = label;
        anchor.Offset = 10f;
        pluses.Add(plus.gameObject);
        return label;
    }

    // Each booster's price (milk for the odd ones) and icon, in Boosters.Booster order.
    public static readonly int[] BoostPrices = { 300, 3, 500, 5 };
    public static readonly string[] BoostIcons = { "icn_rocket", "icn_shark", "icn_coin_x2", "icn_coin_x5" };

    // The boosters shop's items, one a booster; each scene captions the buy buttons its own way.
    public static void BoostItems(GameObject boosts, UIAtlas atlas, Func<UIButton, string, UIButton> caption)
    {
        // Each index is cast to Boosters.Booster and paired with that index's price and icon;
        // every booster's count is 3.
        for (int i = 0; i < BoostPrices.Length; i++)
        {
            Boosters.Booster booster = (Boosters.Booster)i;
            GameObject go = Go("Boost_" + booster, boosts);
            InitBuyBoostButton button = go.AddComponent<InitBuyBoostButton>();
            button.booster = booster;
            button.price = BoostPrices[i];
            button.count = 3;
            button.milk = i % 2 == 1;
            button.labelPrice = Label("BoostPrice_" + booster, go);
            button.labelCount = Label("BoostCount_" + booster, go);
            button.boosterIcon = Sprite("BoostIcon_" + booster, go, BoostIcons[i], atlas);
            button.resource = Sprite("BoostResource_" + booster, go, null, atlas);
            // The caller's caption delegate decides how the buy button is labelled.
            caption(Button("BuyBoost_" + booster, go, button.BuyBooster), "buy");
        }
    }

    // The store popup's inside, below its title: GenerateShop over a scrolling table holding the milk
    // and coin prototypes it copies, and the buttons that scroll it. Returns the scrolling pack.
    public static GameObject FillStore(GameObject store, UIAtlas atlas)
    {
        GenerateShop shop = store.AddComponent<GenerateShop>();
        shop.store = store;
        store.AddComponent<ScrollingInitHack>();
        GameObject scroll = Go("StorePack", store);
        scroll.AddComponent<UIPanel>();
        UIScrollView view = scroll.AddComponent<UIScrollView>();
        GameObject table = Go("StoreTable", scroll);
        table.AddComponent<UITable>().padding = new Vector2(0f, 4f);
        // The milk and coin prototypes sit in the scrolling table, and GenerateShop receives both.
        shop.milk = ShopItem("MilkProto", table, true, atlas);
        shop.coin = ShopItem("CoinProto", table, false, atlas);
        ScrollOnClick scroller = store.AddComponent<ScrollOnClick>();
        scroller.scroller = view;
        // The scroll buttons sit on the store itself, outside the scrolling pack, and drive its
        // UIScrollView.
        Button("StoreUp", store, scroller.ScrollUp);
        Button("StoreDown", store, scroller.ScrollDown);
        return scroll;
    }

    static GameObject ShopItem(string name, GameObject parent, bool milk, UIAtlas atlas)
    {
        GameObject go = Go(name, parent);
        // Each shop item has a 120-tall background, a milk price icon, and a collider with a
        // UIButton that calls Buy, so the whole item is clickable.
        Sprite("ItemBack", go, "button", atlas).height = 120;
        InitShopItem item = go.AddComponent<InitShopItem>();
        item.milk = milk;
        item.priceLabel = Label("Price", go);
        item.countLabel = Label("Count", go);
        item.centerLabel = Label("Name", go);
        item.itemResource = Sprite("ItemResource", go, null, atlas);
        item.priceResource = Sprite("PriceResource", go, "icn_resource_milk", atlas);
        go.AddComponent<BoxCollider>();
        EventDelegate.Add(go.AddComponent<UIButton>().onClick, item.Buy);
        return go;
    }
}
