// Replacement for the NGUI interface library: NGUITools helpers and NGUIText settings.
using UnityEngine;

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    public static void SetActiveChildren(GameObject go, bool state)
    {
        if (go == null) return;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            SetActive(t.GetChild(i).gameObject, state);
        }
    }

    public static T AddMissingComponent<T>(GameObject go) where T : Component
    {
        T c = go.GetComponent<T>();
        return c != null ? c : go.AddComponent<T>();
    }
}

public static class NGUIText
{
    public enum Alignment
    {
        Automatic, Left, Right
    }

    public static float fontScale = 1f;
}
