/*
 * Builds the GamePlay scene's object graph in code. Build prepares the shared atlas and creates
 * the UI Root with a GameplayPanelsManager. It then calls the Build helpers in turn: each creates
 * a popup or HUD part, fills its component's fields and links buttons to panel or component
 * methods. The static panels and atlas fields carry state between these helpers, so their order
 * matters: BuildResources must come before anything that reads panels.resources, and BuildPause
 * before BuildTutorialGui, which reads panels.pauseBtn. BuildWorld then adds the player, camera,
 * controllers and floor generator, whose SettingManager receives the cached placeholder prefabs
 * from SettingItems.
 */
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

// The GamePlay scene: the UI root with GameplayPanelsManager and its panels, the player, the camera,
// the run's managers and FloorGenerator with a SettingItem per Setting of placeholder prefabs.
public static class GamePlayScene
{
    static GameplayPanelsManager panels;
    static UIAtlas atlas;
    static List<SettingItem> settingItems;

    public static void Build()
    {
        // The atlas Splash built is reused when it exists; otherwise a new atlas is made from the
        // same sprite names.
        atlas = SplashScene.CommonAtlas != null ? SplashScene.CommonAtlas : Atlas("GameAtlas", SplashScene.CommonSprites);
        // Any of these names the atlas lacks is added at 64x64, so every sprite this scene asks
        // for resolves. Entries that already exist are left as they are.
        foreach (string s in new[] { "l_comp", "l_fail", "btn_next_level", "btn_home", "btn_retry", "btn_coming_soon", "cat_1", "cat_2", "comix", "arrow", "timer" })
            if (atlas.GetSprite(s) == null)
                atlas.AddSprite(s, 64, 64);

        GameObject root = Go("UI Root");
        root.AddComponent<UIPanel>();
        panels = root.AddComponent<GameplayPanelsManager>();
        panels.background = Inactive(Sprite("PopupBackground", root, "background", atlas).gameObject);
        // The fade from 0 to panels.fadeMax over 0.2 s is created disabled, so it does not play
        // when the scene loads.
        Tween(panels.background, 0f, panels.fadeMax, 0.2f).enabled = false;
        panels.tapHandler = Inactive(Go("TapHandler", root));
        // The tap catcher starts inactive; its collider is 800 by 480 by 1.
        panels.tapHandler.AddComponent<BoxCollider>().size = new Vector3(800f, 480f, 1f);

        BuildResources(root);
        BuildBeforeLevelStart(root);
        panels.comix = Popup("Comix", root);
        Sprite("ComixPicture", panels.comix, "comix", atlas);
        // Continuing from the comic always leads to ShowBeforeLevelStart.
        Caption(Button("ComixButton", panels.comix, panels.ShowBeforeLevelStart), "continue");
        BuildBeforeLevelEnd(root);
        BuildLevelEnd(root);
        BuildPause(root);
        BuildShops(root);
        BuildHud(root);
        BuildMagicBox(root);

        panels.rateApp = Popup("RateApp", root);
        RateThisApp rate = panels.rateApp.AddComponent<RateThisApp>();
        Text("RateText", panels.rateApp, "rate_app");
        Caption(Button("RateYesButton", panels.rateApp, rate.YesButton), "yes");
        Caption(Button("RateNoButton", panels.rateApp, rate.NoButton), "no");
        Caption(Button("RateLaterButton", panels.rateApp, rate.LaterButton), "later");

        GameObject message = panels.message = Popup("Message", root);
        panels.messageText = Label("MessageText", message).gameObject;
        // The OK button hides its own popup through a closure over message, without going through
        // the panels manager.
        Caption(Button("MessageOkButton", message, () => NGUITools.SetActive(message, false)), "ok");
        panels.stateSelector = Popup("StateSelector", root);

        GameObject fade = panels.fade = Sprite("Fade", root, "fade", atlas).gameObject;
        // Unlike the popups, the fade sprite stays active, so it starts fully opaque and fades
        // from 1 to 0 over 1 s after a 0.5 s delay.
        Tween(fade, 1f, 0f, 1f).delay = 0.5f;
        fade.AddComponent<GamePlayFade>().fadeDuration = 1f;

        BuildTutorialGui(root);
        Label("MissionId", root).gameObject.AddComponent<MissionIdLog>();
        BuildLegacyGui();
        BuildWorld();
    }

