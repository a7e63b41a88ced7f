/*
 * Lets the player pick a mission difficulty from a group of toggles and stores the choice on the
 * current mission. Start subscribes setDifficulty to every toggle's onChange and, for a completed
 * mission, switches on the preferred toggle and applies it with initialSet true. Later toggle
 * changes go through setDifficulty and setDifficultyInternal, which record the difficulty and
 * refresh the floor patterns. OnDestroy removes the subscriptions.
 */
using UnityEngine;

public class DifficultySelector : MonoBehaviour
{

    /// <summary>
    /// Indexed by the integer value of Difficulty, so toggle i must stand for (Difficulty)i.
    /// </summary>
    public UIToggle[] difficulties;

    /// <summary>
    /// Stays false until Start ends, so onChange calls made during setup are ignored.
    /// </summary>
    bool initFinished;

    void Start()
    {
        Mission mission = MissionManager.Instance.Current;

        // In tutorial mode the toggles start on EASY; otherwise they start on the mission's last
        // used difficulty.
        Difficulty preferredDifficulty = StartDelay.instance.TutorialMode ? Difficulty.EASY : mission.RecentDifficulty;
        foreach (var diff in difficulties)
        {
            EventDelegate.Add(diff.onChange, setDifficulty);
        }
        if (mission.IsMissionCompleted)
        {
            difficulties[(int)preferredDifficulty].value = true;
            // Passes true so the update runs even though initFinished is still false.
            setDifficultyInternal(true);
        }
        initFinished = true;
    }

    void OnDestroy()
    {
        foreach (var diff in difficulties)
        {
            EventDelegate.Remove(diff.onChange, setDifficulty);
        }
    }

    public void setDifficultyInternal(bool initialSet)
    {
        if (!initialSet)
        {
            if (!initFinished || StartDelay.instance == null)
            {
                return;
            }
        }

        Mission mission = MissionManager.Instance.Current;
        Difficulty difficulty = mission.missionDifficulty;
        // Takes the first toggle that is on and differs from the stored difficulty. With stored 1
        // and toggle 2 on, the result is 2; if only toggle 1 is on, the difficulty stays 1.
        for (int i = 0; i < difficulties.Length; i++)
        {
            UIToggle diff = difficulties[i];
            if (diff.value && (int)difficulty != i)
            {
                difficulty = (Difficulty)i;
                break;
            }
        }
        mission.missionDifficulty = difficulty;
        mission.RecentDifficulty = difficulty;
        FloorGenerator.Instance.GetMatchingPatterns();
        // Only a player's choice in tutorial mode starts play right away, not the initial setup.
        if (!initialSet && StartDelay.instance.TutorialMode)
        {
            StartDelay.instance.StartPlay();
        }
    }

    public void setDifficulty()
    {
        // The toggle that the group switches off calls in too; only the one switched on applies.
        if (UIToggle.current != null && !UIToggle.current.value) return;
        setDifficultyInternal(false);
    }
}
