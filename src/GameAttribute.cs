/*
 * Holds one run's counters and flags in a component that Awake publishes as the static
 * gameAttribute, the shared state other scripts read and set.
 */
using UnityEngine;

// The state of one run.
public class GameAttribute : MonoBehaviour
{
    public static GameAttribute gameAttribute;

    public float coin;
    public float distance;
    public int life = 1;
    public bool pause;
    public bool isPlaying;
    public int attemptsCount;
    public bool preLevelEnd;
    public float globalMultiplyValue = 1f;
    public bool startBooster;
    public bool superStartBooster;
    public bool MysteryBoxUI;
    public bool RateAppUI;

    void Awake()
    {
        gameAttribute = this;
    }

    public void Reset()
    {
        coin = 0f;
        distance = 0f;
        life = 1;
        pause = false;
        isPlaying = false;
        attemptsCount = 0;
        preLevelEnd = false;
        globalMultiplyValue = 1f;
        startBooster = false;
        superStartBooster = false;
        MysteryBoxUI = false;
        RateAppUI = false;
        // A pause window may have stopped time; a fresh run starts at normal speed.
        Time.timeScale = 1f;
    }

    public bool IsApplicationPause()
    {
        return pause;
    }
}
