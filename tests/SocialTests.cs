/*
 * Drives the title and the first mission through EngineHost while the game's server classes
 * exchange requests in real time with a GameServerStandIn, so every wait polls while stepping
 * frames. Until is the single wait that every helper ends in. Ask turns a callback query into a
 * returned JSONObject, and Insert detects a finished write by a new log line. The first two tests
 * launch the full game and reach the level-end friends' list, once logged in and once not; the
 * third builds only ServerManager and FacebookServer and checks what each query returns from
 * earlier writes.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using static TestScenes;

// The social login, progress and scores on the game server stand-in, the friends' list at the level end.
public class SocialTests
{
    // the server answers in real time while the frames run
    static void Until(Func<bool> done)
    {
        // Up to 1000 polls of 10 ms each, with one frame stepped per poll, give the server about
        // ten seconds of wall time.
        for (int i = 0; i < 1000 && !done(); i++)
        {
            Thread.Sleep(10);
            EngineHost.Step();
        }
        // The check is repeated after the loop, so running out of polls fails the test instead of
        // returning quietly.
        Assert.True(done(), "no answer from the server");
    }

    static JSONObject Ask(Action<ServerManager.ResponseHandler> query)
    {
        JSONObject answer = null;
        // The handler stores whatever arrives; a null answer looks the same as no answer and ends
        // in the timeout failure.
        query(data => answer = data);
        Until(() => answer != null);
        return answer;
    }

    static void Insert(Action query)
    {
        // Counts log lines containing "Insert responce"; the count is taken before the query so
        // lines from earlier inserts can't satisfy the wait.
        Func<int> count = () => EngineHost.Log.Count(l => l.Contains("Insert responce"));
        int before = count();
        query();
        Until(() => count() > before);
    }

    static void Key(KeyCode key)
    {
        // One step lets a frame read the press before five seconds of play pass and the next input
        // comes.
        EngineHost.PressKey(key);
        EngineHost.Step();
        EngineHost.Run(5f);
    }

    // the launch the other tests share, with 8 seconds on the splash and the title
    static void Launch()
    {
        TestScenes.Launch(null, 8f);
    }

    // the first mission with its tutorial, played to its end
    static void PlayFirstMission()
    {
        // The mission's prompts are answered in order: the comic button, four arrows, then a tap;
        // 30 seconds of play must then reach LevelEnd.
        Click("Mission1", 1f);
        EngineHost.Run(3f);
        Click("ComixButton", 1f);
        EngineHost.Run(4f);
        Key(KeyCode.LeftArrow);
        Key(KeyCode.RightArrow);
        Key(KeyCode.UpArrow);
        Key(KeyCode.DownArrow);
        EngineHost.Tap(Vector2.zero);
        EngineHost.Run(30f);
        Assert.NotNull(GameObject.Find("LevelEnd"));
    }

    [Fact]
    public void LoggedInFromSettingsTheRunsScoreJoinsTheFriendsListAndProgressIsSaved()
    {
        Launch();
        FacebookServer server = FacebookCatManager.instance.server;
        // Scores go in before the player logs in, so the level-end list must read them back from
        // the server.
        Insert(() => server.InsertScore("100002", 0, 999, 0, 0, null));
        Insert(() => server.InsertScore("100003", 0, 1, 0, 0, null));
        Insert(() => server.InsertScore("555", 0, 5000, 0, 0, null));
        Click("SettingsBtn", 1f);
        Assert.False(FacebookCatManager.instance.loggedIn);
        Click("FacebookBtn", 1f);
        Assert.True(FacebookCatManager.instance.loggedIn);
        // Logging in removes the Facebook button from settings.
        Assert.Null(GameObject.Find("FacebookBtn"));
        Click("SettingsBack", 1f);

        PlayFirstMission();
        // Already logged in, the level end shows no login button.
        Assert.Null(GameObject.Find("LevelEndFacebookButton"));
        // Waits until the loading text clears and the first row holds a score.
        Until(() => Text("ListLoading") == "" && Text("FriendScore1") != "");
        // The run's score is coins plus a tenth of the distance, cast to int before dividing: coin
        // 40 and distance 1234.7 give 40 + 1234 / 10 = 163.
        int score = (int)GameAttribute.gameAttribute.coin + (int)GameAttribute.gameAttribute.distance / 10;
        // not a friend: 555's score stays out
        Assert.StartsWith("1. Anna", Text("FriendName1"));
        Assert.Equal("999", Text("FriendScore1"));
        Assert.StartsWith("2. Player", Text("FriendName2"));
        Assert.Equal(score.ToString(), Text("FriendScore2"));
        // Row three holds 1 and row four stays empty, so the list has exactly three rows.
        Assert.Equal("1", Text("FriendScore3"));
        Assert.Equal("", Text("FriendScore4"));

        // the prize and the coins credited at the end were saved
        Until(() => Ask(h => server.GetProgress("100001", h, null)).GetField("coins").n == MoneyManager.GetSavedCoin());
        JSONObject progress = Ask(h => server.GetProgress("100001", h, null));
        Assert.Equal(MoneyManager.GetSavedMilk(), (int)progress.GetField("milk").n);
        Assert.StartsWith("0:1:0:", progress.GetField("missionData").str);
    }

    [Fact]
    public void WithoutTheServerTheListLoggedInAtTheLevelEndReportsTheLoadingError()
    {
        Launch();
        PlayFirstMission();
        // Without login the list shows not_logged instead of loading.
        Assert.Equal(Localization.Get("not_logged"), Text("ListLoading"));
        // The GameServerStandIn is disposed at the end of the using statement, leaving serverUrl
        // pointing at an address where nothing answers.
        using (var gone = new GameServerStandIn(0))
            ServerManager.instance.serverUrl = gone.Url;
        // Cleared first so the later check proves that this request set the flag.
        FacebookServer.isError = false;
        Click("LevelEndFacebookButton", 1f);
        Assert.Null(GameObject.Find("LevelEndFacebookButton"));
        Until(() => Text("ListLoading") == Localization.Get("loading_error"));
        Assert.True(FacebookServer.isError);
        Assert.Equal("", Text("FriendScore1"));
    }

    [Fact]
    public void EachServerQueryIsAnsweredFromWhatEarlierQueriesStored()
    {
        EngineHost.Reset();
        using (var stand = new GameServerStandIn(0))
        {
            FacebookServer fs = null;
            // Only the two server components are built, with no scene, so these queries exercise
            // FacebookServer on its own.
            EngineHost.Build(() =>
            {
                GameObject go = new GameObject("Server");
                go.AddComponent<ServerManager>().serverUrl = stand.Url;
                fs = go.AddComponent<FacebookServer>();
            });
            string error = null;
            // Any error text lands in error, which must stay null until the last query.
            ServerManager.SetErrorHandler fail = (text, show) => error = text;

            // Player 1 scores 300 and then 200 on mission 2; the leaders still show 300, so a
            // lower later score doesn't replace the best, and 2:500 ranks first.
            Insert(() => fs.InsertScore("1", 2, 300, 1, 0, fail));
            Insert(() => fs.InsertScore("2", 2, 500, 0, 0, fail));
            Insert(() => fs.InsertScore("1", 2, 200, 0, 0, fail));
            Insert(() => fs.InsertScore("1", 4, 90, 0, 1, fail));
            JSONObject leaders = Ask(h => fs.GetMissionLeaders(2, "1,2,3", h, fail)).GetField("leaders");
            Assert.Equal("2:500 1:300", string.Join(" ", leaders.list.Select(l => l.GetField("id").str + ":" + l.GetField("score").n)));
            // Mission 3 has no scores and gives an empty list, not a missing field.
            Assert.Empty(Ask(h => fs.GetMissionLeaders(3, "1,2", h, fail)).GetField("leaders").list);
            // Player 1's highest stored mission is 4.
            Assert.Equal(4, Ask(h => fs.GetMaxLevel("1", h, fail)).GetField("maxLevel").n);
            JSONObject map = Ask(h => fs.GetMapIds("1,2,3", h, fail)).GetField("players");
            // Id 3 never scored, so only 1 and 2 appear, each at the mission the test inserted for
            // it.
            Assert.Equal("1:4 2:2", string.Join(" ", map.list.Select(l => l.GetField("id").str + ":" + l.GetField("mission").n)));

            Insert(() => fs.InsertResources("1", 10, 20, 1, 2, 3, 4, fail));
            JSONObject resources = Ask(h => fs.GetResources("1", h, fail));
            // Skip(1) passes over the first field, leaving the six values in the order
            // InsertResources took them.
            Assert.Equal("10 20 1 2 3 4", string.Join(" ", resources.list.Skip(1).Select(v => v.n)));
            // A player with no stored resources is answered without a coins field.
            Assert.Null(Ask(h => fs.GetResources("2", h, fail)).GetField("coins"));

            Ask(h => fs.SetProgress("1", 11, 21, 5, 6, 7, 8, 1, 2, 3, 4, "0:1:2:354,1:0:-1:0", h, fail));
            JSONObject progress = Ask(h => fs.GetProgress("1", h, fail));
            // The ten numbers after the first field follow SetProgress' numeric arguments in
            // order.
            Assert.Equal("11 21 5 6 7 8 1 2 3 4", string.Join(" ", progress.list.Skip(1).Take(10).Select(v => v.n)));
            Assert.Equal("0:1:2:354,1:0:-1:0", progress.GetField("missionData").str);
            // Setting progress also changes what GetResources reports, so milk now reads 21.
            Assert.Equal(21, Ask(h => fs.GetResources("1", h, fail)).GetField("milk").n);
            Assert.Null(error);

            // With no response handler, the only sign that this query has ended is the error
            // handler firing, and the test requires that.
            fs.GetProgress("", null, fail);
            Until(() => error != null);
        }
    }
}