    /// <summary>
    /// Adds a localized label as a child named after the button, then returns the button itself so
    /// calls can nest, as in Caption(Button(...), "ok").
    /// </summary>
    static UIButton Caption(UIButton button, string key)
    {
        Text(button.name + "Caption", button.gameObject, key);
        return button;
    }

    /// <summary>
    /// The tween is returned so callers can go on to set enabled or delay on it.
    /// </summary>
    static TweenAlpha Tween(GameObject go, float from, float to, float duration)
    {
        TweenAlpha tween = go.AddComponent<TweenAlpha>();
        tween.from = from;
        tween.to = to;
        tween.duration = duration;
        return tween;
    }

    /// <summary>
    /// A hint marker: a ClickHere with rings and paw sprites as children, returned inactive until
    /// something shows it.
    /// </summary>
    static GameObject Marker(string name, GameObject parent)
    {
        ClickHere click = Add<ClickHere>(name, parent);
        click.rings = Sprite(name + "Rings", click.gameObject, "rings", atlas);
        click.paw = Sprite(name + "Paw", click.gameObject, "paw", atlas);
        return Inactive(click.gameObject);
    }

    static void BuildResources(GameObject root)
    {
        // Resources is made with Go rather than Popup, so it stays active. Later builders read
        // panels.resources.
        GameObject res = panels.resources = Go("Resources", root);
        ResourcePanelManager manager = res.AddComponent<ResourcePanelManager>();
        manager.panel = res.AddComponent<UIPanel>();
        MoneyManager money = res.AddComponent<MoneyManager>();
        // The pluses list collects every plus button that ResourceLabel creates for this panel.
        manager.pluses = new List<GameObject>();
        manager.coins = Go("Coins", res);
        manager.milk = Go("Milk", res);
        manager.stars = Inactive(Go("Stars", res));
        money.coinLabel = Resource(manager.coins, "Coin", "icn_resource_coin", manager.pluses);
        money.milkLabel = Resource(manager.milk, "Milk", "icn_resource_milk", manager.pluses);
    }

    /// <summary>
    /// Adds a resource's icon, then its count label with a plus button that opens the shop. The
    /// label is returned for MoneyManager.
    /// </summary>
    static UILabel Resource(GameObject parent, string name, string icon, List<GameObject> pluses)
    {
        Sprite(name + "Icon", parent, icon, atlas).gameObject.AddComponent<LocalizeAspect>();
        return ResourceLabel(parent, name, pluses, panels.ShowShop);
    }

