/*
 * Wraps the Android social plugin around the game's own server, as one instance kept across
 * scenes. Login opens a session; SessionOpened then requests the user's profile and friends into
 * the names map, raises OnProgress and saves progress. SaveProgress sends coins, milk, upgrade
 * levels, booster counts and a per-mission string through FacebookServer. GetTopFriends stores a
 * completed run's score and asks for the mission's leaders among known ids, and ShowLeaders merges
 * this run's score and fills LevelEnd's list. Avatars are cached by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Social login through the plugin, progress saved to the game's server and the friends' list at the level end.
public class FacebookCatManager : MonoBehaviour
{
    public static FacebookCatManager instance;
    /// <summary>
    /// Raised when a session opens and after each successful save.
    /// </summary>
    public static event Action OnProgress;

    public FacebookServer server;

    /// <summary>
    /// Null until the profile request answers, and SaveProgress does nothing while it is null.
    /// </summary>
    string userId;
    /// <summary>
    /// Ids mapped to display names for the user and friends; these keys are also the ids sent for
    /// the leaderboard.
    /// </summary>
    readonly Dictionary<string, string> names = new Dictionary<string, string>();
    readonly Dictionary<string, Texture2D> avatars = new Dictionary<string, Texture2D>();
    /// <summary>
    /// -1 means this run has no score to merge into the leaderboard.
    /// </summary>
    int runScore = -1;

    public bool loggedIn
    {
        get { return FacebookAndroid.isSessionValid(); }
    }

    void Awake()
    {
        // listeners left by the scenes of an earlier manager are gone with them
        OnProgress = null;
        instance = this;
        // The manager survives scene loads, so instance and the session handler stay in place.
        DontDestroyOnLoad(gameObject);
        if (server == null)
            server = GetComponent<FacebookServer>();

        FacebookAndroid.init();
        // Unsubscribed in OnDestroy, so a destroyed manager stops receiving session events.
        FacebookManager.sessionOpenedEvent += SessionOpened;
    }

    void OnDestroy()
    {
        FacebookManager.sessionOpenedEvent -= SessionOpened;
    }

    // the facebook buttons of LevelEnd, PausedManager and SettingsPopup
    public void Login()
    {
        // Does nothing while a session is already valid.
        if (loggedIn)
            return;

        // the popup detaches itself once the session opens; PausedManager listens to OnProgress
        if (SettingsPopup.instance != null)
            FacebookManager.sessionOpenedEvent += SettingsPopup.instance.SetFacebookButtonVisibility;

        // Asks only for the public profile and the friends list.
        FacebookAndroid.loginWithReadPermissions(new[] { "public_profile", "user_friends" });
    }

    void SessionOpened()
    {
        // Both requests answer through callbacks; userId and names are filled only when the
        // answers arrive.
        Facebook.instance.getMe((error, me) =>
        {
            if (me != null)
            {
                userId = me.id;
                names[me.id] = me.name;
            }
        });
        Facebook.instance.getFriends((error, friends) =>
        {
            if (friends != null)
                foreach (var friend in friends.data)
                    names[friend.id] = friend.name;
        });

        RaiseProgress();
        // SaveProgress needs userId, so it sends nothing until the profile answer has come in.
        SaveProgress();

        // logged in at the level end: hide the button and list the friends
        if (LevelEnd.instance != null && LevelEnd.instance.gameObject.activeInHierarchy)
            LevelEnd.instance.ListTopPlayers();
    }

    static void RaiseProgress()
    {
        if (OnProgress != null)
            OnProgress();
    }

    public void SaveProgress()
    {
        if (!loggedIn || userId == null)
            return;

        // mission index : completed : top difficulty : top score, one mission after another
        string missionData = string.Join(",", MissionManager.Instance.missions.Select(m => string.Format("{0}:{1}:{2}:{3}",
            m.missionIndex, m.IsMissionCompleted ? 1 : 0, (int)m.TopDifficulty, m.TopScore)).ToArray());

        // The mission string is a comma-joined list such as "0:1:2:1500,1:0:0:0"; a successful
        // save raises OnProgress and errors go to server.setError.
        server.SetProgress(userId, MoneyManager.GetSavedCoin(), MoneyManager.GetSavedMilk(),
            Upgrades.GetBonusLevel(Upgrades.Bonuses.JUMP), Upgrades.GetBonusLevel(Upgrades.Bonuses.MAGNET),
            Upgrades.GetBonusLevel(Upgrades.Bonuses.MULTIPLY), Upgrades.GetBonusLevel(Upgrades.Bonuses.SPRINT),
            Boosters.BoosterCount(Boosters.Booster.START), Boosters.BoosterCount(Boosters.Booster.SUPER_START),
            Boosters.BoosterCount(Boosters.Booster.DOUBLE_COINS), Boosters.BoosterCount(Boosters.Booster.GOLDEN_RAIN),
            missionData, data => RaiseProgress(), server.setError);
    }

    public void GetTopFriends(bool completed)
    {
        Mission mission = MissionManager.Instance.Current;
        // Reset on each call so a failed or abandoned run never reuses the previous score.
        runScore = -1;

        // only a completed run enters the leaderboard, with the score LevelEnd shows
        if (completed)
        {
            // For example 120 coins and 857 distance give 120 + 85 = 205, as distance is divided
            // with integer division.
            runScore = (int)GameAttribute.gameAttribute.coin + (int)GameAttribute.gameAttribute.distance / 10;
            server.InsertScore(userId, mission.missionIndex, runScore, (int)mission.missionDifficulty,
                mission.IsAccessPurchased ? 1 : 0, server.setError);
        }

        // Leaders are asked for the ids in names, which includes the user's own id once the
        // profile has arrived.
        server.GetMissionLeaders(mission.missionIndex, string.Join(",", names.Keys.ToArray()), ShowLeaders, LeadersError);
    }

    void ShowLeaders(JSONObject data)
    {
        LevelEnd levelEnd = LevelEnd.instance;
        if (levelEnd == null)
            return;

        // A reply without "leaders" is handled as an error shown to the player.
        JSONObject list = data.GetField("leaders");
        if (list == null)
        {
            LeadersError("no leaders in " + data, true);
            return;
        }

        var leaders = new Dictionary<string, int>();
        // If the reply repeats an id, the last score wins.
        foreach (JSONObject item in list.list)
            leaders[item.GetField("id").str] = (int)item.GetField("score").n;

        // the score may be answered before this run's insert is stored
        int stored;
        // This run's score replaces the stored one only when it is higher or no stored score has
        // come back yet.
        if (runScore >= 0 && (!leaders.TryGetValue(userId, out stored) || stored < runScore))
            leaders[userId] = runScore;

        int i = 0;
        // The list is sorted by score, highest first, and cut to the number of rows LevelEnd has.
        foreach (var leader in leaders.OrderByDescending(l => l.Value).Take(levelEnd.listItemsCount))
        {
            string name;
            // A leader whose name is unknown is shown by id.
            levelEnd.SetListItem(i++, leader.Key, names.TryGetValue(leader.Key, out name) ? name : leader.Key, leader.Value.ToString());
        }
        levelEnd.ShowList();
    }

    void LeadersError(string text, bool show)
    {
        // Besides recording the error, LevelEnd is told so it can show the loading failure.
        server.setError(text, show);
        if (LevelEnd.instance != null)
            LevelEnd.instance.ReportLoadingError();
    }

    public void LoadAvatar(string id, Action<Texture2D> onLoaded)
    {
        Texture2D avatar;
        // A cached avatar calls back at once; otherwise the callback runs after the fetch, and two
        // requests for the same id before it returns both fetch.
        if (avatars.TryGetValue(id, out avatar))
        {
            onLoaded(avatar);
            return;
        }
        Facebook.instance.fetchProfileImageForUserId(id, texture =>
        {
            avatars[id] = texture;
            onLoaded(texture);
        });
    }
}
