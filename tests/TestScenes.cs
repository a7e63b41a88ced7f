using System;
using UnityEngine;
using Xunit;

// How the tests start the game: the splash and the title first (the managers kept across scenes),
// then, for a run, the mission's level; a mission's result written to the saved data; and reading and
// clicking the scenes' widgets.
static class TestScenes
{
    public static void Launch(Action savedData = null, float seconds = 6f)
    {
        EngineHost.Reset();
        PlaySetup.Start();
        if (savedData != null) savedData();
        EngineHost.LoadScene("Splash");
        EngineHost.Run(seconds);
    }

    public static void Play(int index, Action savedData = null)
    {
        Launch(savedData);
        Replay(index);
    }

    public static void Replay(int index)
    {
        MissionManager.Instance.Current = MissionManager.Instance.missions[index];
        Application.LoadLevel("GamePlay");
        EngineHost.Run(0.2f);
    }

    public static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    public static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<UILabel>().text;
    }

    public static void Click(string name, float then = 0.5f)
    {
        Assert.True(EngineHost.Click(name), "no " + name);
        EngineHost.Run(then);
    }

    public static void Complete(int index, Difficulty difficulty)
    {
        Mission m = new Mission { missionIndex = index };
        m.IsMissionCompleted = true;
        m.TopDifficulty = difficulty;
    }
}
