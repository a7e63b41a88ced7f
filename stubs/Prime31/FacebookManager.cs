// Stand-in for the Prime31 social login plugin's event receiver (FacebookManager); no sign-in service behind it.
using System;
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
    public static event Action sessionOpenedEvent;

    static FacebookManager()
    {
        EngineHost.OnReset += () => { sessionOpenedEvent = null; };
    }

    internal static void RaiseSessionOpened()
    {
        if (sessionOpenedEvent != null)
            sessionOpenedEvent();
    }
}
