/*
 * Plays the GamePlay scene up to the start of the run through the TestScenes helpers: Play loads a
 * mission after an optional action that writes saved data, Replay loads it again, and Click, Shown
 * and Text work the UI by object name. Game time only moves through EngineHost.Run, so each
 * assertion reads the scene after a known number of seconds. The tests cover the comic on the
 * first mission, the start popup's countdown, booster toggles and purchases, the difficulty
 * selector and its tutorial, and then the old pause window under a beta release.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScenes;

// The GamePlay scene of examples/Play before the run: the comic, the start popup's countdown, the boosters
// and the difficulty; and its old pause window.
public class GamePlayTests
{
    // the map and boosters hints already seen
    static void Hinted()
    {
        // Mission 0 is completed on EASY, and both hint keys are written through
        // PlayerPrefsSecured, because unsigned values do not count.
        Complete(0, Difficulty.EASY);
        PlayerPrefsSecured.SetInt(MapMain.MapTutorialKey, 1);
        PlayerPrefsSecured.SetInt(StartDelay.BoostersTutorialKey, 1);
    }

    static bool Playing
    {
        // False while the comic, the start popup or its countdown is up; true once the run has
        // started.
        get { return GameAttribute.gameAttribute.isPlaying; }
    }

    [Fact]
    public void FirstMissionShowsTheComicThenPlaysOthersFadeInToTheStartPopup()
    {
        Play(0);
        Assert.True(Shown("Comix"));
        // With no saved data, mission 0 shows the comic at once and stores comicsShownKey as 1.
        Assert.Equal(1, PlayerPrefsSecured.GetInt(GameplayPanelsManager.comicsShownKey, 0));
        // Two seconds on, the comic still holds: no start popup appears, and only the comic's
        // button starts the run, going straight into play in the tutorial.
        EngineHost.Run(2f);
        Assert.False(Shown("BeforeLevelStart"));
        Assert.False(Playing);
        Click("ComixButton");
        Assert.True(Playing);
        Assert.False(Shown("Comix"));
        Assert.True(FloorGenerator.Instance.isTutorial);

        // With the hints seen, mission 1 skips the comic. The start popup is not up at load but
        // has faded in by 1.5 s.
        Play(1, Hinted);
        Assert.False(Shown("Comix"));
        Assert.False(Shown("BeforeLevelStart"));
        EngineHost.Run(1.5f);
        Assert.True(Shown("BeforeLevelStart"));
        Assert.True(Shown("Booster_START"));
        // The difficulty selector stays hidden here, where mission 1 has not yet been completed.
        Assert.False(Shown("DifficultySelector"));
    }

    [Fact]
    public void CountdownStartsTheRunOnceTheHintIsSeenAndStopsForTheShopOrTheBackground()
    {
        // The boosters hint key is left unset, so six seconds later the hint text and its marker
        // are up and the run has not started.
        Play(1, () => { Complete(0, Difficulty.EASY); PlayerPrefsSecured.SetInt(MapMain.MapTutorialKey, 1); });
        EngineHost.Run(6f);
        Assert.True(Shown("BoostersTutorialText"));
        Assert.True(Shown("BoostersMarker"));
        Assert.False(Playing);

        Replay(1);
        // On replay the hint is not shown again. The countdown reads 3 at 1.6 s, 2 at 2.6 s and
        // GO! at 4.6 s, and play has begun by 5.6 s, with the HUD up and the popup gone.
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
        // Opening the shop during the countdown keeps the run from starting; five seconds later
        // the shop is still up.
        Click("StartShopButton");
        EngineHost.Run(5f);
        Assert.True(Shown("ShopStore"));
        Assert.False(Playing);

        Replay(1);
        EngineHost.Run(2f);
        // With the app sent to the background at 2 s, the label reaches GO! within the next five
        // seconds, yet the run does not start.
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
            // No coins, 10 milk and one DOUBLE_COINS booster owned.
            PlayerPrefsSecured.SetInt("Coin", 0);
            PlayerPrefsSecured.SetInt("Milk", 10);
            PlayerPrefsSecured.SetInt("booster_DOUBLE_COINS", 1);
        });
        EngineHost.Run(1.6f);
        // an owned one: a tap sets it for the run (one reserved, so the count shows one less), another
        // takes it back, no money spent
        Click("Booster_DOUBLE_COINS");
        Assert.True(Boosters.IsActiveBooster(Boosters.Booster.DOUBLE_COINS));
        Assert.Equal("0", Text("BoosterCount_DOUBLE_COINS"));
        Click("Booster_DOUBLE_COINS");
        Assert.False(Boosters.IsActiveBooster(Boosters.Booster.DOUBLE_COINS));
        Assert.Equal("1", Text("BoosterCount_DOUBLE_COINS"));
        // A third tap leaves DOUBLE_COINS set for the run.
        Click("Booster_DOUBLE_COINS");
        // none owned: a tap buys one and sets it
        Click("Booster_GOLDEN_RAIN");
        Assert.True(Boosters.IsActiveBooster(Boosters.Booster.GOLDEN_RAIN));
        // GOLDEN_RAIN costs 5 milk here: 10 before, 5 after.
        Assert.Equal(5, MoneyManager.GetSavedMilk());
        EngineHost.Run(4f);
        Assert.True(Playing);
        // The start spends both boosters: the multiplier is 10, both counts drop to 0, and the
        // first active-booster slot shows that icon.
        Assert.Equal(10f, GameAttribute.gameAttribute.globalMultiplyValue);
        Assert.Equal(0, Boosters.BoosterCount(Boosters.Booster.DOUBLE_COINS));
        Assert.Equal(0, Boosters.BoosterCount(Boosters.Booster.GOLDEN_RAIN));
        Assert.Equal("icn_coin_x10", GameObject.Find("ActiveBooster0").GetComponent<UISprite>().spriteName);

        // a used-up booster is offered for sale again, at its price in its currency
        Replay(1);
        EngineHost.Run(1.6f);
        // Used up, GOLDEN_RAIN shows its price, 5, with the milk icon instead of a count.
        Assert.Equal("5", Text("BoosterCount_GOLDEN_RAIN"));
        Assert.Equal("icn_resource_milk", GameObject.Find("BoosterResource_GOLDEN_RAIN").GetComponent<UISprite>().spriteName);
        // Tapping START with none owned opens the shop and leaves the booster off.
        Click("Booster_START");
        Assert.False(Boosters.IsActiveBooster(Boosters.Booster.START));
        Assert.True(Shown("ShopStore"));

        // START and SUPER_START exclude each other, their toggles too
        PlayerPrefsSecured.SetInt("booster_START", 1);
        // One START and one SUPER_START are owned for the next replay.
        PlayerPrefsSecured.SetInt("booster_SUPER_START", 1);
        Replay(1);
        EngineHost.Run(1.6f);
        Click("Booster_START");
        Click("Booster_SUPER_START");
        Assert.True(Boosters.IsActiveBooster(Boosters.Booster.SUPER_START));
        Assert.False(Boosters.IsActiveBooster(Boosters.Booster.START));
        // Choosing SUPER_START turns START off, its toggle included.
        Assert.False(GameObject.Find("Booster_START").GetComponent<UIToggle>().value);

        // back from the shop the toggles show off, and the start applies what they show
        Click("StartShopButton");
        // After the shop round trip the SUPER_START toggle is off and its count is back to 1. The
        // run started with PlayButton then has no super start and spends nothing.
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
            // Mission 1 is completed on MEDIUM, and MEDIUM is saved as its recent difficulty
            // through a throwaway Mission of the same index, since the saved values are keyed by
            // index.
            Complete(1, Difficulty.MEDIUM);
            new Mission { missionIndex = 1 }.RecentDifficulty = Difficulty.MEDIUM;
        });
        EngineHost.Run(1.6f);
        Mission m = MissionManager.Instance.Current;
        // The selector comes up on the saved MEDIUM, and the current mission uses it.
        Assert.True(GameObject.Find("MediumToggle").GetComponent<UIToggle>().value);
        Assert.Equal(Difficulty.MEDIUM, m.missionDifficulty);
        // HardToggle changes both the mission's difficulty and its saved RecentDifficulty.
        Click("HardToggle");
        Assert.Equal(Difficulty.HARD, m.missionDifficulty);
        Assert.Equal(Difficulty.HARD, m.RecentDifficulty);
        // After the switch the floor still has a pattern at z 75.
        Assert.NotEqual(string.Empty, FloorGenerator.Instance.GetPatternIdAtPosition(75f));

        // Mission 0 completed, with no hint keys. After the comic, the difficulty tutorial waits
        // for a choice, and by then the map tutorial counts as shown.
        Play(0, () => Complete(0, Difficulty.EASY));
        EngineHost.Run(1f);
        Click("ComixButton");
        EngineHost.Run(5f);
        Assert.True(Shown("DifficultyTutorialText"));
        Assert.False(Playing);
        Assert.True(MapMain.MapTutorialShown());
        // The log length is taken first so that only the lines written after the click are
        // checked.
        int logged = EngineHost.Log.Count;
        Click("MediumToggle");
        Assert.True(Playing);
        Assert.Equal(Difficulty.MEDIUM, MissionManager.Instance.Current.missionDifficulty);
        // one click starts the run once, on the difficulty chosen
        Assert.Contains("difficulty=MEDIUM", Assert.Single(EngineHost.Log.Skip(logged), l => l.Contains("startLevel {")));
    }

    // The GamePlay scene's helpers: the mission id label, the old pause window and its buttons.
    [Fact]
    public void HudHelperComponentsShowTheMissionPauseResumeAndLeave()
    {
        // The beta release type is set only while the scene loads and is restored in finally, so a
        // failing load cannot leave later tests in beta; the mission id label is shown with
        // "Mission: 1".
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
        // These old-window buttons go through EngineHost.Click directly, and its result is
        // checked, unlike the Click helper used elsewhere.
        Assert.True(EngineHost.Click("PauseMenuButton"));
        Assert.True(Shown("PauseMenu"));
        // The open window stops game time, and resuming restores it to 1.
        Assert.Equal(0f, Time.timeScale);
        int logged = EngineHost.Log.Count;
        Assert.True(EngineHost.Click("PauseMenuResume"));
        Assert.False(Shown("PauseMenu"));
        Assert.Equal(1f, Time.timeScale);
        // the resume's countdown: 3, 2, 1 a second apart, then it stops
        EngineHost.Run(5f);
        // Each countdown line is "[log] " (6 characters) plus one digit, 7 in all, so the length
        // filter picks out exactly 3, 2 and 1.
        Assert.Equal(new[] { "[log] 3", "[log] 2", "[log] 1" }, EngineHost.Log.Skip(logged).Where(l => l.Length == 7));
        Assert.Equal(4, EngineHost.Log.Skip(logged).Count(l => l.EndsWith("PopupPostEffect")));
        // Leaving through ExitBtn drops this run's coins (5 to 0), sets game time back to 1, and
        // one second later the title scene is loaded.
        GameAttribute.gameAttribute.coin = 5;
        Assert.True(EngineHost.Click("PauseMenuButton"));
        Assert.True(EngineHost.Click("ExitBtn"));
        Assert.Equal(0f, GameAttribute.gameAttribute.coin);
        Assert.Equal(1f, Time.timeScale);
        EngineHost.Run(1f);
        Assert.Equal("TitleScene", Application.loadedLevelName);
    }
}
