// Stand-in for Prime31 Etcetera (Android): alerts are kept and logged; the host answers them.
using System;
using UnityEngine;

public static class EtceteraAndroid
{
    public static string LastAlertTitle;

    static EtceteraAndroid()
    {
        EngineHost.OnReset += () => LastAlertTitle = null;
    }

    public static void showAlert(string title, string message, string positiveButton, string negativeButton)
    {
        // No native dialog appears here, unlike the plugin; the title is only kept and logged.
        LastAlertTitle = title;
        Debug.Log("Alert: " + title + " | " + message + " [" + positiveButton + "] [" + negativeButton + "]");
    }
}

public class EtceteraAndroidManager : MonoBehaviour
{
    public static event Action<string> alertButtonClickedEvent;

    static EtceteraAndroidManager()
    {
        EngineHost.OnReset += () => alertButtonClickedEvent = null;
    }

    public static void RaiseAlertButtonClicked(string caption)
    {
        Action<string> handler = alertButtonClickedEvent;
        if (handler != null)
        {
            handler(caption);
        }
    }
}
