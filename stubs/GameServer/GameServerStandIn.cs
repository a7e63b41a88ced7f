// Stand-in for the game's server: answers the modes of FacebookServer's queries on 127.0.0.1 from what earlier queries stored.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

public class GameServerStandIn : IDisposable
{
    static readonly string[] resourceKeys = { "coins", "milk", "upgrade_jump", "upgrade_magnet", "upgrade_coins", "upgrade_speed" };
    static readonly string[] progressKeys = resourceKeys.Concat(new[] { "booster_start", "booster_super_start",
        "booster_double_coins", "booster_golden_rain", "missionData" }).ToArray();

    readonly HttpListener listener = new HttpListener();
    // mission -> id -> best score, difficulty, accessPurchased
    readonly Dictionary<int, Dictionary<string, int[]>> scores = new Dictionary<int, Dictionary<string, int[]>>();
    // id -> stored resources and progress fields
    readonly Dictionary<string, Dictionary<string, string>> players = new Dictionary<string, Dictionary<string, string>>();

    public string Url { get; private set; }

    public GameServerStandIn(int port)
    {
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        Url = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(Url);
        listener.Start();
        listener.BeginGetContext(OnRequest, null);
    }

    void OnRequest(IAsyncResult ar)
    {
        HttpListenerContext context;
        try
        {
            context = listener.EndGetContext(ar);
            listener.BeginGetContext(OnRequest, null);
        }
        catch (Exception)
        {
            return;
        }
        int status = 200;
        object answer;
        lock (players)
        {
            try
            {
                answer = Answer(context.Request.QueryString);
            }
            catch (Exception e)
            {
                status = 400;
                answer = new Dictionary<string, object> { { "error", e.Message } };
            }
        }
        byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
        try
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
        catch (Exception)
        {
            // the client went away
        }
    }

    object Answer(NameValueCollection q)
    {
        string mode = q["mode"], id = q["id"];
        switch (mode)
        {
            case "addScore":
                var board = Board(Int(q, "mission"));
                int[] old;
                int score = Int(q, "score");
                if (!board.TryGetValue(Need(id), out old) || old[0] < score)
                    board[id] = new[] { score, Int(q, "difficulty"), Int(q, "accessPurchased") };
                return Ok();
            case "getMissionLeaders":
                var leaders = Board(Int(q, "mission"));
                return new Dictionary<string, object> { { "leaders", Ids(q).Where(leaders.ContainsKey)
                    .OrderByDescending(i => leaders[i][0]).Select(i => new Dictionary<string, object> {
                        { "id", i }, { "score", leaders[i][0] }, { "difficulty", leaders[i][1] } }).ToList() } };
            case "getMapIds":
                return new Dictionary<string, object> { { "players", Ids(q).Select(i => new Dictionary<string, object> {
                    { "id", i }, { "mission", MaxLevel(i) } }).Where(p => (int)p["mission"] >= 0).ToList() } };
            case "getMaxLevel2":
                return new Dictionary<string, object> { { "id", Need(id) }, { "maxLevel", MaxLevel(id) } };
            case "addResources":
            case "setProgress":
                Dictionary<string, string> p;
                if (!players.TryGetValue(Need(id), out p))
                    players[id] = p = new Dictionary<string, string>();
                foreach (string key in mode == "setProgress" ? progressKeys : resourceKeys)
                    if (q[key] != null)
                        p[key] = q[key];
                return Ok();
            case "getResources":
            case "getProgress":
                Dictionary<string, string> stored;
                var result = new Dictionary<string, object> { { "id", Need(id) } };
                if (players.TryGetValue(id, out stored))
                    foreach (string key in mode == "getProgress" ? progressKeys : resourceKeys)
                    {
                        int n;
                        if (stored.ContainsKey(key))
                            result[key] = key != "missionData" && int.TryParse(stored[key], out n) ? (object)n : stored[key];
                    }
                return result;
        }
        throw new ArgumentException("unknown mode " + mode);
    }

    static Dictionary<string, object> Ok()
    {
        return new Dictionary<string, object> { { "result", "ok" } };
    }

    static string Need(string id)
    {
        if (string.IsNullOrEmpty(id))
            throw new ArgumentException("no id");
        return id;
    }

    static int Int(NameValueCollection q, string key)
    {
        int n;
        if (!int.TryParse(q[key], out n))
            throw new ArgumentException("bad " + key);
        return n;
    }

    static IEnumerable<string> Ids(NameValueCollection q)
    {
        return (q["ids"] ?? "").Split(',').Where(i => i.Length > 0).Distinct();
    }

    Dictionary<string, int[]> Board(int mission)
    {
        Dictionary<string, int[]> board;
        if (!scores.TryGetValue(mission, out board))
            scores[mission] = board = new Dictionary<string, int[]>();
        return board;
    }

    int MaxLevel(string id)
    {
        var levels = scores.Where(s => s.Value.ContainsKey(id)).Select(s => s.Key);
        return levels.Any() ? levels.Max() : -1;
    }

    public void Dispose()
    {
        try
        {
            listener.Close();
        }
        catch (Exception)
        {
        }
    }
}