    static void BuildBeforeLevelStart(GameObject root)
    {
        GameObject start = panels.beforeLevelStart = Popup("BeforeLevelStart", root);
        // StartDelay takes panels.resources and panels.tapHandler, which must already be set by
        // the time this runs.
        StartDelay delay = start.AddComponent<StartDelay>();
        delay.label = Label("CountdownLabel", start);
        delay.resources = panels.resources;
        delay.tapHandler = panels.tapHandler;
        delay.playButton = Caption(Button("PlayButton", start, delay.StartPlay), "play").gameObject;
        Caption(Button("StartShopButton", start, panels.ShowShop), "shop");

        GameObject boosters = delay.boosters = Go("Boosters", start);
        for (int i = 0; i < BoostPrices.Length; i++)
        {
            // The loop index is cast to the enum, so the order of BoostPrices must follow
            // Boosters.Booster.
            Boosters.Booster kind = (Boosters.Booster)i;
            // START and SUPER_START exclude each other, so their toggles share a group
            UIToggle toggle = Toggle("Booster_" + kind, boosters, i < 2 ? 2 : 0);
            // optionCanBeNone lets a grouped toggle be switched off, leaving no booster chosen.
            toggle.optionCanBeNone = true;
            Boosters b = toggle.gameObject.AddComponent<Boosters>();
            Label("BoosterCount_" + kind, toggle.gameObject);
            b.booster = kind;
            b.price = BoostPrices[i];
            // Odd indexes are priced in milk: entries 1 and 3 cost 3 and 5, while entries 0 and 2
            // cost 300 and 500 without milk.
            b.milk = i % 2 == 1;
            b.buy = Sprite("BoosterBuy_" + kind, toggle.gameObject, "icn_plus", atlas);
            // The resource sprite gets no sprite name here.
            b.resource = Sprite("BoosterResource_" + kind, toggle.gameObject, null, atlas);
            Sprite("BoosterIcon_" + kind, toggle.gameObject, BoostIcons[i], atlas);
            // BuyBoost is called on every change of the toggle, whether it is switched on or off.
            EventDelegate.Add(toggle.onChange, b.BuyBoost);
        }
        delay.boostersTutorialText = Inactive(Text("BoostersTutorialText", start, "boosters_tutorial").gameObject);
        delay.boostersMarker = Marker("BoostersMarker", start);

        // the toggles come first, so they have started when the selector starts listening
        GameObject selector = panels.difficultySelector = Go("DifficultySelector", start);
        UIToggle[] toggles = new UIToggle[3];
        string[] names = { "Easy", "Medium", "Hard" };
        for (int i = 0; i < 3; i++)
        {
            // All three toggles share group 1, and only Easy starts on. Their captions use the
            // lowered names "easy", "medium" and "hard" as localization keys.
            toggles[i] = Toggle(names[i] + "Toggle", selector, 1, i == 0);
            Text(names[i] + "Caption", toggles[i].gameObject, names[i].ToLower());
        }
        // DifficultySelector sits on its own child, added after the toggles, and holds them in
        // Easy, Medium, Hard order.
        Add<DifficultySelector>("DifficultyChoice", selector).difficulties = toggles;
        delay.difficultyTutorial = Inactive(Go("DifficultyTutorial", start));
        delay.difficultyTutorialText = Inactive(Text("DifficultyTutorialText", delay.difficultyTutorial, "difficulty_tutorial").gameObject);
        delay.difficultyMarker = Marker("DifficultyMarker", start);
    }

    static void BuildBeforeLevelEnd(GameObject root)
    {
        GameObject go = panels.beforeLevelEnd = Popup("BeforeLevelEnd", root);
        BeforeLevelEnd ble = go.AddComponent<BeforeLevelEnd>();
        ble.price = 1;
        ble.maxPriceCoeff = 5;
        ble.decisionDuration = 5f;
        ble.resources = panels.resources;
        ble.priceLabel = Label("ContinuePrice", go);
        ble.milkLabel = Label("ContinueMilk", go);
        ble.timer = Sprite("ContinueTimer", go, "timer", atlas);
        Caption(Button("ContinueButton", go, ble.ReturnToLevel), "continue");
        // The uncaptioned SpeedUpArea calls DecreaseTimer on each click.
        Button("SpeedUpArea", go, ble.DecreaseTimer);
        Caption(Button("NoThanksButton", go, ble.ToLevelEnd), "no");
    }

