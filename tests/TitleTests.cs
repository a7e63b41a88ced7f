/*
 * Plays the Splash and TitleScene scenes through EngineHost and checks what the player sees by
 * object names, label texts and sprite names. Most tests begin with TestScenes' Launch, whose
 * optional action writes saved data (completed missions, secured coins and milk, upgrade levels,
 * billing switches) that the launched scenes then read, and they act through Click. Each test
 * fixes its starting coins and milk so every purchase can be traced as a difference on the labels,
 * and a purchase that can't be paid opens ShopStore instead. Start-up and the helper components
 * reset EngineHost and load Splash directly.
 */
using UnityEngine;
using Xunit;
using static TestScenes;

// Start-up, language, wallet, map, mission access, upgrades, booster packs, the store, the title's panels
// and the helper components, played through the Splash and TitleScene scenes of examples/Play.
public class TitleTests
{
    static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    /// <summary>
    /// The map and shop show a mission's or resource's state through this sprite name.
    /// </summary>
    static string Icon(string name)
    {
        return Find(name).GetComponent<UISprite>().spriteName;
    }

    [Fact]
    public void StartUpLoadsLanguageAtlasesPoolsTitleAndMusicThenSplashGoes()
    {
        // A Russian system language and a 640-pixel-wide screen select the Russian text atlas and
        // the SD atlases.
        EngineHost.Reset();
        EngineHost.SystemLanguage = SystemLanguage.Russian;
        EngineHost.ScreenWidth = 640;
        PlaySetup.Start();
        // Written through plain PlayerPrefs, not PlayerPrefsSecured, before the first scene loads.
        PlayerPrefs.SetInt("Coin", 777);
        EngineHost.LoadScene("Splash");
        // After 1.5 seconds the title is already loaded beneath the splash, with its music
        // connection; five seconds later the splash is gone.
        EngineHost.Run(1.5f);
        Assert.Equal("Russian", Localization.language);
        Assert.Equal("Text_RU_SD", SplashScene.TextAtlas.replacement.name);
        Assert.Equal("Common_SD", SplashScene.CommonAtlas.replacement.name);
        // 2 floors x3, 2 level ends x1, 3 pattern start markers, 5 pickup effects
        Assert.Equal(16, PoolManagerHelper.Pool.transform.childCount);
        Assert.NotNull(Find("TitleUI"));
        Assert.NotNull(Find("Splash"));
        Assert.Equal("TitleScene", SoundManager.CurrentConnection);
        EngineHost.Run(5f);
        Assert.Null(Find("Splash"));
        // a saved value without a checksum is signed by the first launch
        Assert.Equal("777", Text("CoinLabel"));
        Assert.Equal("Настройки", Localization.Get("settings"));
    }

    [Fact]
    public void LanguageSwitchChangesCaptionsAndLaterTexts()
    {
        // One easy completion leaves Mission2 gated by stars, so clicking it opens the access
        // panel with its price in the chosen language.
        Launch(() => Complete(0, Difficulty.EASY));
        Click("SettingsBtn");
        Click("LanguageBtn");
        Click("RussianBtn");
        Assert.Equal("Russian", Localization.language);
        Assert.Equal("Настройки", Text("SettingsTitle"));
        Click("SettingsBack");
        Assert.Equal("Улучшения", Find("UpgradesBtn").GetComponentInChildren<UILabel>().text);
        // The logo's aspect ratio follows the language: 3 in Russian and 2 in English.
        Assert.Equal(3f, Find("Logo").GetComponent<UISprite>().aspectRatio);
        Click("Mission2");
        Assert.Equal("Открыть за 5", Text("AccessPrice"));
        Click("PurchaseAccessBack");
        Click("SettingsBtn");
        Click("LanguageBtn");
        Click("EnglishBtn");
        Assert.Equal("Settings", Text("SettingsTitle"));
        Click("SettingsBack");
        Assert.Equal(2f, Find("Logo").GetComponent<UISprite>().aspectRatio);
    }

    [Fact]
    public void WalletGivesStartersOnFirstRunAndKeepsRulesWhenSpending()
    {
        Launch();
        // A first run with nothing saved starts with 100 coins and 10 milk.
        Assert.Equal("100", Text("CoinLabel"));
        Assert.Equal("10", Text("MilkLabel"));
        MoneyManager money = MoneyManager.instance;
        // Spending zero succeeds; a negative amount and more milk than is held (11 of 10) are
        // refused, and spending 4 milk leaves 6.
        Assert.True(money.SpendMoney(false, 0));
        Assert.False(money.SpendMoney(false, -5));
        Assert.False(money.SpendMoney(true, 11));
        Assert.True(money.SpendMoney(true, 4));
        money.AddMoney(false, 50);
        // The negative add is ignored, so milk stays 6 while coins go 100 + 50 = 150, and the
        // saved coin value agrees.
        money.AddMoney(true, -3);
        Assert.Equal("150", Text("CoinLabel"));
        Assert.Equal(6, MoneyManager.GetSavedMilk());
        Assert.Equal(150, GameData.LoadCoin());

        // either amount saved alone means the player has played before: no starters
        Launch(() => PlayerPrefsSecured.SetInt("Coin", 250));
        // Milk shows 0, and the stats label repeats the coin total.
        Assert.Equal("250", Text("CoinLabel"));
        Assert.Equal("0", Text("MilkLabel"));
        Assert.Equal("250", Find("StatCoins").GetComponent<GUIText>().text);
    }

