using System.Collections.Generic;
using UnityEngine;

// Small helpers the scene builders share: what the editor would do by hand.
public static class SceneKit
{
    public static GameObject Go(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        return go;
    }

    public static GameObject Go(string name, Component parent)
    {
        return Go(name, parent != null ? parent.gameObject : null);
    }

    public static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        return Go(name, parent).AddComponent<T>();
    }

    public static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    public static UILabel Label(string name, GameObject parent, string text = "")
    {
        UILabel label = Add<UILabel>(name, parent);
        label.text = text;
        label.width = 200;
        label.height = 30;
        return label;
    }

    public static UILabel Text(string name, GameObject parent, string key)
    {
        UILabel label = Label(name, parent, Localization.Get(key));
        label.gameObject.AddComponent<UILocalize>().key = key;
        return label;
    }

    public static GameObject Popup(string name, GameObject parent)
    {
        return Inactive(Go(name, parent));
    }

    public static UISprite Sprite(string name, GameObject parent, string spriteName = null, UIAtlas atlas = null)
    {
        UISprite sprite = Add<UISprite>(name, parent);
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        sprite.width = 100;
        sprite.height = 100;
        return sprite;
    }

    public static UIButton Button(string name, GameObject parent, EventDelegate.Callback callback = null)
    {
        GameObject go = Go(name, parent);
        go.AddComponent<BoxCollider>();
        UIButton button = go.AddComponent<UIButton>();
        if (callback != null)
        {
            EventDelegate.Add(button.onClick, callback);
        }
        return button;
    }

    public static UIToggle Toggle(string name, GameObject parent, int group = 0, bool value = false)
    {
        GameObject go = Go(name, parent);
        go.AddComponent<BoxCollider>();
        UIToggle toggle = go.AddComponent<UIToggle>();
        toggle.group = group;
        toggle.startsActive = value;
        toggle.value = value;
        return toggle;
    }

    public static UIAtlas Atlas(string name, params string[] sprites)
    {
        UIAtlas atlas = EngineHost.CreatePrefab(name).AddComponent<UIAtlas>();
        List<UISpriteData> list = new List<UISpriteData>();
        foreach (string s in sprites)
        {
            UISpriteData data = new UISpriteData();
            data.name = s;
            data.width = 64;
            data.height = 64;
            list.Add(data);
        }
        atlas.spriteList = list;
        return atlas;
    }

    public static GameObject Prefab(string name, GameObject parent = null)
    {
        if (parent == null)
        {
            return EngineHost.CreatePrefab(name);
        }
        return Go(name, parent);
    }
}