    static void BuildLevelEnd(GameObject root)
    {
        GameObject go = panels.levelEnd = Popup("LevelEnd", root);
        LevelEnd end = go.AddComponent<LevelEnd>();
        end.title = Sprite("LevelEndTitle", go, "l_comp", atlas);
        end.coins = Label("LevelEndCoins", go);
        end.distance = Label("LevelEndDistance", go);
        end.list = Go("TopList", go);
        // Five rows numbered 1 to 5; only the name labels are set to height 20.
        for (int i = 1; i <= 5; i++)
        {
            Label("FriendName" + i, end.list).height = 20;
            Label("FriendScore" + i, end.list);
            Add<UITexture>("FriendAvatar" + i, end.list);
        }
        // The loading label sits inside the list, beside the rows.
        end.loading = Label("ListLoading", end.list);
        end.nextButton = Button("NextButton", go, end.ContinueClick);
        // The Next button gets a sprite on the shared atlas but no sprite name.
        end.nextButton.gameObject.AddComponent<UISprite>().atlas = atlas;
        end.back = Caption(Button("BackButton", go, end.BackClick), "back").gameObject;
        end.facebookButton = Caption(Button("LevelEndFacebookButton", go, Login), "login").gameObject;
    }

    static void Login()
    {
        // Both login buttons, on LevelEnd and on Paused, call the same Login through this method.
        FacebookCatManager.instance.Login();
    }

    static void BuildPause(GameObject root)
    {
        GameObject go = panels.paused = Popup("Paused", root);
        PausedManager pm = go.AddComponent<PausedManager>();
        pm.home = Button("HomeButton", go, pm.HomeClickHandler);
        pm.home.gameObject.AddComponent<UISprite>().atlas = atlas;
        // Resume opens the countdown through ShowCountDown; it does not close the pause popup
        // directly.
        Caption(Button("ResumeButton", go, panels.ShowCountDown), "resume");
        pm.facebookButton = Caption(Button("PausedFacebookButton", go, Login), "login").gameObject;

        // One countdown popup is shared as panels.countdown and as the PausedManager's
        // countDownPanel.
        GameObject cd = panels.countdown = pm.countDownPanel = Popup("Countdown", root);
        PauseCountdown pc = cd.AddComponent<PauseCountdown>();
        pc.startInLabel = Text("StartInLabel", cd, "start_in2");
        pc.label = Label("CountdownValue", cd);

        UIButton pause = Button("PauseButton", root, panels.ShowPaused);
        pause.gameObject.AddComponent<UISprite>().spriteName = "button";
        Inactive(pause.gameObject);
        // One inactive pause button object is shared by the panels manager, PausedManager and
        // PauseCountdown; TutorialGUI reads it later too.
        panels.pauseBtn = pm.pauseButton = pc.pauseButton = pause.gameObject;
    }

    static void BuildShops(GameObject root)
    {
        GameObject store = panels.shopStore = Popup("ShopStore", root);
        Text("StoreTitle", store, "shop");
        // The store's contents come from FillStore, and its scrolling pack is kept as
        // panels.shopPack.
        panels.shopPack = FillStore(store, atlas);
        panels.shopStoreControls = Popup("StoreControls", root);
        Caption(Button("StoreBack", panels.shopStoreControls, panels.ReturnFromShop), "back");
        Caption(Button("ToBoostsButton", panels.shopStoreControls, panels.ShowBoosts), "boosts");

        GameObject boosts = panels.shopBoosts = Popup("ShopBoosts", root);
        // Passing Caption gives the boosters shop's buy buttons localized "buy" captions.
        BoostItems(boosts, atlas, Caption);
        panels.shopBoostsControls = Popup("BoostsControls", root);
        Caption(Button("BoostsBack", panels.shopBoostsControls, panels.ReturnFromShop), "back");
        // Each shop has its own controls popup. Both Back buttons call ReturnFromShop, and the
        // other button switches to the opposite shop.
        Caption(Button("ToStoreButton", panels.shopBoostsControls, panels.ShowShopCall), "shop");
    }