    [Fact]
    public void MapNumbersMissionsDrawsPathScrollsAndLoadsTheCurrentMission()
    {
        // The medium and easy finishes together count 3 stars.
        Launch(() => { Complete(0, Difficulty.MEDIUM); Complete(1, Difficulty.EASY); });
        for (int i = 0; i < 8; i++)
        {
            // Indexes and names follow list order: index i is named Mission i+1.
            Assert.Equal(i, MissionManager.Instance.missions[i].missionIndex);
            Assert.Equal("Mission " + (i + 1), MissionManager.Instance.missions[i].missionName);
        }
        Assert.Equal("3", Text("StarsCount"));
        Assert.Equal(8, UnityEngine.Object.FindObjectOfType<MapLineDrawer>().items.Count);
        // the first incomplete mission sits at y 300: the view moves by 136 - 300
        Assert.Equal(-164f, Find("MapScroll").transform.localPosition.y, 3);
        // Mission3, the first one not completed, is marked current; clicking it makes it Current
        // and starts the fade, and three seconds later GamePlay is loaded.
        Assert.Equal("map_current", Icon("Mission3"));
        Click("Mission3");
        Assert.Same(MissionManager.Instance.missions[2], MissionManager.Instance.Current);
        Assert.True(Find("Fade").GetComponent<TweenAlpha>().enabled);
        EngineHost.Run(3f);
        Assert.Equal("GamePlay", Application.loadedLevelName);
    }

    [Fact]
    public void IconsShowEachStateAndStarsGateTheFirstIncompleteMission()
    {
        // Each completed mission's icon names its difficulty, the first incomplete mission is
        // current and the one after it is locked.
        Launch(() => { Complete(0, Difficulty.HARD); Complete(1, Difficulty.MEDIUM); Complete(2, Difficulty.EASY); });
        Assert.Equal("map_hard", Icon("Mission1"));
        Assert.Equal("map_medium", Icon("Mission2"));
        Assert.Equal("map_easy", Icon("Mission3"));
        Assert.Equal("map_current", Icon("Mission4"));
        Assert.Equal("map_locked", Icon("Mission5"));
        Assert.Same(MissionManager.Instance.missions[3], MissionManager.Instance.FirstIncompleted);

        Launch(() => Complete(0, Difficulty.EASY));
        // With too few stars, the first incomplete mission shows map_stars with a count and a
        // disabled button, and clicking a mission past it opens no access panel.
        Assert.Equal("map_stars", Icon("Mission2"));
        Assert.Equal("1", Find("Mission2").GetComponentInChildren<UILabel>().text);
        Assert.False(Find("Mission2").GetComponent<UIButton>().enabled);
        Assert.False(MissionManager.Instance.IsMissionAvailable(MissionManager.Instance.missions[1]));
        Click("Mission3");
        Assert.Null(Find("PurchaseAccess"));
    }

    [Fact]
    public void PurchaseAccessUnlocksForMilkOrOpensTheShop()
    {
        Launch(() => Complete(0, Difficulty.EASY));
        // The gate needs 2 stars or 5 milk; buying leaves 10 - 5 = 5 milk, makes Mission2 current,
        // clears its count, closes the panel and shows the title controls again.
        Click("Mission2");
        Assert.True(Find("PurchaseAccess").activeSelf);
        Assert.Equal("2", Text("RequiredStars"));
        Assert.Equal("Open for 5", Text("AccessPrice"));
        Click("BuyAccessBtn");
        Assert.Equal("5", Text("MilkLabel"));
        Assert.Equal("map_current", Icon("Mission2"));
        Assert.Equal("", Find("Mission2").GetComponentInChildren<UILabel>().text);
        Assert.Null(Find("PurchaseAccess"));
        Assert.True(Find("Controls").activeSelf);

        // With 3 milk the 5-milk price can't be paid, so the gate stays and ShopStore opens.
        Launch(() => { Complete(0, Difficulty.EASY); PlayerPrefsSecured.SetInt("Milk", 3); PlayerPrefsSecured.SetInt("Coin", 0); });
        Click("Mission2");
        Click("BuyAccessBtn");
        Assert.Equal("map_stars", Icon("Mission2"));
        Assert.True(Find("ShopStore").activeSelf);
    }

