using UnityEngine;
using Xunit;
using static TestScenes;

// Jobs 10 to 13 played through the GamePlay scene of examples/Play, and which bonuses may be generated.
public class GamePlayTests
{
    // the map and boosters hints already seen
    static void Hinted()
    {
        Complete(0, Difficulty.EASY);
        PlayerPrefsSecured.SetInt(MapMain.MapTutorialKey, 1);
        PlayerPrefsSecured.SetInt(StartDelay.BoostersTutorialKey, 1);
    }

    static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<UILabel>().text;
    }

    static void Click(string name)
    {
        Assert.True(EngineHost.Click(name), "no " + name);
        EngineHost.Run(0.5f);
    }

    static bool Playing
    {
        get { return GameAttribute.gameAttribute.isPlaying; }
    }

    [Fact]
    public void FirstMissionShowsTheComicThenPlaysOthersFadeInToTheStartPopup()
    {
        Play(0);
        Assert.True(Shown("Comix"));
        Assert.Equal(1, PlayerPrefsSecured.GetInt(GameplayPanelsManager.comicsShownKey, 0));
        EngineHost.Run(2f);
        Assert.False(Shown("BeforeLevelStart"));
        Assert.False(Playing);
        Click("ComixButton");
        Assert.True(Playing);
        Assert.False(Shown("Comix"));
        Assert.True(FloorGenerator.Instance.isTutorial);

        Play(1, Hinted);
        Assert.False(Shown("Comix"));
        Assert.False(Shown("BeforeLevelStart"));
        EngineHost.Run(1.5f);
        Assert.True(Shown("BeforeLevelStart"));
        Assert.True(Shown("Booster_START"));
        Assert.False(Shown("DifficultySelector"));
    }

    [Fact]
    public void CountdownStartsTheRunOnceTheHintIsSeenAndStopsForTheShopOrTheBackground()
    {
        Play(1, () => { Complete(0, Difficulty.EASY); PlayerPrefsSecured.SetInt(MapMain.MapTutorialKey, 1); });
        EngineHost.Run(6f);
        Assert.True(Shown("BoostersTutorialText"));
        Assert.True(Shown("BoostersMarker"));
        Assert.False(Playing);

        Replay(1);
        EngineHost.Run(1.6f);
        Assert.False(Shown("BoostersTutorialText"));
        Assert.Equal("Start in 3", Text("CountdownLabel"));
        EngineHost.Run(1f);
        Assert.Equal("Start in 2", Text("CountdownLabel"));
        EngineHost.Run(2f);
        Assert.Equal("GO!", Text("CountdownLabel"));
        EngineHost.Run(1f);
        Assert.True(Playing);
        Assert.True(Shown("PauseButton"));
        Assert.True(Shown("MissionBar"));
        Assert.False(Shown("BeforeLevelStart"));

        Replay(1);
        EngineHost.Run(2f);
        Click("StartShopButton");
        EngineHost.Run(5f);
        Assert.True(Shown("ShopStore"));
        Assert.False(Playing);

        Replay(1);
        EngineHost.Run(2f);
        EngineHost.PauseApplication();
        EngineHost.Run(5f);
        Assert.Equal("GO!", Text("CountdownLabel"));
        Assert.False(Playing);
    }

    [Fact]
    public void BoostersSwitchOnOwnedOrBoughtOnesAndApplyAtTheStart()
    {
        Play(1, () =>
        {
            Hinted();
            PlayerPrefsSecured.SetInt("Coin", 0);
            PlayerPrefsSecured.SetInt("Milk", 10);
            PlayerPrefsSecured.SetInt("booster_DOUBLE_COINS", 1);
        });
        EngineHost.Run(1.6f);
        Click("Booster_DOUBLE_COINS");
        Assert.True(Boosters.IsActiveBooster(Boosters.Booster.DOUBLE_COINS));
        Click("Booster_GOLDEN_RAIN");
        Assert.True(Boosters.IsActiveBooster(Boosters.Booster.GOLDEN_RAIN));
        Assert.Equal(5, MoneyManager.GetSavedMilk());
        EngineHost.Run(4f);
        Assert.True(Playing);
        Assert.Equal(10f, GameAttribute.gameAttribute.globalMultiplyValue);
        Assert.Equal(0, Boosters.BoosterCount(Boosters.Booster.DOUBLE_COINS));
        Assert.Equal(0, Boosters.BoosterCount(Boosters.Booster.GOLDEN_RAIN));
        Assert.Equal("icn_coin_x10", GameObject.Find("ActiveBooster0").GetComponent<UISprite>().spriteName);

        Replay(1);
        EngineHost.Run(1.6f);
        Click("Booster_START");
        Assert.False(Boosters.IsActiveBooster(Boosters.Booster.START));
        Assert.True(Shown("ShopStore"));

        // START and SUPER_START exclude each other, their toggles too
        PlayerPrefsSecured.SetInt("booster_START", 1);
        PlayerPrefsSecured.SetInt("booster_SUPER_START", 1);
        Replay(1);
        EngineHost.Run(1.6f);
        Click("Booster_START");
        Click("Booster_SUPER_START");
        Assert.True(Boosters.IsActiveBooster(Boosters.Booster.SUPER_START));
        Assert.False(Boosters.IsActiveBooster(Boosters.Booster.START));
        Assert.False(GameObject.Find("Booster_START").GetComponent<UIToggle>().value);

        // back from the shop the toggles show off, and the start applies what they show
        Click("StartShopButton");
        Click("StoreBack");
        Assert.False(GameObject.Find("Booster_SUPER_START").GetComponent<UIToggle>().value);
        Assert.Equal("1", Text("BoosterCount_SUPER_START"));
        Click("PlayButton");
        EngineHost.Run(4f);
        Assert.True(Playing);
        Assert.False(GameAttribute.gameAttribute.superStartBooster);
        Assert.Equal(1, Boosters.BoosterCount(Boosters.Booster.SUPER_START));
    }

    [Fact]
    public void DifficultyIsRestoredSavedAndInTheTutorialStartsTheRun()
    {
        Play(1, () =>
        {
            Hinted();
            Complete(1, Difficulty.MEDIUM);
            new Mission { missionIndex = 1 }.RecentDifficulty = Difficulty.MEDIUM;
        });
        EngineHost.Run(1.6f);
        Mission m = MissionManager.Instance.Current;
        Assert.True(GameObject.Find("MediumToggle").GetComponent<UIToggle>().value);
        Assert.Equal(Difficulty.MEDIUM, m.missionDifficulty);
        Click("HardToggle");
        Assert.Equal(Difficulty.HARD, m.missionDifficulty);
        Assert.Equal(Difficulty.HARD, m.RecentDifficulty);
        Assert.NotEqual(string.Empty, FloorGenerator.Instance.GetPatternIdAtPosition(75f));

        Play(0, () => Complete(0, Difficulty.EASY));
        EngineHost.Run(1f);
        Click("ComixButton");
        EngineHost.Run(5f);
        Assert.True(Shown("DifficultyTutorialText"));
        Assert.False(Playing);
        Assert.True(MapMain.MapTutorialShown());
        Click("MediumToggle");
        Assert.True(Playing);
        Assert.Equal(Difficulty.MEDIUM, MissionManager.Instance.Current.missionDifficulty);
    }

    [Fact]
    public void BonusesGeneratedOnlyInTheTutorialOfTheFirstMissionsElseBesideTheLastTwo()
    {
        Play(0);
        BonusGenerator bonuses = GameController.instace.bonusGenerator;
        Assert.True(bonuses.CanGenerateBonus(Item.TypeItem.ItemMagnet));
        FloorGenerator.Instance.isTutorial = false;
        Assert.False(bonuses.CanGenerateBonus(Item.TypeItem.ItemMagnet));

        MissionManager.Instance.Current = MissionManager.Instance.missions[2];
        GameAttribute.gameAttribute.isPlaying = true;
        Controller.instace.blockInput = false;
        BonusGenerator fresh = new GameObject("Bonuses").AddComponent<BonusGenerator>();
        Transform t = new GameObject("Bonus").transform;
        fresh.AddLastGeneratedBonus(Item.TypeItem.ItemJump, t);
        Assert.False(fresh.CanGenerateBonus(Item.TypeItem.ItemJump));
        Assert.True(fresh.CanGenerateBonus(Item.TypeItem.ItemMagnet));
        fresh.AddLastGeneratedBonus(Item.TypeItem.ItemMagnet, t);
        Assert.True(fresh.CanGenerateBonus(Item.TypeItem.ItemJump));
        Assert.False(fresh.CanGenerateBonus(Item.TypeItem.ItemSprint));
        Controller.instace.activeBonusTime[Item.TypeItem.ItemSprint] = 1f;
        Controller.instace.activeBonusTime[Item.TypeItem.ItemInvertor] = 1f;
        Assert.True(fresh.CanGenerateBonus(Item.TypeItem.ItemSprint));
        Assert.False(fresh.CanGenerateBonus(Item.TypeItem.ItemJump));
        Assert.False(fresh.CanGenerateBonus(Item.TypeItem.Coin));
        Assert.True(fresh.CanGenerateBonus(Item.TypeItem.MagicBox));
        GameController.instace.isMagicBoxGenerated = true;
        Assert.False(fresh.CanGenerateBonus(Item.TypeItem.MagicBox));
    }

    // Job 22 on the GamePlay side: the mission id label, the old pause window and its buttons.
    [Fact]
    public void HudHelperComponentsShowTheMissionPauseResumeAndLeave()
    {
        AppParameters.CurrentReleaseType = ReleaseType.Beta;
        try
        {
            Play(1, Hinted);
        }
        finally
        {
            AppParameters.CurrentReleaseType = ReleaseType.Release;
        }
        Assert.Equal("Mission: 1", Text("MissionId"));
        EngineHost.Run(3f);
        Assert.True(EngineHost.Click("PauseMenuButton"));
        Assert.True(Shown("PauseMenu"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(EngineHost.Click("PauseMenuResume"));
        Assert.False(Shown("PauseMenu"));
        Assert.Equal(1f, Time.timeScale);
        GameAttribute.gameAttribute.coin = 5;
        Assert.True(EngineHost.Click("PauseMenuButton"));
        Assert.True(EngineHost.Click("ExitBtn"));
        Assert.Equal(0f, GameAttribute.gameAttribute.coin);
        Assert.Equal(1f, Time.timeScale);
        EngineHost.Run(1f);
        Assert.Equal("TitleScene", Application.loadedLevelName);
    }
}