    static void BuildHud(GameObject root)
    {
        GameObject boosters = panels.activeBoosters = Go("ActiveBoosters", root);
        ActiveBoosters ab = boosters.AddComponent<ActiveBoosters>();
        for (int i = 0; i < 4; i++)
            Sprite("ActiveBooster" + i, boosters, null, atlas);
        ab.coinX10Atals = atlas;

        GameObject bars = panels.progressBars = Go("ProgressBars", root);
        ProgressBars pb = bars.AddComponent<ProgressBars>();
        for (int i = 0; i < 3; i++)
        {
            // Three inactive bonus bars, each holding a UIProgressBar and an Icon sprite.
            GameObject bar = Inactive(Go("BonusBar" + i, bars));
            bar.AddComponent<UIProgressBar>();
            Sprite("Icon", bar, null, atlas);
        }
        string[] icons = { "icn_jump", "icn_sprint", "icn_magnet", "icn_multiply", "icn_invertor" };
        for (int i = 0; i < icons.Length; i++)
            pb.bonusSprites.Add(new ProgressBars.BonusSprite { type = Item.TypeItem.ItemJump + i, sprite = icons[i], atlas = atlas });

        GameObject progress = panels.gameplayProgress = Go("MissionProgress", root);
        MissionProgressBar mpb = progress.AddComponent<MissionProgressBar>();
        Add<UIProgressBar>("MissionBar", progress);
        mpb.coins = Label("ProgressCoins", progress);
        mpb.meters = Label("ProgressMeters", progress);
        mpb.catIcon = Sprite("CatIcon", progress, "cat_1", atlas).gameObject;
        mpb.sprites = new[] { "cat_1", "cat_2" };
        mpb.catMin = -0.05f;
        mpb.catMax = 0.1f;
        // The bar, labels and cat icon are hidden, while MissionProgress itself stays active.
        NGUITools.SetActiveChildren(progress, false);
    }

    static void BuildMagicBox(GameObject root)
    {
        GameObject go = panels.magicBox = Popup("MagicBox", root);
        go.transform.position = new Vector3(0f, -20f, 0f);
        MysteryBox box = go.AddComponent<MysteryBox>();
        MagicBoxGenerator generator = go.AddComponent<MagicBoxGenerator>();
        box.magicBoxPref = Go("MagicBoxModel", go);
        box.magicBoxPref.AddComponent<RotateModel>().enabled = false;
        Add<Animator>("MagicBoxLid", box.magicBoxPref).enabled = false;
        Add<PointSelection>("MagicBoxCameraPoint", go).color = Color.yellow;
        box.label = Inactive(Label("MagicBoxPrize", go).gameObject);
        int[] counts = { 0, 200, 3, 1, 1, 1, 1 };
        float[] chances = { 0f, 4f, 1f, 2f, 1f, 2f, 1f };
        // The loop starts at 1, so the first entries (count 0, chance 0) are never used. Entry 1,
        // for example, becomes a bonus with count 200 and chance 4, together with its own rotating
        // prize prefab and an animation that scales from 0.2 to 1.
        for (int i = 1; i < counts.Length; i++)
        {
            MagicBoxGenerator.MagicBoxBonus type = (MagicBoxGenerator.MagicBoxBonus)i;
            generator.bonuses.Add(new MagicBoxGenerator.BonusChance { type = type, count = counts[i], chance = chances[i], text = "magicbox_" + type });
            GameObject prize = Prefab("Prize_" + type);
            prize.AddComponent<RotateModel>();
            box.animations.Add(new MysteryBox.BonusAnimation { type = type, gameobject = prize, endPosition = 1f, endScale = 1f, startScale = 0.2f });
        }
    }

    static void BuildTutorialGui(GameObject root)
    {
        GameObject go = Inactive(Go("TutorialGUI", root));
        TutorialGUI gui = go.AddComponent<TutorialGUI>();
        gui.arrow = Sprite("TutorialArrow", go, "arrow", atlas);
        gui.label = Label("TutorialText", go);
        gui.additionalLabel = Label("TutorialAdditionalText", go);
        // This reads panels.pauseBtn, which BuildPause sets; calling this first would throw.
        gui.pauseBtn = panels.pauseBtn.GetComponent<UIButton>();
    }

