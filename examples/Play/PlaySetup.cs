using UnityEngine;

public static class PlaySetup
{
    public static string ServerUrl;
    static GameServerStandIn server;

    public static void Start()
    {
        // PLAY_PREFS names a file keeping the player's saved data between runs of the example.
        string prefs = System.Environment.GetEnvironmentVariable("PLAY_PREFS");
        if (!string.IsNullOrEmpty(prefs) && EngineHost.PlayerPrefsFile != prefs)
        {
            EngineHost.PlayerPrefsFile = prefs;
            EngineHost.Reset();
        }
        // PLAY_STORE_OFFLINE=1: the app store does not answer.
        BillingStandIn.Offline = System.Environment.GetEnvironmentVariable("PLAY_STORE_OFFLINE") == "1";
        // PLAY_LANGUAGE and PLAY_SCREEN_WIDTH: the system language and the screen width the game sees.
        SystemLanguage language;
        if (System.Enum.TryParse(System.Environment.GetEnvironmentVariable("PLAY_LANGUAGE"), out language))
            EngineHost.SystemLanguage = language;
        int width;
        if (int.TryParse(System.Environment.GetEnvironmentVariable("PLAY_SCREEN_WIDTH"), out width))
            EngineHost.ScreenWidth = width;
        EngineHost.RegisterScene("Splash", SplashScene.Build);
        EngineHost.RegisterScene("TitleScene", TitleScene.Build);
        EngineHost.RegisterScene("GamePlay", GamePlayScene.Build);
        if (server == null)
        {
            server = new GameServerStandIn(0);
            ServerUrl = server.Url;
        }
    }
}
