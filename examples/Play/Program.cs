/*
 * Drives the game without a screen, from text commands. Main builds the scenes through PlaySetup,
 * loads Splash, then reads stdin one line at a time until input ends or EngineHost reports a quit.
 * Each line that is neither blank nor starting with # is echoed after "> " and passed to Run. Run
 * splits the line into a command word and an argument and maps it to engine input, to advancing
 * time, or to a dump of the visible UI. An exception from one command is printed after "[host]"
 * and the loop goes on, so only "quit" or end of input stops it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// The host example: builds the scenes, loads Splash, then runs frames from commands read on stdin.
public static class Program
{
    public static void Main()
    {
        PlaySetup.Start();
        EngineHost.LoadScene("Splash");
        string line;
        // QuitRequested is tested before reading, so no further line is consumed once a quit is
        // pending.
        while (!EngineHost.QuitRequested && (line = Console.In.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.Out.WriteLine("> " + line);
            try
            {
                if (!Run(line)) break;
            }
            catch (Exception e)
            {
                // GetBaseException reports the innermost exception, so a wrapped failure prints
                // its root message.
                Console.Out.WriteLine("[host] " + e.GetBaseException().Message);
            }
        }
    }

    static bool Run(string line)
    {
        // The line is split at its first space: "click Play Button" gives cmd "click" and arg
        // "Play Button". A line with no space gets an empty arg.
        int sp = line.IndexOf(' ');
        string cmd = sp < 0 ? line : line.Substring(0, sp);
        string arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
        switch (cmd)
        {
            // The invariant culture makes "0.5" parse the same on every locale. A malformed number
            // throws, and Main catches it.
            case "wait": EngineHost.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "left": Key(KeyCode.LeftArrow); break;
            case "right": Key(KeyCode.RightArrow); break;
            case "up": Key(KeyCode.UpArrow); break;
            case "down": Key(KeyCode.DownArrow); break;
            case "back": Key(KeyCode.Escape); break;
            case "tap":
                // A tap always lands at the screen centre, then one frame is stepped.
                EngineHost.Tap(new Vector2(EngineHost.ScreenWidth / 2f, EngineHost.ScreenHeight / 2f));
                EngineHost.Step();
                break;
            case "click": EngineHost.Click(arg); break;
            case "alert": EtceteraAndroidManager.RaiseAlertButtonClicked(arg); break;
            case "pause": EngineHost.PauseApplication(); break;
            case "resume": EngineHost.ResumeApplication(); break;
            case "show": Show(); break;
            // Returning false ends Main's loop straight after Application.Quit.
            case "quit": Application.Quit(); return false;
            default: Console.Out.WriteLine("[host] unknown command: " + cmd); break;
        }
        return true;
    }

    static void Key(KeyCode k)
    {
        // Each key command is one press followed by a single stepped frame.
        EngineHost.PressKey(k);
        EngineHost.Step();
    }

    static void Show()
    {
        // Only root objects start a walk; their children are reached through the recursion.
        foreach (GameObject g in EngineHost.SceneObjects)
            if (g.transform.parent == null) Show(g.transform, g.name);
    }

    static void Show(Transform t, string path)
    {
        // An inactive object is skipped together with its whole subtree.
        if (!t.gameObject.activeSelf) return;
        foreach (Component c in t.GetComponents<Component>())
        {
            string v = null;
            if (c is UILabel l) v = l.text;
            else if (c is UISprite s) v = s.spriteName;
            else if (c is UIToggle tg) v = tg.value ? "on" : "off";
            else if (c is UIProgressBar p) v = p.value.ToString("0.00", CultureInfo.InvariantCulture);
            // The value is found before this check, but a disabled Behaviour's value is never
            // printed.
            if (c is Behaviour b && !b.enabled) continue;
            // Newlines are escaped so each entry stays on one output line, e.g. "UI
            // Root/Message/MessageText: a\nb".
            if (v != null) Console.Out.WriteLine(path + ": " + v.Replace("\n", "\\n"));
        }
        foreach (Transform child in t) Show(child, path + "/" + child.name);
    }
}
