/*
 * Builds the splash scene's object tree in code. Build creates the two reference atlases and
 * registers an SD and an HD atlas resource for Common, Text_EN and Text_RU. It then wires
 * SplashSettings with the localization asset and the atlas lists, adds the store, social and
 * server managers, and builds the camera, background, logo and two-sprite loading animation. Last,
 * it hands SplashController the GamePlay scene's prefabs with their preload counts. CommonAtlas
 * and TextAtlas are static and TitleScene reads them, so they stay null until Build has run.
 */
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

// The splash scene: localization and atlases, pools preloaded, the managers kept across scenes.
public static class SplashScene
{
    // Reference atlases the scenes' sprites use; SplashSettings points them at the SD or HD atlas.
    public static UIAtlas CommonAtlas, TextAtlas;

    /// <summary>
    /// Only the Common atlases get these sprite names; RegisterAtlases gives the text atlases an
    /// empty list plus the two logos.
    /// </summary>
    public static readonly string[] CommonSprites =
    {
        "splash", "loading_1", "loading_2", "background", "fade", "button", "icn_resource_coin", "icn_resource_milk",
        "icn_star", "icn_plus", "map_stars", "map_locked", "map_current", "map_easy", "map_medium", "map_hard",
        "icn_jump", "icn_magnet", "icn_sprint", "icn_invertor", "icn_multiply", "icn_rocket", "icn_shark",
        "icn_coin_x2", "icn_coin_x5", "icn_coin_x10", "rings", "paw", "progress", "l_comp", "l_fail",
        "btn_next_level", "btn_coming_soon", "btn_retry", "btn_home"
    };

    public static void Build()
    {
        CommonAtlas = Atlas("CommonAtlas");
        TextAtlas = Atlas("TextAtlas");
        // Each call registers two resources, so six atlases are registered in all, for example
        // "UI_Atlases/Common_SD" and "UI_Atlases/Text_RU_HD".
        RegisterAtlases("Common", false);
        RegisterAtlases("Text_EN", true);
        RegisterAtlases("Text_RU", true);

        GameObject managers = Go("Managers");
        managers.AddComponent<SoundManager>();
        SplashSettings settings = managers.AddComponent<SplashSettings>();
        settings.loc = Resources.Load("Localization") as TextAsset;
        // atlasRefs and atlasNames are paired by index, so CommonAtlas goes with "atlas_common"
        // and TextAtlas with "atlas_text"; reordering one list without the other mismatches them.
        settings.atlasRefs = new List<UIAtlas> { CommonAtlas, TextAtlas };
        settings.atlasNames = new List<string> { "atlas_common", "atlas_text" };
        // SetFPS is added and then given its target of 30 in the same statement.
        managers.AddComponent<SetFPS>().fpsTarget = 30;

        Add<StoreKitExternalManager>("StoreKitExternalManager");
        GameObject facebook = Go("FacebookCatManager");
        facebook.AddComponent<FacebookServer>();
        facebook.AddComponent<FacebookCatManager>();
        // The server address comes from PlaySetup.ServerUrl and is set as the component is added.
        Add<ServerManager>("ServerManager").serverUrl = PlaySetup.ServerUrl;

        GameObject root = Go("Splash");
        Camera camera = Add<Camera>("SplashCamera", root);
        // Tagged "MainCamera" so that Unity's Camera.main resolves to this camera in the splash
        // scene.
        camera.gameObject.tag = "MainCamera";
        SplashController controller = root.AddComponent<SplashController>();
        // Fading leaves a disabled TweenAlpha on the background, to be enabled later rather than
        // playing on creation.
        Fading(Sprite("SplashBackground", root, "splash", CommonAtlas).gameObject);
        GameObject logo = Go("SplashLogo", root);
        logo.AddComponent<GUITexture>();
        logo.AddComponent<FixRatio>();

        GameObject loading = Go("Loading", root);
        LoadingAnimation animation = loading.AddComponent<LoadingAnimation>();
        // The same two loading sprites are held twice: the controller keeps them as sprites and
        // LoadingAnimation keeps their GameObjects.
        controller.Sprite1 = Sprite("Loading1", loading, "loading_1", CommonAtlas);
        controller.Sprite2 = Sprite("Loading2", loading, "loading_2", CommonAtlas);
        animation.Sprite1 = controller.Sprite1.gameObject;
        animation.Sprite2 = controller.Sprite2.gameObject;
        Fading(controller.Sprite1.gameObject);
        Fading(controller.Sprite2.gameObject);

        // the GamePlay scene's prefabs: its tiles, and what it spawns from the Floor pool (markers, effects)
        List<SettingItem> settingItems = GamePlayScene.SettingItems();
        // One floor prefab and one level-end prefab per setting, kept in the order SettingItems
        // returns.
        controller.FloorPrefabs = settingItems.ConvertAll(x => x.floorPrefab);
        controller.OneTimePrefabs = settingItems.ConvertAll(x => x.levelEndPrefab);
        // The first setting's item prefabs need one with a PatternStart component; Find returns
        // null otherwise and the next line's marker.transform throws.
        GameObject marker = settingItems[0].itemsPrefabs.Find(x => x.GetComponent<PatternStart>() != null);
        controller.CommonPrefabs = new List<SplashPreloadItem> { Preload(marker.transform, 3) };
        // This assumes the first item prefab of the first setting carries an Item component; its
        // effect is preloaded five times.
        controller.OtherItems = new List<SplashPreloadItem> { Preload(settingItems[0].itemsPrefabs[0].GetComponent<Item>().effect, 5) };
    }

    static void RegisterAtlases(string name, bool text)
    {
        foreach (string suffix in new[] { "_SD", "_HD" })
        {
            // Text atlases start empty, while the others get the full CommonSprites list.
            UIAtlas atlas = Atlas(name + suffix, text ? new string[0] : CommonSprites);
            if (text)
            {
                // Both title logos, so a language switch can swap them; the Russian one is wider.
                // HD sprites are twice the SD size.
                int scale = suffix == "_HD" ? 2 : 1;
                atlas.AddSprite("logo_en", 256 * scale, 128 * scale);
                atlas.AddSprite("logo_ru", 384 * scale, 128 * scale);
            }
            // The resource key is the prefix plus name plus suffix, for example
            // "UI_Atlases/Text_EN_SD".
            EngineHost.RegisterResource("UI_Atlases/" + name + suffix, atlas.gameObject);
        }
    }

    static void Fading(GameObject go)
    {
        // Added disabled so the alpha tween does not start as soon as the object is built.
        go.AddComponent<TweenAlpha>().enabled = false;
    }

    static SplashPreloadItem Preload(Transform prefab, int count)
    {
        SplashPreloadItem item = new SplashPreloadItem();
        item.Item = prefab;
        item.Count = count;
        // Called after Item and Count are set, so the name it updates can reflect both.
        item.UpdateName();
        return item;
    }
}