    [Fact]
    public void UpgradesShowProgressAndPriceBuyLevelsAndOpenTheShopWhenShort()
    {
        // Sprint at level 10 counts as fully upgraded: the price reads ---, the completion mark
        // shows and there is no buy button.
        Launch(() => { PlayerPrefsSecured.SetInt("Coin", 1600); PlayerPrefsSecured.SetInt("Milk", 0); Upgrades.SetBonusLevel(Upgrades.Bonuses.SPRINT, 10); });
        Click("UpgradesBtn");
        Assert.Equal("500", Text("UpgradePrice_JUMP"));
        Assert.Equal(0f, Find("UpgradeProgress_JUMP").GetComponent<UIProgressBar>().value);
        Assert.Equal("---", Text("UpgradePrice_SPRINT"));
        Assert.True(Find("UpgradeComplete_SPRINT").activeSelf);
        Assert.Null(Find("BuyUpgrade_SPRINT"));
        // Two jump levels cost 1600 - 100 = 1500 coins, 500 then 1000, and the next level's price
        // shows 2000.
        Click("BuyUpgrade_JUMP");
        Click("BuyUpgrade_JUMP");
        Assert.Equal(2, Upgrades.GetBonusLevel(Upgrades.Bonuses.JUMP));
        Assert.Equal("2000", Text("UpgradePrice_JUMP"));
        Assert.Equal(0.152f, Find("UpgradeProgress_JUMP").GetComponent<UIProgressBar>().value);
        Assert.Equal("100", Text("CoinLabel"));
        // With 100 coins the 2000 price fails, so the level stays 2 and the shop opens.
        Click("BuyUpgrade_JUMP");
        Assert.Equal(2, Upgrades.GetBonusLevel(Upgrades.Bonuses.JUMP));
        Assert.True(Find("ShopStore").activeSelf);
    }

    [Fact]
    public void BoosterPacksAreBoughtForCoinsOrMilkElseTheShopOpens()
    {
        Launch(() => { PlayerPrefsSecured.SetInt("Coin", 400); PlayerPrefsSecured.SetInt("Milk", 10); });
        // Counts are read before buying because boosters may already be held; each pack adds 3.
        int start = Boosters.BoosterCount(Boosters.Booster.START);
        int shark = Boosters.BoosterCount(Boosters.Booster.SUPER_START);
        Click("BoostsBtn");
        Assert.Equal("x3", Text("BoostCount_START"));
        Assert.Equal("icn_resource_milk", Icon("BoostResource_SUPER_START"));
        // A START pack costs 400 - 100 = 300 coins and a SUPER_START pack costs 10 - 7 = 3 milk;
        // the second START pack finds only 100 coins and opens the shop.
        Click("BuyBoost_START");
        Click("BuyBoost_SUPER_START");
        Assert.Equal(start + 3, Boosters.BoosterCount(Boosters.Booster.START));
        Assert.Equal(shark + 3, Boosters.BoosterCount(Boosters.Booster.SUPER_START));
        Assert.Equal("100", Text("CoinLabel"));
        Assert.Equal("7", Text("MilkLabel"));
        Click("BuyBoost_START");
        Assert.Equal(start + 3, Boosters.BoosterCount(Boosters.Booster.START));
        Assert.True(Find("ShopStore").activeSelf);
    }

    [Fact]
    public void StoreListsProductsSellsCoinPacksForMilkAndBillingRefusesMilkPacks()
    {
        Launch();
        Click("ShopBtn");
        EngineHost.Run(1f);
        Assert.NotNull(Find("Milk_0"));
        // The Milk_0 price label shows the price BillingStandIn answers for the first milk pack
        // id.
        string answered = BillingStandIn.RequestProductData(StoreKitExternalManager.instance.milkPackIds)[0].price;
        Assert.Equal(answered, Find("Milk_0").GetComponent<InitShopItem>().priceLabel.text);
        Assert.Equal("x1000", Find("Coin_3").GetComponent<InitShopItem>().countLabel.text);
        // Coin_3 trades milk for coins: milk goes 10 - 5 = 5 and coins go 100 + 1000 = 1100.
        Click("Coin_3");
        Assert.Equal("5", Text("MilkLabel"));
        Assert.Equal("1100", Text("CoinLabel"));
        // While billing doesn't answer paid, the purchase leaves milk at 5, releases blockButton
        // and shows the failure message; once it answers paid, Milk_0 adds 10.
        Click("Milk_0");
        Assert.Equal("5", Text("MilkLabel"));
        Assert.False(StoreKitExternalManager.instance.blockButton);
        Assert.Equal("The purchase was not completed", Text("MessageText"));
        BillingStandIn.AnswerPaidForTests = true;
        Click("Milk_0");
        Assert.Equal("15", Text("MilkLabel"));
    }

