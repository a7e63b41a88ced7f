/*
 * Plays whole runs of the GamePlay scene with scripted input and checks the game through the
 * GameAttribute and Controller singletons. StartRun loads a mission with the hints seen, waits out
 * the popup and countdown, optionally clicks a booster and clears the level end. Put then spawns
 * item prefabs at a lane and distance ahead of the player. Key, Crash, RunTo, StepToStop and
 * RunToEnd advance time, by seconds or by frames, until an expected state holds, and fail if it
 * does not. The tests build on each other within a method: several call StartRun again to begin a
 * fresh run after the first ends.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScenes;

// The run played through the GamePlay scene of examples/Play: moves, bonuses, start boosters, the tutorial,
// pause, continue, the level end, the magic box and the rate prompt; and the run's rules.
public class RunTests
{
    /// <summary>
    /// Shorthands for the two singletons the tests read most; Controller.instace is the member as
    /// spelled in the game.
    /// </summary>
    static GameAttribute Ga { get { return GameAttribute.gameAttribute; } }
    static Controller Player { get { return Controller.instace; } }

    // the map and boosters hints seen, the countdown over; an empty road, items put by the test
    static void StartRun(Action savedData = null, int index = 2, string booster = null, bool emptyRoad = true)
    {
        // The timings add up to the countdown: 1.6 s brings up the popup, the booster is clicked
        // with no delay, and 4.4 s more makes 6 s, past the start at about 5.6 s. Mission 0 is
        // marked completed through a throwaway Mission of index 0, and index defaults to mission
        // 2. Pass emptyRoad false to keep the generated items and the level's end.
        Play(index, () =>
        {
            new Mission { missionIndex = 0 }.IsMissionCompleted = true;
            PlayerPrefsSecured.SetInt(MapMain.MapTutorialKey, 1);
            PlayerPrefsSecured.SetInt(StartDelay.BoostersTutorialKey, 1);
            if (savedData != null) savedData();
        });
        EngineHost.Run(1.6f);
        if (booster != null)
            Click(booster, 0f);
        EngineHost.Run(4.4f);
        Assert.True(Ga.isPlaying);
        if (emptyRoad)
            FloorGenerator.Instance.DestoryLevelEnd();
    }

    static Item Put(Item.TypeItem type, float ahead, int lane = 1, float height = 0f)
    {
        // The prefab is looked up by Item type in the first item setting; a type with no prefab
        // there leaves prefab null, and the next lines throw a NullReferenceException.
        GameObject prefab = FloorGenerator.Instance.settingManager.items[0].itemsPrefabs.Find(g => g.GetComponent<Item>() != null && g.GetComponent<Item>().typeItem == type);
        // Lanes 0, 1 and 2 sit at x = -columnWidth, 0 and +columnWidth, and z is measured ahead of
        // the player's current position.
        Vector3 pos = new Vector3((lane - 1) * FloorGenerator.Instance.columnWidth, height, Player.transform.position.z + ahead);
        return PoolManagerHelper.Spawn(prefab.transform, pos, true).GetComponent<Item>();
    }

    static void Key(KeyCode key, float then = 0.5f)
    {
        EngineHost.PressKey(key);
        // The default half second lets a move or jump finish before the caller asserts.
        EngineHost.Run(then);
    }

    static void Crash()
    {
        // An obstacle 1.5 ahead in the player's own lane, taken from positionStand as a lane
        // index. After 1.5 s the run must have stopped with no life left.
        Put(Item.TypeItem.Obstacle, 1.5f, (int)Player.positionStand);
        EngineHost.Run(1.5f);
        Assert.False(Ga.isPlaying);
        Assert.Equal(0, Ga.life);
    }

    static void RunTo(float z)
    {
        // Steps at most 1000 frames and fails with the target z in the message if the player has
        // not reached it.
        for (int i = 0; i < 1000 && Player.transform.position.z < z; i++)
            EngineHost.Step();
        Assert.True(Player.transform.position.z >= z, "stopped before " + z);
    }

    // the tutorial's next step, at most that many frames ahead: time stops there
    static void StepToStop(int frames)
    {
        // Fails if game time is still running after that many frames.
        for (int i = 0; i < frames && Time.timeScale > 0f; i++)
            EngineHost.Step();
        Assert.Equal(0f, Time.timeScale);
    }

    // the coins standing on Mission 3's transition, z 100 to 130
    static int RampCoins()
    {
        // Counts only active objects whose Item is a Coin with z from 100 up to, but not
        // including, 130.
        return EngineHost.SceneObjects.Count(g => g.activeInHierarchy && g.GetComponent<Item>() != null && g.GetComponent<Item>().typeItem == Item.TypeItem.Coin && g.transform.position.z >= 100f && g.transform.position.z < 130f);
    }

    static void RunToEnd()
    {
        // At most 60 half-second runs, 30 s of game time, before it fails for a run that has not
        // ended.
        for (int i = 0; i < 60 && Ga.isPlaying; i++)
            EngineHost.Run(0.5f);
        Assert.False(Ga.isPlaying);
    }

    [Fact]
    public void RunMovesOnLanesJumpsRollsCollectsCoinsTimesTheMultiplierAndCrashes()
    {
        StartRun(null, 6);
        float z = Player.transform.position.z;
        Put(Item.TypeItem.Coin, 3f);
        EngineHost.Run(0.5f);
        // Half a second covers 6 units, a speed of 12 per second, within the one decimal place the
        // assertion compares.
        Assert.Equal(6f, Player.transform.position.z - z, 1);
        Assert.Equal(1f, Ga.coin);
        // a coin over the player's reach is met only in a jump
        Put(Item.TypeItem.Coin, 3f, 1, 2.5f);
        EngineHost.Run(0.5f);
        Assert.Equal(1f, Ga.coin);
        Put(Item.TypeItem.Coin, 4.2f, 1, 2.5f);
        Key(KeyCode.UpArrow);
        Assert.Equal(2f, Ga.coin);
        Key(KeyCode.LeftArrow);
        Assert.Equal(Controller.Position.Left, Player.positionStand);
        Assert.Equal(-FloorGenerator.Instance.columnWidth, Player.transform.position.x);

        // Lane 0: an obstacle is cleared by a jump and a high obstacle by a roll, and the run goes
        // on.
        Put(Item.TypeItem.Obstacle, 6f, 0);
        Key(KeyCode.UpArrow, 1f);
        Put(Item.TypeItem.High_Obstacle, 5f, 0);
        Key(KeyCode.DownArrow, 1f);
        Assert.True(Ga.isPlaying);
        // A 200-pixel swipe to the right moves the player back from the left lane to the middle.
        EngineHost.Swipe(new Vector2(300f, 240f), new Vector2(500f, 240f));
        EngineHost.Run(0.5f);
        Assert.Equal(Controller.Position.Middle, Player.positionStand);

        // A moving obstacle 16 ahead in lane 2 comes toward the player: half a second later its z
        // is lower.
        Item mover = Put(Item.TypeItem.Moving_Obstacle, 16f, 2);
        float moverZ = mover.transform.position.z;
        EngineHost.Run(0.5f);
        Assert.True(mover.transform.position.z < moverZ);
        // a mover whose model has no animator plays its sound from itself
        GameObject bare = new GameObject("BareMover");
        bare.transform.position = mover.transform.position;
        Item bareItem = bare.AddComponent<Item>();
        bareItem.typeItem = Item.TypeItem.Moving_Obstacle;
        bareItem.sfxName = "moving_obstacle";
        bare.AddComponent<MovingObstacle>();
        EngineHost.Run(0.2f);
        Assert.True(bareItem.itemAudio.isPlaying);

        // The multiply bonus is picked up and its icon shows in the first bonus bar. With the
        // global multiplier at 10, one coin then takes the count from 2 to 22.
        Put(Item.TypeItem.ItemMultiply, 3f);
        EngineHost.Run(0.5f);
        Assert.True(Player.activeBonusTime.ContainsKey(Item.TypeItem.ItemMultiply));
        Assert.Equal("icn_multiply", GameObject.Find("BonusBar0").transform.FindChild("Icon").GetComponent<UISprite>().spriteName);
        Ga.globalMultiplyValue = 10f;
        Put(Item.TypeItem.Coin, 3f);
        EngineHost.Run(0.5f);
        Assert.Equal(22f, Ga.coin);
        // Distance is measured from GameController's posStart, and progress is that distance over
        // the mission length, compared to 3 decimal places.
        Assert.Equal(Player.transform.position.z - GameController.instace.posStart.z, Ga.distance);
        Assert.Equal(Ga.distance / MissionManager.Instance.Current.MissionLength, Player.progressInPercent, 3);

        // Under the sprint a wall 4 ahead is deactivated instead of ending the run.
        Put(Item.TypeItem.ItemSprint, 3f);
        EngineHost.Run(0.5f);
        Item wall = Put(Item.TypeItem.Wall_Obstacle, 4f);
        EngineHost.Run(0.5f);
        Assert.True(Ga.isPlaying);
        Assert.False(wall.gameObject.activeSelf);
        // Seven seconds later every bonus has run out and the first bonus bar is hidden.
        EngineHost.Run(7f);
        Assert.Empty(Player.activeBonusTime);
        Assert.False(Shown("BonusBar0"));
        Crash();

        // on the Mountains the ground between chunks is the transition's ramp: the player runs up, over and
        // down it and meets its coins where they stand; a jump from its foot lands on it
        StartRun(() => PlayerPrefsSecured.SetInt("Milk", 5), 2, "Booster_SUPER_START", false);
        RunTo(95f);
        Assert.Equal(19, RampCoins());
        RunTo(112f);
        Assert.Equal(2.5f, Player.transform.position.y);
        RunTo(132f);
        Assert.Equal(0, RampCoins());
        Assert.Equal(0f, Player.transform.position.y);
        // A fresh run; a jump at z 100, the ramp's foot, ends on the ramp at height 2.5.
        StartRun(() => PlayerPrefsSecured.SetInt("Milk", 5), 2, "Booster_SUPER_START", false);
        RunTo(100f);
        Key(KeyCode.UpArrow, 0.6f);
        Assert.Equal(2.5f, Player.transform.position.y);
    }

    [Fact]
    public void BonusesLastLongerWithUpgradesAndTheMagnetPullsCoinsFromOtherLanes()
    {
        // Magnet level 4 gives a 9 s magnet, against 5 s for the jump at level 0.
        StartRun(() => Upgrades.SetBonusLevel(Upgrades.Bonuses.MAGNET, 4));
        Assert.Equal(9f, Player.BonusDuration(Item.TypeItem.ItemMagnet));
        Assert.Equal(5f, Player.BonusDuration(Item.TypeItem.ItemJump));
        Put(Item.TypeItem.ItemMagnet, 3f);
        EngineHost.Run(0.5f);
        Assert.True(Shown("Magnet"));
        // Coins 8 ahead in lanes 0 and 2, neither in the player's lane, are both pulled in by the
        // magnet.
        Put(Item.TypeItem.Coin, 8f, 0);
        Put(Item.TypeItem.Coin, 8f, 2);
        EngineHost.Run(1f);
        Assert.Equal(2f, Ga.coin);
        // Nine seconds after the magnet was put (0.5 + 1 + 7.5) it still shows; ten seconds after,
        // it is gone, in line with its 9 s duration.
        EngineHost.Run(7.5f);
        Assert.True(Shown("Magnet"));
        EngineHost.Run(1f);
        Assert.False(Shown("Magnet"));
    }

    [Fact]
    public void StartBoostersSprintTheFirstStretchSmashingObstaclesTheSuperStartLonger()
    {
        // SUPER_START is bought with 5 milk on mission 6.
        StartRun(() => PlayerPrefsSecured.SetInt("Milk", 5), 6, "Booster_SUPER_START");
        Assert.True(Player.isBoosterStart);
        float z = Player.transform.position.z;
        // A wall 6 ahead is smashed, and one second covers about 24 units, twice the normal 12 per
        // second.
        Put(Item.TypeItem.Wall_Obstacle, 6f);
        EngineHost.Run(1f);
        Assert.True(Ga.isPlaying);
        Assert.Equal(24f, Player.transform.position.z - z, 0);
        // The boost ends within 10 more seconds, having carried the player 250 to 290 units from
        // the start.
        EngineHost.Run(9f);
        Assert.False(Player.isBoosterStart);
        Assert.InRange(Player.transform.position.z - GameController.instace.posStart.z, 250f, 290f);
    }

    [Fact]
    public void TutorialStopsAtEachStepAndGoesOnOnlyForTheExpectedInputOrATap()
    {
        // Mission 0's tutorial has four move steps (left, right, up, down) and then a tap step,
        // shown as KeyCode.None. At each stop a wrong key (right for the left step, left for the
        // others) must leave time stopped; only the expected key, or a tap on the last step, lets
        // it run on. The arrow shows only on move steps, and the last step's text is the magnet
        // bonus hint.
        Play(0);
        Click("ComixButton");
        KeyCode[] keys = { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.None };
        foreach (KeyCode expected in keys)
        {
            StepToStop(200);
            Assert.Equal(expected != KeyCode.None, Shown("TutorialArrow"));
            Key(expected == KeyCode.LeftArrow ? KeyCode.RightArrow : KeyCode.LeftArrow);
            Assert.Equal(0f, Time.timeScale);
            if (expected == KeyCode.None)
            {
                Assert.Equal(Localization.Get("Tutorial.Bonus.Magnet"), Text("TutorialText"));
                EngineHost.Tap(new Vector2(400f, 240f));
            }
            else
                EngineHost.PressKey(expected);
            EngineHost.Run(0.5f);
            Assert.True(Time.timeScale > 0f);
        }
        // Left then right brings the player back to the middle, and the text turns to the ready
        // prompt.
        Assert.Equal(Controller.Position.Middle, Player.positionStand);
        Assert.Equal(Localization.Get("ready_go"), Text("TutorialText"));
        // Three seconds later input is free, the tutorial is off, the TutorialController is
        // removed and the player has one life.
        EngineHost.Run(3f);
        Assert.False(Player.blockInput);
        Assert.False(FloorGenerator.Instance.isTutorial);
        Assert.Null(Player.GetComponent<TutorialController>());
        Assert.Equal(1, Ga.life);

        // the bonus tutorial blocks input, so a tap at each step meets every coin it lays out
        StartRun(index: 1, emptyRoad: false);
        // Mission 1 keeps its road. Four taps, one per stop, collect every coin the bonus tutorial
        // lays out, 25 in all.
        for (int step = 0; step < 4; step++)
        {
            StepToStop(400);
            EngineHost.Tap(new Vector2(400f, 240f));
            EngineHost.Run(0.5f);
        }
        EngineHost.Run(3f);
        Assert.Equal(25, (int)Ga.coin);
    }

    [Fact]
    public void PauseFreezesTimeResumeCountsDownBackKeyAndBackgroundPauseHomeBanksCoins()
    {
        // 50 coins saved, 7 earned in this run.
        StartRun(() => PlayerPrefsSecured.SetInt("Coin", 50));
        Ga.coin = 7f;
        Click("PauseButton");
        Assert.True(Shown("Paused"));
        Assert.Equal(0f, Time.timeScale);
        float z = Player.transform.position.z;
        // Two seconds paused leave the player's z unchanged.
        EngineHost.Run(2f);
        Assert.Equal(z, Player.transform.position.z);
        Click("ResumeButton");
        // Resume counts down 3, then 2 a second later. By 4.5 s time runs at 1 again, the pause
        // button is back and the player has moved on.
        Assert.Equal("3", Text("CountdownValue"));
        EngineHost.Run(1f);
        Assert.Equal("2", Text("CountdownValue"));
        EngineHost.Run(3.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Shown("PauseButton"));
        Assert.True(Player.transform.position.z > z);

        // Escape opens the pause, and a second Escape resumes into the countdown.
        Key(KeyCode.Escape);
        Assert.True(Shown("Paused"));
        Key(KeyCode.Escape);
        Assert.True(Shown("Countdown"));
        EngineHost.Run(4f);
        // Going to the background and back during the run shows the pause window.
        EngineHost.PauseApplication();
        EngineHost.ResumeApplication();
        EngineHost.Run(0.5f);
        Assert.True(Shown("Paused"));
        // Going home banks this run's coins: 50 + 7 = 57.
        Click("HomeButton", 3f);
        Assert.Equal("TitleScene", Application.loadedLevelName);
        Assert.Equal(57, MoneyManager.GetSavedCoin());
    }

    [Fact]
    public void ContinuePriceGrowsToTheCapMilkBuysItTooLittleOpensTheShopTimeOutEndsTheLevel()
    {
        // 3 milk saved.
        StartRun(() => PlayerPrefsSecured.SetInt("Milk", 3));
        Crash();
        Assert.True(Shown("BeforeLevelEnd"));
        // The first continue costs 1 milk: the run goes on with one life, and 2 milk is left.
        Assert.Equal(Localization.Get("save_for") + " 1", Text("ContinuePrice"));
        Click("ContinueButton");
        Assert.True(Ga.isPlaying);
        Assert.Equal(1, Ga.life);
        Assert.Equal(2, MoneyManager.GetSavedMilk());
        EngineHost.Run(2.5f);
        Crash();
        // The second costs 2, which leaves 0 milk, and attemptsCount is 2.
        Assert.Equal(Localization.Get("save_for") + " 2", Text("ContinuePrice"));
        Click("ContinueButton");
        Assert.Equal(0, MoneyManager.GetSavedMilk());
        Assert.Equal(2, Ga.attemptsCount);
        EngineHost.Run(2.5f);
        // With attemptsCount at 7 the price reads 5, and with no milk the continue opens the shop
        // instead.
        Ga.attemptsCount = 7;
        Crash();
        Assert.Equal(Localization.Get("save_for") + " 5", Text("ContinuePrice"));
        Click("ContinueButton");
        Assert.True(Shown("ShopStore"));
        Assert.False(Ga.isPlaying);
        Click("StoreBack");
        Assert.True(Shown("BeforeLevelEnd"));
        // Three taps on SpeedUpArea and 2.5 s end the continue prompt, and the level end shows the
        // fail title with play stopped.
        Click("SpeedUpArea", 0.1f);
        Click("SpeedUpArea", 0.1f);
        Click("SpeedUpArea", 2.5f);
        Assert.False(Shown("BeforeLevelEnd"));
        Assert.True(Shown("LevelEnd"));
        Assert.Equal("l_fail", GameObject.Find("LevelEndTitle").GetComponent<UISprite>().spriteName);
        Assert.False(Ga.isPlaying);
    }

    [Fact]
    public void LevelEndCompletesTheMissionGivesThePrizeOnceCreditsCoinsAndKeepsTheTopScore()
    {
        // 100 coins and 10 milk saved, 40 coins earned in this run.
        StartRun(() => { PlayerPrefsSecured.SetInt("Coin", 100); PlayerPrefsSecured.SetInt("Milk", 10); });
        Mission m = MissionManager.Instance.Current;
        Ga.coin = 40f;
        RunToEnd();
        EngineHost.Run(2f);
        Assert.True(Shown("LevelEnd"));
        Assert.Equal("l_comp", GameObject.Find("LevelEndTitle").GetComponent<UISprite>().spriteName);
        // The level end shows 40 coins and 175 m, the mission is complete on EASY with top score
        // 57, 100 + 40 = 140 coins are saved, the first prize is added to the milk, and the log
        // records completed=True.
        Assert.Equal("40", Text("LevelEndCoins"));
        Assert.Equal("175" + Localization.Get("m"), Text("LevelEndDistance"));
        Assert.True(m.IsMissionCompleted);
        Assert.Equal(Difficulty.EASY, m.TopDifficulty);
        Assert.Equal(57, m.TopScore);
        Assert.Equal(140, MoneyManager.GetSavedCoin());
        Assert.Equal(10 + m.prize[0], MoneyManager.GetSavedMilk());
        Assert.Contains(EngineHost.Log, l => l.Contains("completed=True"));
        // completed again on the same difficulty: the coins (40) again, no prize
        GameController.instace.CompleteMission();
        // Completing again on the same difficulty adds the 40 coins again (140 to 180) but not the
        // prize.
        Assert.Equal(10 + m.prize[0], MoneyManager.GetSavedMilk());
        Assert.Equal(180, MoneyManager.GetSavedCoin());

        // Back to the same mission on HARD, a failed run with 5 coins keeps the top score 57 and
        // EASY and still banks its coins: 180 + 5 = 185.
        Click("NextButton", 0.2f);
        EngineHost.Run(4f);
        MissionManager.Instance.Current = m;
        Application.LoadLevel("GamePlay");
        EngineHost.Run(1.6f);
        Click("HardToggle", 5f);
        Assert.True(Ga.isPlaying);
        Ga.coin = 5f;
        FloorGenerator.Instance.DestoryLevelEnd();
        Crash();
        Click("NoThanksButton", 1f);
        Assert.Equal("l_fail", GameObject.Find("LevelEndTitle").GetComponent<UISprite>().spriteName);
        Assert.Equal(57, m.TopScore);
        Assert.Equal(Difficulty.EASY, m.TopDifficulty);
        Assert.Equal(185, MoneyManager.GetSavedCoin());
    }

    [Fact]
    public void MagicBoxCollectedOpensAtTheRunsEndGrantsItsPrizeAndPutsTheCameraBack()
    {
        StartRun();
        Put(Item.TypeItem.MagicBox, 3f);
        EngineHost.Run(0.5f);
        // Collecting the box only sets magicBoxCollected; the box opens after the run.
        Assert.True(GameController.instace.magicBoxCollected);
        Crash();
        // Declining the continue after the crash leads to the box scene instead of the level end.
        Click("NoThanksButton", 1f);
        Assert.True(Shown("MagicBox"));
        Assert.True(Ga.MysteryBoxUI);
        MysteryBox box = GameObject.Find("MagicBox").GetComponent<MysteryBox>();
        Vector3 view = Camera.main.transform.position;
        // The camera is placed at the box's position plus its cameraPos.
        Assert.Equal(box.transform.position + box.cameraPos, view);
        // The first tap opens the box and shows the prize, without moving the camera.
        EngineHost.Tap(new Vector2(400f, 240f));
        EngineHost.Run(1f);
        Assert.True(box.boxOpen);
        Assert.True(Shown("MagicBoxPrize"));
        Assert.Equal(view, Camera.main.transform.position);
        // The second tap closes the box scene, puts the camera back at prevCameraPos and shows the
        // level end.
        EngineHost.Tap(new Vector2(400f, 240f));
        EngineHost.Run(1f);
        Assert.False(Ga.MysteryBoxUI);
        Assert.Equal(box.prevCameraPos, Camera.main.transform.position);
        Assert.True(Shown("LevelEnd"));
    }

    [Fact]
    public void RatePromptIsDueAfterEnoughStartsAndDaysAndYesOpensTheStoreAndHidesOnReturn()
    {
        StartRun();
        GameController gc = GameController.instace;
        // The run's start counted 1 in rateApp.starts, too few for the prompt; at rateAppStarts
        // starts it is due.
        Assert.Equal(1, PlayerPrefs.GetInt("rateApp.starts", 0));
        Assert.False(gc.IsRateDue());
        PlayerPrefs.SetInt("rateApp.starts", gc.rateAppStarts);
        Assert.True(gc.IsRateDue());
        // A date one day back keeps the prompt from being due, and three days back allows it.
        PlayerPrefs.SetString("rateApp.Date", DateTime.Now.AddDays(-1).ToString(RateThisApp.dateFormat));
        Assert.False(gc.IsRateDue());
        PlayerPrefs.SetString("rateApp.Date", DateTime.Now.AddDays(-3).ToString(RateThisApp.dateFormat));
        Assert.True(gc.IsRateDue());
        // An isRate of -1 turns the prompt off whatever the counts.
        PlayerPrefs.SetInt("rateApp.isRate", -1);
        Assert.False(gc.IsRateDue());
        // Set back to 0 so the prompt can come at the level's end.
        PlayerPrefs.SetInt("rateApp.isRate", 0);

        RunToEnd();
        EngineHost.Run(2f);
        // At the end the rate prompt takes the place of the level end.
        Assert.True(Shown("RateApp"));
        Assert.True(Ga.RateAppUI);
        Assert.False(Shown("LevelEnd"));
        // Yes opens a market store link and sets isRate to 1.
        Click("RateYesButton");
        Assert.StartsWith("market://details?id=", EngineHost.LastOpenedUrl);
        Assert.Equal(1, PlayerPrefs.GetInt("rateApp.isRate", 0));
        // After the trip to the background and back, the prompt is hidden and the level end shows.
        EngineHost.PauseApplication();
        EngineHost.ResumeApplication();
        EngineHost.Run(1f);
        Assert.True(Shown("LevelEnd"));
        Assert.False(Shown("RateApp"));
    }
}
