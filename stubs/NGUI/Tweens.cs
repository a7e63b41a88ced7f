// Replacement for the NGUI interface library: event delegates, the tweener base and the alpha tween.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;
    public bool oneShot;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public void Execute()
    {
        if (mCallback != null) mCallback();
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null || callback == null) return null;
        foreach (EventDelegate d in list)
        {
            if (d.mCallback == callback) return d;
        }
        EventDelegate del = new EventDelegate(callback);
        del.oneShot = oneShot;
        list.Add(del);
        return del;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        int i = list.FindIndex(d => d.mCallback == callback);
        if (i < 0) return false;
        list.RemoveAt(i);
        return true;
    }

    // Runs the delegates present at the call; one-shot ones leave the list first, so a callback may add itself again.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        EventDelegate[] run = list.ToArray();
        list.RemoveAll(d => d.oneShot);
        foreach (EventDelegate d in run)
        {
            if (d.oneShot || list.Contains(d)) d.Execute();
        }
    }
}

/// <summary>
/// Plays once and then stops; NGUI's UITweener can also loop or ping-pong according to its style,
/// which this stub lacks.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    float mFactor;
    float mDelayLeft;
    int mDirection = 1;
    bool mStarted;

    public float tweenFactor
    {
        set { mFactor = Mathf.Clamp01(value); OnUpdate(mFactor); }
    }

    public void Play(bool forward)
    {
        mDirection = forward ? 1 : -1;
        enabled = true;
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void ResetToBeginning()
    {
        mStarted = false;
        tweenFactor = mDirection < 0 ? 1f : 0f;
    }

    protected void Update()
    {
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mDelayLeft = delay;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= dt;
            if (mDelayLeft > 0f) return;
            dt = -mDelayLeft;
            mDelayLeft = 0f;
        }
        mFactor += duration > 0f ? mDirection * dt / duration : mDirection;
        bool finished = mDirection > 0 ? mFactor >= 1f : mFactor <= 0f;
        tweenFactor = mFactor;
        if (finished)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    // The alpha of the widget or panel on this object.
    public float value
    {
        set
        {
            UIRect r = GetComponent<UIRect>();
            if (r != null) r.alpha = value;
        }
    }

    protected override void OnUpdate(float factor)
    {
        value = Mathf.Lerp(from, to, factor);
    }
}