    [Fact]
    public void StoreShowsAnErrorWhenTheStoreDoesNotAnswer()
    {
        // With billing offline the store sets isError and lists no milk packs, while the
        // milk-priced coin packs still appear.
        Launch(() => BillingStandIn.Offline = true);
        Click("ShopBtn");
        Assert.True(StoreKitExternalManager.isError);
        Assert.Equal("The store is not available now", Text("MessageText"));
        Assert.Null(Find("Milk_0"));
        Assert.NotNull(Find("Coin_3"));
    }

    [Fact]
    public void TitlePanelsShowOnePopupSetCamerasAndTheBackKeyClosesOrAsksToQuit()
    {
        Launch();
        TitlePanelsManager panels = TitlePanelsManager.instance;
        // On the bare title the top camera uses ignoreRayCastAndGround; a popup such as settings
        // switches it to ignoreRayCastOnly, raises its depth and hides Controls.
        Assert.Equal(panels.ignoreRayCastAndGround, panels.topCamera.cullingMask);
        Click("SettingsBtn");
        Assert.True(Find("FacebookBtn").activeSelf);
        Assert.Null(Find("Controls"));
        Assert.Equal(panels.ignoreRayCastOnly, panels.topCamera.cullingMask);
        Assert.Equal(panels.topCameraDepth, panels.topCamera.depth);
        Click("SettingsBack");
        Click("BoostsBtn");
        // Moving from boosts to the store swaps both the panel and its controls, so only one popup
        // is open at a time.
        Click("ToStoreBtn");
        Assert.Null(Find("ShopBoosts"));
        Assert.Null(Find("BoostsControls"));
        Assert.True(Find("ShopStore").activeSelf);
        Assert.True(Find("StoreControls").activeSelf);
        // Escape closes the open popup and restores the title controls and culling mask; the half
        // second lets the close finish.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(0.5f);
        Assert.Null(Find("ShopStore"));
        Assert.True(Find("Controls").activeSelf);
        Assert.Equal(panels.ignoreRayCastAndGround, panels.topCamera.cullingMask);
        // With no popup open, Escape raises the Exit alert, and only Yes requests quitting.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step();
        Assert.Equal("Exit", EtceteraAndroid.LastAlertTitle);
        EtceteraAndroidManager.RaiseAlertButtonClicked("No");
        Assert.False(EngineHost.QuitRequested);
        EtceteraAndroidManager.RaiseAlertButtonClicked("Yes");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void HelperComponentsWorkWhereTheScenesHoldThem()
    {
        EngineHost.Reset();
        PlaySetup.Start();
        EngineHost.LoadScene("Splash");
        int shown = 0;
        // Over ten frames Loading1 is present in three to seven of them, so it blinks instead of
        // staying on or off.
        for (int i = 0; i < 10; i++)
        {
            EngineHost.Step();
            shown += Find("Loading1") != null ? 1 : 0;
        }
        Assert.InRange(shown, 3, 7);
        Assert.Equal(30, Application.targetFrameRate);
        // The splash logo is scaled by 480 / 800 = 0.6.
        Assert.Equal(480f / 800f, Find("SplashLogo").transform.localScale.x, 3);
        EngineHost.Run(6f);
        // Once the title is up, CalOnGUI.SetGUI with 1024, 1024 and 256 must return a 100-pixel
        // square at 350, 350.
        Assert.Equal(new Rect(350f, 350f, 100f, 100f), Find("TitleUI").GetComponent<CalOnGUI>().SetGUI(1024f, 1024f, 256f));
        // Cat2 has been turned and Cat0 removed.
        Assert.NotEqual(Quaternion.identity, Find("Cat2").transform.rotation);
        Assert.Null(Find("Cat0"));
        Assert.True(Find("CoinPlus").GetComponent<UIRect>().leftAnchor.absolute > 10);
        Assert.Equal(2f, Find("Logo").GetComponent<UISprite>().aspectRatio);
        // The alpha of Rings is sampled twice, 0.3 seconds apart, to show that it animates.
        float alpha = Find("Rings").GetComponent<UIWidget>().alpha;
        EngineHost.Run(0.3f);
        Assert.NotEqual(alpha, Find("Rings").GetComponent<UIWidget>().alpha);
        // GetAngle from the origin to (1, 1, 1) gives 45 degrees.
        Assert.Equal(45f, Util.GetAngle(Vector3.zero, Vector3.one), 3);
    }
}
