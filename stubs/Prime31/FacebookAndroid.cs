// Stand-in for the Prime31 social login plugin's calls (FacebookAndroid, Facebook): logs in the user the settings name, no sign-in service behind it.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FacebookAndroid
{
    // settings: the user that a login gives, the friends' ids and names
    public static string UserId = "100001", UserName = "Player";
    public static string[] FriendIds = { "100002", "100003" }, FriendNames = { "Anna Friend", "Boris Friend" };

    internal static bool session;

    static FacebookAndroid()
    {
        EngineHost.OnReset += () => session = false;
    }

    public static void init()
    {
    }

    public static void loginWithReadPermissions(string[] permissions)
    {
        // The permissions are ignored and the session opens at once, with no login dialog or
        // network call, and the opened event fires before this returns.
        session = true;
        Debug.Log("Facebook: logged in as " + UserName + " (" + UserId + ")");
        FacebookManager.RaiseSessionOpened();
    }

    public static bool isSessionValid()
    {
        return session;
    }
}

public class FacebookMeResult
{
    public string id, name;
}

public class FacebookFriendsResult
{
    public List<FacebookMeResult> data = new List<FacebookMeResult>();
}

public class Facebook
{
    public static readonly Facebook instance = new Facebook();

    public void getMe(Action<string, FacebookMeResult> completionHandler)
    {
        // Handlers here run synchronously, before the call returns, and no request is made.
        if (!FacebookAndroid.session)
            completionHandler("no session", null);
        else
            completionHandler(null, new FacebookMeResult { id = FacebookAndroid.UserId, name = FacebookAndroid.UserName });
    }

    public void getFriends(Action<string, FacebookFriendsResult> completionHandler)
    {
        if (!FacebookAndroid.session)
        {
            completionHandler("no session", null);
            return;
        }
        var result = new FacebookFriendsResult();
        for (int i = 0; i < FacebookAndroid.FriendIds.Length; i++)
            result.data.Add(new FacebookMeResult { id = FacebookAndroid.FriendIds[i],
                name = i < FacebookAndroid.FriendNames.Length ? FacebookAndroid.FriendNames[i] : FacebookAndroid.FriendIds[i] });
        completionHandler(null, result);
    }

    // blank avatars
    public void fetchProfileImageForUserId(string userId, Action<Texture2D> completionHandler)
    {
        completionHandler(new Texture2D(50, 50));
    }
}
