/*
 * Rebuilds MissionManager's mission list at Awake from the MapItem chains under this object,
 * numbering each mission by its place. It also serves the map's star total and icon sprites. Stars
 * adds TopDifficulty + 1 for each completed mission, so a mission finished on difficulty 2 counts
 * 3.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapMain : MonoBehaviour
{
    public const int TutorialMissionsCount = 1;
    public static readonly string MapTutorialKey = "MapTutorial";
    public static MapMain instance;

    // Sprites for the icon states -3 (needs stars), -2 (locked), -1 (current), 0 to 2 (completed on a difficulty).
    public string[] missionSprites = { "map_stars", "map_locked", "map_current", "map_easy", "map_medium", "map_hard" };
    public UILabel starsLabel;

    private void Awake()
    {
        instance = this;
        // The missions go to MissionManager in chain order, starting from the head of the chain.
        List<Mission> missions = MissionManager.Instance.missions;
        missions.Clear();
        foreach (MapItem item in GetComponentsInChildren<MapItem>(true))
        {
            // Only a chain head, with no previous item but a next one, starts a walk; a lone item
            // linked to nothing is never added.
            if (item.PrevItem != null || item.NextItem == null) continue;
            for (MapItem cur = item; cur != null; cur = cur.NextItem)
            {
                cur.mission.missionIndex = missions.Count;
                missions.Add(cur.mission);
            }
        }
    }

    public static bool MapTutorialShown()
    {
        return PlayerPrefsSecured.GetInt(MapTutorialKey, 0) == 1;
    }

    public int Stars
    {
        get
        {
            int stars = 0;
            foreach (Mission m in MissionManager.Instance.missions)
            {
                if (m.IsMissionCompleted) stars += (int)m.TopDifficulty + 1;
            }
            return stars;
        }
    }

    public string GetMissionSprite(int index)
    {
        // The index is offset by 3, so state -3 reads element 0 and completion on difficulty 2
        // reads element 5.
        return missionSprites[index + 3];
    }

    public void UpdateMapIcons()
    {
        foreach (MapItem item in GetComponentsInChildren<MapItem>(true))
        {
            item.SetIcon();
        }
        if (starsLabel != null) starsLabel.text = Stars.ToString();
    }
}
