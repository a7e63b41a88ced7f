/*
 * Formats every event as "Statistics: name {key=value, ...}" for Debug.Log, and the string fields
 * give callers shared event and parameter names. A timed event's start time is kept in timedStarts
 * under its name, so starting the same event again replaces the earlier start.
 */
using System.Collections.Generic;
using UnityEngine;

// The analytics calls: each event with its parameters goes to the log. A timed event remembers its
// start and endTimedEvent logs how long it ran.
public static class StatisticsManager
{
    public static readonly string missionId = "missionId";
    public static readonly string difficulty = "difficulty";
    public static readonly string missionReplay = "missionReplay";
    public static readonly string completed = "completed";
    public static readonly string interrupted = "interrupted";
    public static readonly string startLevel = "startLevel";
    public static readonly string buyContinue = "buyContinue";
    public static readonly string patternId = "patternId";
    public static readonly string patternEnter = "patternEnter";
    public static readonly string inGameplayPurchase = "inGameplayPurchase";
    public static readonly string inShopPurchase = "inShopPurchase";

    private static readonly Dictionary<string, float> timedStarts = new Dictionary<string, float>();

    private static string Describe(string eventName, Dictionary<string, string> parameters)
    {
        List<string> pairs = new List<string>();
        // A null parameter map logs as empty braces.
        if (parameters != null)
        {
            foreach (KeyValuePair<string, string> p in parameters)
            {
                pairs.Add(p.Key + "=" + p.Value);
            }
        }
        return "Statistics: " + eventName + " {" + string.Join(", ", pairs.ToArray()) + "}";
    }

    public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool timed = false)
    {
        if (timed)
        {
            // realtimeSinceStartup ignores Time.timeScale, so a duration includes time spent
            // paused.
            timedStarts[eventName] = Time.realtimeSinceStartup;
        }
        Debug.Log(Describe(eventName, parameters) + (timed ? " timed" : ""));
    }

    public static void endTimedEvent(string eventName, Dictionary<string, string> parameters)
    {
        float start;
        string duration = "";
        // Ending an event that was never started, or was already ended, logs it without a
        // duration. For example, 12.345 seconds prints as 12.35s.
        if (timedStarts.TryGetValue(eventName, out start))
        {
            timedStarts.Remove(eventName);
            duration = " duration " + (Time.realtimeSinceStartup - start).ToString("0.00") + "s";
        }
        Debug.Log(Describe(eventName, parameters) + " ended" + duration);
    }

    public static void logBoosterPurchase(Boosters.Booster booster, bool milk, int price, int count, string place)
    {
        Dictionary<string, string> p = new Dictionary<string, string>();
        p.Add("booster", booster.ToString());
        // The milk flag logs currency=milk when true and coins otherwise.
        p.Add("currency", milk ? "milk" : "coins");
        p.Add("price", price.ToString());
        p.Add("count", count.ToString());
        p.Add("place", place);
        logEventWithParameters("boosterPurchase", p);
    }

    public static void logCoinsPurchase(string price, string count, string currency)
    {
        Dictionary<string, string> p = new Dictionary<string, string>();
        p.Add("price", price);
        p.Add("count", count);
        p.Add("currency", currency);
        logEventWithParameters("coinsPurchase", p);
    }

    public static void logItemApplied(string item)
    {
        Dictionary<string, string> p = new Dictionary<string, string>();
        p.Add("item", item);
        logEventWithParameters("itemApplied", p);
    }
}
