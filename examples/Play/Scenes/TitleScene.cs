/*
 * Builds the title scene's UI in code around a single TitlePanelsManager. The manager is kept in a
 * static field so that the Build helpers, Resource and Back can hand it panel references and bind
 * its Show and ReturnToMain methods as button callbacks. Order matters: BuildResources fills
 * starsLabel before BuildMap reads it, and the sprites come from SplashScene.CommonAtlas, so
 * SplashScene.Build has to have run first. After the controls, resources and map come the popup
 * background and fade sprites, then the settings, upgrade, boost and store popups, three small
 * popups, the stat texts and a rotating three-cat character.
 */
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

// The title scene: the map of missions, the resources, the shops, the upgrades and the settings.
public static class TitleScene
{
    /// <summary>
    /// Static state shared by all helpers; it is overwritten each time Build runs and only holds
    /// meaningful values during and after a Build.
    /// </summary>
    static TitlePanelsManager panels;
    static UIAtlas atlas;
    static UILabel starsLabel;

    public static void Build()
    {
        // Every sprite built below by name from atlas uses the splash scene's common atlas.
        atlas = SplashScene.CommonAtlas;
        GameObject root = Go("TitleUI");
        root.AddComponent<UIPanel>();
        root.AddComponent<CalOnGUI>();
        panels = root.AddComponent<TitlePanelsManager>();

        // The culling mask and both depths are read from the manager's own fields, so the manager
        // is added before the cameras.
        Camera top = Add<Camera>("TopCamera", root);
        top.gameObject.tag = "MainCamera";
        top.cullingMask = panels.ignoreRayCastAndGround;
        top.depth = panels.topCameraDepth;
        panels.topCamera = top;
        panels.backCamera = Add<Camera>("BackCamera", root);
        panels.backCamera.depth = panels.backCameraDepth;

        GameObject controls = panels.controls = Go("Controls", root);
        // The sprite name is left null; the text atlases hold logo_en and logo_ru at different
        // widths (256 and 384 at SD), and the UILocalize key "logo" and LocalizeAspect are
        // attached for that.
        GameObject logo = Sprite("Logo", controls, null, SplashScene.TextAtlas).gameObject;
        logo.AddComponent<UILocalize>().key = "logo";
        logo.AddComponent<LocalizeAspect>();
        Caption(Button("SettingsBtn", controls, panels.ShowSettings), "settings");
        Caption(Button("UpgradesBtn", controls, panels.ShowUpgrades), "upgrades");
        Caption(Button("BoostsBtn", controls, panels.ShowBoosts), "boosts");
        Caption(Button("ShopBtn", controls, panels.ShowShop), "shop");

        // BuildResources sets starsLabel, which BuildMap hands to the map, so the two calls cannot
        // swap.
        BuildResources(root);
        BuildMap(root);
        panels.mapbottom = Go("MapBottom", root);
        Caption(Button("StatesBtn", panels.mapbottom, panels.ShowStateSelector), "states");

        panels.background = Sprite("PopupBackground", root, "background", atlas).gameObject;
        // The popup background fades in from 0 to 1 over 0.2 seconds; the tween starts disabled
        // and the sprite's alpha starts at 0, so the background is invisible until the tween is
        // enabled.
        TweenAlpha backTween = panels.background.AddComponent<TweenAlpha>();
        backTween.from = 0f;
        backTween.to = 1f;
        backTween.duration = 0.2f;
        backTween.enabled = false;
        panels.background.GetComponent<UISprite>().alpha = 0f;
        // The fade sprite gets a disabled tween with default values, and it also starts fully
        // transparent.
        panels.fade = Sprite("Fade", root, "fade", atlas).gameObject;
        panels.fade.AddComponent<TweenAlpha>().enabled = false;
        panels.fade.GetComponent<UISprite>().alpha = 0f;

        BuildSettings(root);
        BuildUpgrades(root);
        BuildBoosts(root);
        BuildStore(root);

        // PurchaseAccess sits on the root, while the labels it fills and its buy button live
        // inside the popup.
        PurchaseAccess access = root.AddComponent<PurchaseAccess>();
        panels.purchaseAccess = Popup("PurchaseAccess", root);
        Text("PurchaseAccessTitle", panels.purchaseAccess, "purchase_access");
        access.requiredStarsLabel = Label("RequiredStars", panels.purchaseAccess);
        access.priceLabel = Label("AccessPrice", panels.purchaseAccess);
        Caption(Button("BuyAccessBtn", panels.purchaseAccess, access.BuyAcces), "buy");
        Back("PurchaseAccessBack", panels.purchaseAccess);

        panels.stateSelector = Popup("StateSelector", root);
        Text("StateMeadows", panels.stateSelector, "Meadows");
        Text("StateMountains", panels.stateSelector, "Mountains");
        Back("StateSelectorBack", panels.stateSelector);

        panels.message = Popup("Message", root);
        panels.messageText = Label("MessageText", panels.message).gameObject;
        // The lambda captures this local copy, so the OK button always hides this popup even if
        // panels.message is later replaced.
        GameObject message = panels.message;
        Caption(Button("MessageOk", message, () => NGUITools.SetActive(message, false)), "ok");

        GameObject stat = Go("StatGUI", root);
        StatGUI statGui = stat.AddComponent<StatGUI>();
        statGui.coins = Add<GUIText>("StatCoins", stat);
        statGui.milk = Add<GUIText>("StatMilk", stat);

        TitleCharacter character = Add<TitleCharacter>("TitleCharacter", root);
        // Exactly three cat objects are created, matching the array size, and each gets a
        // RotateModel at speed 0.5.
        character.players = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            character.players[i] = Go("Cat" + i, character.gameObject);
            character.players[i].AddComponent<RotateModel>().rotationSpeed = 0.5f;
        }
        // The character's point marker is drawn in green.
        Add<PointSelection>("CharacterPoint", character.gameObject).color = Color.green;
    }

    static void BuildMap(GameObject root)
    {
        GameObject scroll = Go("MapScroll", root);
        scroll.AddComponent<UIPanel>();
        scroll.AddComponent<UIScrollView>();
        MapMain map = Add<MapMain>("Map", scroll);
        panels.map = map.gameObject;
        MapLineDrawer line = Add<MapLineDrawer>("MapLine", map.gameObject);
        line.lineColor = Color.white;

        // These three tables are indexed by mission; the loop runs stars.Length times, so milk and
        // settings need at least as many entries.
        int[] stars = { 0, 2, 3, 5, 7, 9, 11, 13 };
        int[] milk = { 0, 5, 8, 10, 12, 15, 18, 20 };
        Setting[] settings = { Setting.Meadows, Setting.Meadows, Setting.Mountains, Setting.Meadows, Setting.Mountains, Setting.Mountains, Setting.Meadows, Setting.Mountains };
        MapItem prev = null;
        for (int i = 0; i < stars.Length; i++)
        {
            GameObject go = Go("Mission" + (i + 1), map.gameObject);
            // The missions zigzag: even indexes at x -120, odd at +120, climbing 150 per mission,
            // so Mission8 (i 7) sits at (120, 1050).
            go.transform.localPosition = new Vector3(i % 2 == 0 ? -120f : 120f, 150f * i, 0f);
            UISprite icon = go.AddComponent<UISprite>();
            icon.atlas = atlas;
            // Every mission icon starts as "map_locked" when built.
            icon.spriteName = "map_locked";
            go.AddComponent<BoxCollider>();
            go.AddComponent<UIButton>();
            MapItem item = go.AddComponent<MapItem>();
            Label("StarsNeeded", go);
            item.avatar = Add<UITexture>("Avatar", go);
            // item.mission is used right after AddComponent, so MapItem must create its Mission
            // itself; its fields are then filled from the tables.
            Mission m = item.mission;
            m.missionName = "Mission " + (i + 1);
            m.missionDescription = settings[i] + " run " + (i + 1);
            m.setting = settings[i];
            // Integer division steps both values: chunkLength is 1 for i 0-2, 2 for i 3-5 and 3
            // for i 6-7; numberOfChunks is 2 for i 0-3 and 3 for i 4-7.
            m.chunkLength = 1 + i / 3;
            m.numberOfChunks = 2 + i / 4;
            m.requiredStars = stars[i];
            m.milkInsteadOfStars = milk[i];
            // Difficulty grows by 50 per mission, from 0 for Mission1 up to 350 for Mission8.
            m.missionDiffAdd = 50 * i;
            m.commonPatternChance = 50;
            // Three prize values per mission, for example {2, 4, 6} for Mission1 and {9, 18, 27}
            // for Mission8.
            m.prize = new[] { 2 + i, 4 + 2 * i, 6 + 3 * i };
            // The missions form a doubly linked chain: the first has no PrevItem and the last has
            // no NextItem set.
            item.PrevItem = prev;
            if (prev != null) prev.NextItem = item;
            prev = item;
        }
        map.starsLabel = starsLabel;

        ClickHere click = Add<ClickHere>("ClickHere", map.gameObject);
        // The click hint is placed at (-120, 0), the position of Mission1.
        click.transform.localPosition = new Vector3(-120f, 0f, 0f);
        click.rings = Sprite("Rings", click.gameObject, "rings", atlas);
        click.paw = Sprite("Paw", click.gameObject, "paw", atlas);
    }

    static void BuildResources(GameObject root)
    {
        GameObject res = Go("Resources", root);
        ResourcePanelManager panel = res.AddComponent<ResourcePanelManager>();
        panel.panel = res.AddComponent<UIPanel>();
        // GameData and MoneyManager share the resource panel's object; MoneyManager gets both
        // resource labels below.
        res.AddComponent<GameData>();
        MoneyManager money = res.AddComponent<MoneyManager>();
        panel.coins = Go("Coins", res);
        panel.milk = Go("Milk", res);
        panel.stars = Go("Stars", res);
        starsLabel = Label("StarsCount", panel.stars);
        // The pluses list starts empty and is handed to each ResourceLabel call, coins first, then
        // milk.
        panel.pluses = new List<GameObject>();
        money.coinLabel = Resource(panel.coins, "Coin", "icn_resource_coin", panel.pluses);
        money.milkLabel = Resource(panel.milk, "Milk", "icn_resource_milk", panel.pluses);
        Sprite("StarIcon", panel.stars, "icn_star", atlas);
    }

    static UILabel Resource(GameObject parent, string name, string icon, List<GameObject> pluses)
    {
        Sprite(name + "Icon", parent, icon, atlas);
        // Each resource label is bound to ShowShop, so tapping the coin or milk label opens the
        // shop.
        return ResourceLabel(parent, name, pluses, panels.ShowShop);
    }

    static void BuildSettings(GameObject root)
    {
        GameObject settings = panels.settings = Popup("Settings", root);
        Text("SettingsTitle", settings, "settings");
        SettingsPopup popup = settings.AddComponent<SettingsPopup>();
        // The lambda reads FacebookCatManager.instance when clicked, not while building, so the
        // manager only has to exist by the time of the tap.
        popup.facebookBtn = Caption(Button("FacebookBtn", settings, () => FacebookCatManager.instance.Login()), "login").gameObject;
        TitleGUI gui = settings.AddComponent<TitleGUI>();
        gui.settings = Popup("LanguagePanel", settings);
        Caption(Button("LanguageBtn", settings, gui.ShowSettings), "language");
        // SplashSettings exists only if the splash managers object is present; without it the
        // English and Russian buttons are skipped and the language panel gets only its close
        // button.
        SplashSettings language = Object.FindObjectOfType<SplashSettings>();
        if (language != null)
        {
            Caption(Button("EnglishBtn", gui.settings, language.SetEnglish), "english");
            Caption(Button("RussianBtn", gui.settings, language.SetRussian), "russian");
        }
        Caption(Button("LanguageClose", gui.settings, gui.HideSettings), "back");
        Back("SettingsBack", settings);
    }

    static void BuildUpgrades(GameObject root)
    {
        GameObject upgrades = panels.upgrades = Popup("Upgrades", root);
        string[] icons = { "icn_jump", "icn_magnet", "icn_sprint", "icn_invertor", "icn_multiply" };
        for (int i = 0; i < icons.Length; i++)
        {
            // The loop index is cast to Upgrades.Bonuses, so values 0 to 4 have to line up with
            // the order of the icons array.
            Upgrades.Bonuses bonus = (Upgrades.Bonuses)i;
            GameObject go = Go("Upgrade_" + bonus, upgrades);
            Label("UpgradePrice_" + bonus, go);
            Text("UpgradeName_" + bonus, go, "upgrade_" + bonus);
            Add<UIProgressBar>("UpgradeProgress_" + bonus, go);
            Sprite("UpgradeIcon", go, icons[i], atlas);
            InitUpgradeButton button = go.AddComponent<InitUpgradeButton>();
            button.bonus = bonus;
            // BuyUpgrade is bound to this button's own component, and the button gains a
            // UIButtonScale.
            button.button = Button("BuyUpgrade_" + bonus, go, button.BuyUpgrade).gameObject;
            button.button.AddComponent<UIButtonScale>();
            // The "complete" caption is built inactive and kept on the component.
            button.complete = Inactive(Text("UpgradeComplete_" + bonus, go, "complete").gameObject);
        }
        Back("UpgradesBack", upgrades);
    }

    static void BuildBoosts(GameObject root)
    {
        GameObject boosts = panels.shopBoosts = Popup("ShopBoosts", root);
        // Caption is passed as a method group, so boost items get their captions the same way as
        // the buttons here.
        BoostItems(boosts, atlas, Caption);
        panels.shopBoostsControls = Popup("BoostsControls", root);
        Back("BoostsBack", panels.shopBoostsControls);
        Caption(Button("ToStoreBtn", panels.shopBoostsControls, panels.ShowShop), "shop");
    }

    static void BuildStore(GameObject root)
    {
        GameObject store = panels.shopStore = Popup("ShopStore", root);
        Text("StoreTitle", store, "shop");
        // Whatever FillStore returns is stored as the shop pack.
        panels.shopPack = FillStore(store, atlas);

        panels.shopStoreControls = Popup("StoreControls", root);
        Back("StoreBack", panels.shopStoreControls);
        Caption(Button("ToBoostsBtn", panels.shopStoreControls, panels.ShowBoosts), "boosts");
    }

    static UIButton Caption(UIButton button, string key)
    {
        // Returns the same button, so calls can be nested as Caption(Button(...), key).
        Text("Caption", button.gameObject, key);
        return button;
    }

    static void Back(string name, GameObject parent)
    {
        // Every back button in the title UI returns to the main view through ReturnToMain.
        Caption(Button(name, parent, panels.ReturnToMain), "back");
    }
}
