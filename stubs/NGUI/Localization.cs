// Replacement for the NGUI interface library: the localization table (KEY,Language1,Language2... CSV) and UILocalize.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    static Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
    static string[] mLanguages = new string[0];
    static string mLanguage;

    static Localization()
    {
        EngineHost.OnReset += () =>
        {
            mDictionary.Clear();
            mLanguages = new string[0];
            mLanguage = null;
        };
    }

    // Changing the language sends OnLocalize to every active scene object.
    public static string language
    {
        get { return mLanguage ?? (mLanguages.Length > 0 ? mLanguages[0] : null); }
        set
        {
            if (mLanguage == value) return;
            mLanguage = value;
            foreach (GameObject go in new List<GameObject>(EngineHost.SceneObjects))
            {
                if (go != null && go.activeInHierarchy) go.SendMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    // The first row names the languages; each later row is a key and its texts ("\n" in a text is a line break).
    public static bool LoadCSV(TextAsset asset)
    {
        if (asset == null || asset.text == null) return false;
        List<List<string>> rows = ParseCsv(asset.text.TrimStart('\uFEFF'));
        if (rows.Count == 0 || rows[0].Count < 2) return false;
        mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
        for (int r = 1; r < rows.Count; r++)
        {
            List<string> row = rows[r];
            string key = row[0].Trim();
            if (key.Length == 0) continue;
            string[] texts = new string[mLanguages.Length];
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i] = i + 1 < row.Count ? row[i + 1].Replace("\\n", "\n") : "";
            }
            mDictionary[key] = texts;
        }
        return true;
    }

    // A missing text falls back to the first language's, a missing key gives the key back.
    public static string Get(string key)
    {
        string[] texts;
        if (key == null || !mDictionary.TryGetValue(key, out texts)) return key;
        int i = System.Array.IndexOf(mLanguages, language);
        if (i >= 0 && !string.IsNullOrEmpty(texts[i])) return texts[i];
        return texts.Length > 0 && texts[0].Length > 0 ? texts[0] : key;
    }

    static List<List<string>> ParseCsv(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c != '"') field.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
                else quoted = false;
            }
            else if (c == '"') quoted = true;
            else if (c == ',')
            {
                row.Add(field.ToString());
                field.Clear();
            }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                row.Add(field.ToString());
                field.Clear();
                rows.Add(row);
                row = new List<string>();
            }
            else field.Append(c);
        }
        if (field.Length > 0 || row.Count > 0)
        {
            row.Add(field.ToString());
            rows.Add(row);
        }
        return rows;
    }
}

public class UILocalize : MonoBehaviour
{
    public string key;
    bool mStarted;

    protected void OnEnable()
    {
        if (mStarted) OnLocalize();
    }

    protected void Start()
    {
        mStarted = true;
        OnLocalize();
    }

    protected void OnLocalize()
    {
        if (string.IsNullOrEmpty(key)) return;
        UILabel label = GetComponent<UILabel>();
        if (label != null) label.text = Localization.Get(key);
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null) sprite.spriteName = Localization.Get(key);
    }
}
