// Replacement for the NGUI interface library: buttons, toggles, progress bars, scroll views and tables.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    string mNormal;

    public bool isEnabled
    {
        get { return enabled && gameObject.activeInHierarchy; }
    }

    // The sprite on the same object shows the normal state.
    public string normalSprite
    {
        get
        {
            UISprite s = GetComponent<UISprite>();
            return mNormal ?? (s != null ? s.spriteName : null);
        }
        set
        {
            mNormal = value;
            UISprite s = GetComponent<UISprite>();
            if (s != null) s.spriteName = value;
        }
    }

    protected void OnClick()
    {
        if (!isEnabled) return;
        EventDelegate.Execute(onClick);
    }
}

/// <summary>
/// Empty in this stub; in NGUI it scales the button on hover and press.
/// </summary>
public class UIButtonScale : MonoBehaviour
{
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    public int group;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool mValue, mInit;

    // In a group, a toggle is switched off only by another one switching on (unless optionCanBeNone).
    public bool value
    {
        get { return mInit ? mValue : startsActive; }
        set
        {
            if (!mInit)
            {
                startsActive = value;
                if (value) OthersOff();
            }
            else if (group == 0 || value || optionCanBeNone)
            {
                Set(value);
            }
        }
    }

    protected void Awake()
    {
        if (!mInit)
        {
            mInit = true;
            mValue = startsActive;
        }
    }

    // At start the listeners hear the starting value once, as after a change.
    void Start()
    {
        mValue = !mValue;
        Set(!mValue);
    }

    void Set(bool state)
    {
        if (mValue == state) return;
        if (state) OthersOff();
        mValue = state;
        UIToggle prev = current;
        current = this;
        EventDelegate.Execute(onChange);
        current = prev;
    }

    void OthersOff()
    {
        if (group == 0) return;
        foreach (UIToggle t in FindObjectsOfType<UIToggle>())
        {
            if (t != this && t.group == group)
            {
                if (t.mInit) t.Set(false);
                else t.startsActive = false;
            }
        }
    }

    protected void OnClick()
    {
        if (enabled) value = !value;
    }
}

public class UIProgressBar : MonoBehaviour
{
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        // This stub only stores the clamped value; NGUI's bar also resizes its foreground widget
        // and calls its onChange listeners.
        set { mValue = Mathf.Clamp01(value); }
    }
}

public class UIScrollView : MonoBehaviour
{
    Vector3 mStart;
    bool mStartSet;

    protected void Awake()
    {
        RememberStart();
    }

    void RememberStart()
    {
        if (!mStartSet)
        {
            mStartSet = true;
            mStart = transform.localPosition;
        }
    }

    public void MoveRelative(Vector3 relative)
    {
        RememberStart();
        transform.localPosition = transform.localPosition + relative;
    }

    // A positive delta (wheel up) brings the upper content into view.
    public void Scroll(float delta)
    {
        // This stub moves a fixed 100 units per delta, with no momentum or bounds, unlike NGUI,
        // which scales by scrollWheelFactor and eases the move.
        MoveRelative(new Vector3(0f, -delta * 100f, 0f));
    }

    public void ResetPosition()
    {
        RememberStart();
        transform.localPosition = mStart;
    }
}

public class UITable : MonoBehaviour
{
    public Vector2 padding;

    // Children go top to bottom in name order, each as tall as its tallest widget.
    public void Reposition()
    {
        List<Transform> items = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (t.gameObject.activeSelf) items.Add(t);
        }
        items.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        float y = 0f;
        foreach (Transform t in items)
        {
            float h = 0f;
            foreach (UIWidget w in t.GetComponentsInChildren<UIWidget>(true)) h = Mathf.Max(h, w.height);
            y -= padding.y;
            t.localPosition = new Vector3(padding.x, y - h * 0.5f, t.localPosition.z);
            y -= h + padding.y;
        }
    }
}
