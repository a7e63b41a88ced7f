/*
 * Holds the ordered mission list behind a singleton and derives progress from it. Instance creates
 * a persistent manager with an empty list when none exists. Awake makes a scene copy the instance
 * instead. Current caches the first incomplete mission, or the last one when all are done. Next
 * and IsMissionAvailable build on Current and FirstIncompleted. They treat missionIndex as the
 * mission's position in the list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MissionManager : MonoBehaviour
{
    private static MissionManager instance;

    public List<Mission> missions;

    private Mission current;
    private Mission next;

    public static MissionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("MissionManager").AddComponent<MissionManager>();

                DontDestroyOnLoad(instance);
                instance.missions = new List<Mission>();
            }

            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    public void OnApplicationQuit()
    {
        instance = null;
    }

    /// <summary>
    /// Searches in list order, so a completed mission after an incomplete one is skipped over. The
    /// result is null when all missions are completed or the list is empty.
    /// </summary>
    public Mission FirstIncompleted
    {
        get
        {
            for (int i = 0; i < missions.Count; i++)
            {
                if (!missions[i].IsMissionCompleted)
                {
                    return missions[i];
                }
            }
            return null;
        }
    }

    //count completed missions
    public int PlayerLevel
    {
        get
        {
            int playerLevel = 0;
            // Counts only the completed missions before the first incomplete one. For completed,
            // completed, incomplete, completed, the result is 2.
            for (int i = 0; i < missions.Count; i++)
            {
                if (!missions[i].IsMissionCompleted)
                {
                    break;
                }
                playerLevel++;
            }
            return playerLevel;
        }
    }

    public Mission Current
    {
        get
        {
            // Computed once and then cached until it is set again.
            if (current == null)
            {
                current = FirstIncompleted;
            }
            if (current == null)
            {

                if (missions.Count == 0)
                {
                    throw new System.Exception("Zero missions");
                }
                current = missions[missions.Count - 1];
            }
            return current;
        }
        set
        {
            current = value;
        }
    }

    public Mission Next
    {
        get
        {
            // With three missions and Current at index 2, there is no index 3, so Next falls back
            // to the current mission.
            if (missions.Count > (Current.missionIndex + 1))
            {
                next = missions[Current.missionIndex + 1];
            }
            else
            {
                //last one, set to current
                next = current;
            }
            return next;
        }
    }

    //check if mission is available - takes into account that some missions are only purchased for stars
    public bool IsMissionAvailable(Mission mission)
    {
        // A missionIndex of -1 is always available, whatever its stars or completion.
        if (mission.missionIndex == -1)
        {
            return true;
        }
        bool alreadyComplete = mission.IsMissionCompleted;
        bool isCurrent = Instance.FirstIncompleted != null && mission.missionIndex == Instance.FirstIncompleted.missionIndex;
        // Stars are read from MapMain.instance, so a map must be loaded for this check.
        bool validStars = mission.requiredStars <= MapMain.instance.Stars || mission.IsAccessPurchased;
        return alreadyComplete || (isCurrent && validStars);
    }

    public void ResetAllMissions()
    {
        foreach (Mission mission in missions)
        {
            mission.IsMissionCompleted = false;
        }
    }

   

}
