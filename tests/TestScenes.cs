using System;
using UnityEngine;

// How the tests start the game: the splash and the title first (the managers kept across scenes),
// then, for a run, the mission's level; and a mission's result written to the saved data.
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

    public static void Complete(int index, Difficulty difficulty)
    {
        Mission m = new Mission { missionIndex = index };
        m.IsMissionCompleted = true;
        m.TopDifficulty = difficulty;
    }
}
