/*
 * Holds one mission's editor settings and exposes its saved progress. Each progress value is read
 * from and written straight to PlayerPrefsSecured, under a key built from missionIndex and a field
 * name. MissionLength turns the chunk settings into a run length in world units, which the
 * progress bar divides by.
 */
using System;
using UnityEngine;

// mission class
// every mission contains settings and generation patterns
[Serializable]
public class Mission 
{
    private enum MissionData
    {
        Complete,
        TopDifficulty,
        RecentDifficulty,
        AccessPurchased,
        TopScore
    }

    public int missionIndex;
    public int missionDiffAdd;
    public string missionName = string.Empty;
    public string missionDescription = string.Empty;
    [HideInInspector] // x and y
    public Vector2 iconPosition;

    [HideInInspector] // set by MissionManager before new game
    public Difficulty missionDifficulty;

    // prizes for completing mission on every difficulty
    public int[] prize;

    // how many patterns does the level contain
    public int chunkLength;
    public int numberOfChunks;

    // mountains for example
    public Setting setting;

	// total star count player must gather to access this mission (per-mission basis).
	public int requiredStars;

	// number of acheivable milk for this mission.
    public int milkInsteadOfStars;

	// the chance of generating a common pattern instead of a "story" pattern
    public int commonPatternChance;

    /// <summary>
    /// Gives keys such as "Mission_2_TopScore", so two missions sharing an index would read and
    /// overwrite each other's saved data.
    /// </summary>
    private string GetMissionDataStorageKey(MissionData dataType)
    {
        return string.Format ("Mission_{0}_{1}", missionIndex.ToString (), dataType);
    }

    public bool IsMissionCompleted 
    {
        get 
        {
            // An absent key falls back to "False", so a mission that was never played reads as not
            // completed.
            return bool.Parse (PlayerPrefsSecured.GetString (GetMissionDataStorageKey (MissionData.Complete), bool.FalseString));
        }

        set
        {
            PlayerPrefsSecured.SetString (GetMissionDataStorageKey (MissionData.Complete), value.ToString ());
        }
    }

    public Difficulty RecentDifficulty
    {
        get
        {
            // The value is stored as the enum name, and with nothing saved it parses to EASY;
            // Enum.Parse throws if the stored text names no Difficulty member.
            return (Difficulty)System.Enum.Parse (typeof(Difficulty), PlayerPrefsSecured.GetString (
                GetMissionDataStorageKey (MissionData.RecentDifficulty), 
                Difficulty.EASY.ToString ()));
        }

        set
        {
            PlayerPrefsSecured.SetString (GetMissionDataStorageKey (MissionData.RecentDifficulty), value.ToString ());
        }
    }

    public Difficulty TopDifficulty
    {
        get
        {
            // With nothing saved this reads NotCompleted rather than a played difficulty.
            return (Difficulty)Enum.Parse (typeof(Difficulty), PlayerPrefsSecured.GetString (
                GetMissionDataStorageKey (MissionData.TopDifficulty),
                Difficulty.NotCompleted.ToString ()));
        }

        set
        {
            PlayerPrefsSecured.SetString (GetMissionDataStorageKey (MissionData.TopDifficulty), value.ToString ());
        }
    }

    public bool IsAccessPurchased
    {
        get 
        {
            return bool.Parse (PlayerPrefsSecured.GetString (GetMissionDataStorageKey (MissionData.AccessPurchased), bool.FalseString));
        }

        set
        {
            PlayerPrefsSecured.SetString (GetMissionDataStorageKey (MissionData.AccessPurchased), value.ToString ());
        }
    }

    public int TopScore
    {
        get
        {
            // Defaults to 0 for a mission that has no saved score.
            return PlayerPrefsSecured.GetInt (GetMissionDataStorageKey (MissionData.TopScore), 0);
        }

        set
        {
            PlayerPrefsSecured.SetInt (GetMissionDataStorageKey (MissionData.TopScore), value);
        }
    }

    public float MissionLength
    {
        get
        {
            // Only the Mountains setting adds a transition stretch, which is counted once between
            // each pair of chunks; other settings add nothing.
            float endRoad = setting == Setting.Mountains ? FloorGenerator.TransitionLength : 0f;

            // For example, chunkLength 4 and numberOfChunks 3 give 12 tiles, plus 2 transitions in
            // the mountains.
            float result = chunkLength * numberOfChunks * FloorGenerator.TileLength + (numberOfChunks - 1) * endRoad;

            if (GameController.instace != null)
            {
                // When a game controller exists, one tile is added and the start z is subtracted,
                // matching the progress bar, which measures distance from posStart.z.
                result += FloorGenerator.TileLength - GameController.instace.posStart.z;
            }

            return result;
        }
    }
}
