// Replacement for LeanTween tween library: value tweens advanced every frame by a hidden engine object.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    linear
}

public class LTDescr
{
    static int nextId;
    public readonly int uniqueId = ++nextId;
    internal GameObject target;
    internal Action<float> onUpdate;
    internal float from, to, time, passed;
    internal int repeat;
    internal bool loop, realTime, done;

    /// <summary>
    /// The easing is ignored and tweens always move linearly in this stub, unlike LeanTween, which
    /// applies the chosen curve.
    /// </summary>
    public LTDescr setEase(LeanTweenType easeType) => this;

    public LTDescr setLoopClamp()
    {
        loop = true;
        return this;
    }

    public LTDescr setRepeat(int repeat)
    {
        this.repeat = repeat;
        return this;
    }

    public LTDescr setUseEstimatedTime(bool useEstimatedTime)
    {
        realTime = useEstimatedTime;
        return this;
    }

    internal void Advance(float dt)
    {
        passed += dt;
        while (time > 0f && passed >= time && (loop || repeat != 0) && (repeat <= 0 || --repeat > 0))
        {
            passed -= time;
        }
        done = passed >= time;
        onUpdate(done ? to : from + (to - from) * passed / time);
    }
}

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween engine;
    float lastRealTime;

    static LeanTween()
    {
        EngineHost.OnReset += () => tweens.Clear();
    }

    /// <summary>
    /// The maximum is ignored here, while LeanTween uses it to size its tween storage.
    /// </summary>
    public static void init(int maxSimultaneousTweens) => Engine();

    static void Engine()
    {
        if (engine == null)
        {
            GameObject go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            engine = go.AddComponent<LeanTween>();
            engine.lastRealTime = Time.realtimeSinceStartup;
        }
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        Engine();
        LTDescr d = new LTDescr { target = gameObject, onUpdate = callOnUpdate, from = from, to = to, time = time };
        tweens.Add(d);
        return d;
    }

    public static void cancel(GameObject gameObject) => Cancel(d => d.target == gameObject);

    public static void cancel(GameObject gameObject, int uniqueId) => Cancel(d => d.target == gameObject && d.uniqueId == uniqueId);

    static void Cancel(Predicate<LTDescr> match)
    {
        foreach (LTDescr d in tweens)
        {
            if (match(d))
            {
                d.done = true;
            }
        }
        tweens.RemoveAll(match);
    }

    void Update()
    {
        float now = Time.realtimeSinceStartup;
        float realDelta = Mathf.Max(0f, now - lastRealTime);
        lastRealTime = now;
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.target == null)
            {
                d.done = true;
            }
            else if (!d.done)
            {
                d.Advance(d.realTime ? realDelta : Time.deltaTime);
            }
        }
        tweens.RemoveAll(d => d.done);
    }
}