    // the first HUD, drawn with GUIText: shown once the level stands
    static void BuildLegacyGui()
    {
        GameObject go = Go("GamePlayGUI");
        GamePlayGUI gui = go.AddComponent<GamePlayGUI>();
        gui.coins = Add<GUIText>("HudCoins", go);
        gui.distance = Add<GUIText>("HudDistance", go);
        Add<GUITexture>("HudFrame", go).gameObject.AddComponent<FixRatio>();
        Go("BuyCoins", go);
        GameObject menu = Go("PauseMenu", go);
        // PauseMenuButton opens the menu, and PauseMenuResume inside the menu hides it with
        // HIDE_POPUP, delay 3 and its own GUIText.
        PopupWindow open = Add<PopupWindow>("PauseMenuButton", go);
        open.window = menu;
        open.gameObject.AddComponent<BoxCollider>();
        PopupWindowWithPostEffect close = Add<PopupWindowWithPostEffect>("PauseMenuResume", menu);
        close.window = menu;
        close.action = PopupWindow.popupAction.HIDE_POPUP;
        close.text = close.gameObject.AddComponent<GUIText>();
        close.delay = 3;
        // Restart and exit are NavButtons that point at the scene names "GamePlay" and
        // "TitleScene".
        Add<NavButton>("RestartBtn", go).levelName = "GamePlay";
        Add<NavButton>("ExitBtn", go).levelName = "TitleScene";
    }

    static void BuildWorld()
    {
        GameObject player = Go("Player");
        player.tag = "Player";
        // The player starts at z 5. Its 1x2x1 box is centred at y 1, so it spans 0 to 2 above the
        // origin.
        player.transform.position = new Vector3(0f, 0f, 5f);
        BoxCollider box = player.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, 1f, 0f);
        box.size = new Vector3(1f, 2f, 1f);
        Controller controller = player.AddComponent<Controller>();
        AnimationManager anim = Add<AnimationManager>("CatModel", player);
        anim.animator = anim.gameObject.AddComponent<Animator>();
        controller.animationManager = anim;
        Magnet magnet = Add<Magnet>("Magnet", player);
        magnet.absorbSpeed = 1.5f;
        magnet.bonusMagnetLength = 6f;
        // Relative to the magnet, this trigger spans x from -4 to 4, y from -1 to 3 and z from -3
        // to 11, reaching mostly ahead.
        Trigger(magnet.gameObject, new Vector3(0f, 1f, 4f), new Vector3(8f, 4f, 14f));
        controller.magnet = magnet.gameObject;
        // The CoinRotation trigger spans x from -3 to 3 and z from 2 to 8.
        Trigger(Add<CoinRotation>("CoinRotation", player).gameObject, new Vector3(0f, 1f, 5f), new Vector3(6f, 4f, 6f));
        CoinEffect effect = Add<CoinEffect>("CoinEffect", player);
        effect.effectX2 = Add<ParticleSystem>("CoinsX2Effect", effect.gameObject);
        effect.effectX5 = Add<ParticleSystem>("CoinsX5Effect", effect.gameObject);

        GameObject cam = Go("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraFollow>().target = player.transform;

        Go("GameAttribute").AddComponent<GameAttribute>();
        GameObject gc = Go("GameController");
        GameController game = gc.AddComponent<GameController>();
        BonusGenerator bonuses = game.bonusGenerator = gc.AddComponent<BonusGenerator>();
        // Six chances, assigned in order from ItemJump onward; the sixth type gets chance 0.
        float[] chances = { 1f, 1f, 1f, 1f, 0.5f, 0f };
        for (int i = 0; i < chances.Length; i++)
            bonuses.bonuses.Add(new BonusGenerator.BonusChance { type = Item.TypeItem.ItemJump + i, chance = chances[i] });

        GameObject floor = Go("FloorGenerator");
        SettingManager settings = floor.AddComponent<SettingManager>();
        settings.items = SettingItems();
        settings.preloadCount = new List<int> { 3, 3 };
        // FloorGenerator uses the SettingManager on the same object, which holds both settings'
        // items.
        floor.AddComponent<FloorGenerator>().settingManager = settings;

        GameObject back = Go("Background");
        back.AddComponent<MeshRenderer>();
        BackgroundObject bo = back.AddComponent<BackgroundObject>();
        // Meadows and Mountains each get one background plane, 300 by 80 at z 120, with a blank
        // 2x2 texture.
        foreach (Setting s in new[] { Setting.Meadows, Setting.Mountains })
            bo.allSprites.Add(new BackgroundObject.PlaneSprite { setting = s, position = new Vector3(0f, 10f, 120f), scale = new Vector3(300f, 80f, 1f), image = new Texture2D(2, 2) });
    }

    /// <summary>
    /// Adds a trigger BoxCollider with the given local centre and size, and returns it so callers
    /// can adjust it further.
    /// </summary>
    static BoxCollider Trigger(GameObject go, Vector3 center, Vector3 size)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = center;
        box.size = size;
        return box;
    }

    // Placeholder prefabs, made once per engine run: blank art, colliders of the items' sizes.
    public static List<SettingItem> SettingItems()
    {
        // The cache is reused only while the first floor prefab still exists. Unity's == reports
        // destroyed objects as null, so prefabs lost with an earlier engine run cause a rebuild.
        if (settingItems != null && settingItems[0].floorPrefab != null)
            return settingItems;
        // One PickupEffect with a 0.5 s DestroyEffect is shared by the coin and all bonus items;
        // obstacles get none.
        Transform effect = Prefab("PickupEffect").transform;
        effect.gameObject.AddComponent<DestroyEffect>().time = 0.5f;
        List<GameObject> items = new List<GameObject>();
        GameObject coin = ItemPrefab("Coin", Item.TypeItem.Coin, items, effect, Vector3.zero, Vector3.one);
        coin.AddComponent<Animation>();
        coin.AddComponent<ItemRotate>();
        // Heights follow from centre and size: Obstacle spans 0 to 1, HighObstacle 1.5 to 3, Wall
        // 0 to 3.
        ItemPrefab("Obstacle", Item.TypeItem.Obstacle, items, null, new Vector3(0f, 0.5f, 0f), new Vector3(1.8f, 1f, 0.5f));
        ItemPrefab("HighObstacle", Item.TypeItem.High_Obstacle, items, null, new Vector3(0f, 2.25f, 0f), new Vector3(1.8f, 1.5f, 0.5f));
        ItemPrefab("Wall", Item.TypeItem.Wall_Obstacle, items, null, new Vector3(0f, 1.5f, 0f), new Vector3(1.8f, 3f, 0.5f));
        // the root's Item names the prefab; each variant is an obstacle of its own size
        GameObject thinThick = ItemPrefab("ThinThickObstacle", Item.TypeItem.ThinObstacle, items, null, Vector3.zero, Vector3.zero);
        ThinThickObstacle tt = thinThick.AddComponent<ThinThickObstacle>();
        // Passing thinThick as the parent makes Thin and Thick plain children. Passing a null list
        // keeps them out of items.
        tt.thinObject = ItemPrefab("Thin", Item.TypeItem.ThinObstacle, null, null, new Vector3(0f, 0.5f, 0f), new Vector3(1.8f, 1f, 0.5f), thinThick);
        tt.thickObject = ItemPrefab("Thick", Item.TypeItem.ThickObstacle, null, null, new Vector3(0f, 1.5f, 0f), new Vector3(1.8f, 3f, 1f), thinThick);
        GameObject mover = ItemPrefab("MovingObstacle", Item.TypeItem.Moving_Obstacle, items, null, new Vector3(0f, 1f, 0f), new Vector3(1.8f, 2f, 1f));
        mover.AddComponent<MovingObstacle>();
        Item moving = mover.GetComponent<Item>();
        moving.speedMove = 6f;
        moving.sfxName = "moving_obstacle";
        moving.RandomMoveObject = Go("Cow", mover);
        moving.RandomMoveObject.AddComponent<Animator>();
        // One item for each TypeItem from ItemJump through MagicBox inclusive, each named after
        // its enum value.
        for (Item.TypeItem t = Item.TypeItem.ItemJump; t <= Item.TypeItem.MagicBox; t++)
            ItemPrefab(t.ToString(), t, items, effect, Vector3.zero, Vector3.one);
        GameObject marker = Prefab("PatternStart");
        marker.AddComponent<PatternStart>();
        // The PatternStart trigger is 16 wide and 0.5 deep, and it joins items like any other
        // item.
        Trigger(marker, new Vector3(0f, 1f, 0f), new Vector3(16f, 4f, 0.5f));
        items.Add(marker);

        GameObject cloud = Prefab("Cloud");
        cloud.AddComponent<CloudAlpha>();
        Go("CloudMesh", cloud).AddComponent<MeshRenderer>();
        GameObject house = Prefab("House");
        house.AddComponent<Building>();
        settingItems = new List<SettingItem>();
        // Both settings share the same items list and the same cloud and house prefabs. Floor,
        // transition, level end and tree prefabs are made once per setting.
        foreach (Setting s in new[] { Setting.Meadows, Setting.Mountains })
        {
            SettingItem si = new SettingItem { setting = s, itemsPrefabs = items };
            si.floorPrefab = Ground("Floor_" + s, 50f, 0f);
            si.floorPrefab.AddComponent<FloorItem>();
            // A transition is 30 long and its ground rises to 2.5; floor and level end tiles are
            // 50 long and flat.
            si.transitionPrefab = Ground("Transition_" + s, 30f, 2.5f);
            si.transitionPrefab.AddComponent<FloorItem>().Transition = true;
            si.levelEndPrefab = Ground("LevelEnd_" + s, 50f, 0f);
            si.cloudsPrefabs = new List<GameObject> { cloud };
            si.sideDecorationsPrefabs = new List<GameObject> { house };
            si.decorationsPrefabs = new List<GameObject> { Prefab("Tree_" + s) };
            settingItems.Add(si);
        }
        return settingItems;
    }

    /// <summary>
    /// Tags the prefab "Item". A zero size skips the trigger, and a null list leaves the prefab out
    /// of the collection.
    /// </summary>
    static GameObject ItemPrefab(string name, Item.TypeItem type, List<GameObject> list, Transform effect, Vector3 center, Vector3 size, GameObject parent = null)
    {
        GameObject go = Prefab(name, parent);
        go.tag = "Item";
        if (size != Vector3.zero)
            Trigger(go, center, size);
        Item item = go.AddComponent<Item>();
        item.typeItem = type;
        item.effect = effect;
        if (list != null)
            list.Add(go);
        return go;
    }

    // a tile of the given length whose ground (layer Ground) rises to height; a spawn check halfway
    static GameObject Ground(string name, float length, float height)
    {
        GameObject go = Prefab(name);
        GameObject ground = Go("Ground", go);
        ground.layer = LayerMask.NameToLayer("Ground");
        BoxCollider box = ground.AddComponent<BoxCollider>();
        // The box always spans from y -1 to height, and z from 0 to length. For height 2.5 the
        // centre is 0.75 and the size 3.5; for height 0 it spans -1 to 0.
        box.center = new Vector3(0f, (height - 1f) / 2f, length / 2f);
        box.size = new Vector3(10f, height + 1f, length);
        GameObject check = Go("SpawnCheck", go);
        // The spawn check sits halfway along the tile, e.g. at z 25 for a 50 tile.
        check.transform.localPosition = new Vector3(0f, 0f, length / 2f);
        check.AddComponent<ColliderSpawnCheck>();
        return go;
    }
}
