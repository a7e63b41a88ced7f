// Stand-in for the SoundManager audio plugin: no audio device; keeps the music connection and mute state.
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    static SoundManager instance;
    static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
    public static string CurrentConnection;
    public bool offTheSFX;
    public bool mutedSFX;

    static SoundManager()
    {
        EngineHost.OnReset += () => { clips.Clear(); CurrentConnection = null; };
    }

    public static SoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("SoundManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<SoundManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this);
            return;
        }
        instance = this;
        if (transform.parent == null)
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    public static void StopMusic(float fadeOutTime)
    {
        Debug.Log("[music] stop " + CurrentConnection + " (fade " + fadeOutTime + "s)");
        // The connection clears at once; the fade time only appears in the log.
        CurrentConnection = null;
    }

    public static void PlayConnection(string levelName, bool ignoreCrossDuration, int volume)
    {
        // The volume and ignoreCrossDuration arguments are ignored; only the level name is kept as
        // the current connection.
        CurrentConnection = levelName;
        Debug.Log("[music] play " + levelName);
    }

    public static AudioClip Load(string clipName)
    {
        AudioClip clip;
        if (!clips.TryGetValue(clipName, out clip) || clip == null)
        {
            clip = Resources.Load(clipName, typeof(AudioClip)) as AudioClip;
            if (clip == null)
            {
                clip = new AudioClip();
                clip.name = clipName;
            }
            clips[clipName] = clip;
        }
        return clip;
    }

    public static bool IsSFXMuted() => Instance.mutedSFX;

    static AudioSource Play(AudioSource source, AudioClip clip)
    {
        source.clip = clip;
        if (!IsSFXMuted())
        {
            source.Play();
        }
        return source;
    }

    public static AudioSource PlaySFX(AudioClip clip) => PlaySFX(Instance.gameObject, clip);

    public static AudioSource PlaySFX(GameObject objectToPlayFrom, string clipName) => PlaySFX(objectToPlayFrom, Load(clipName));

    static AudioSource PlaySFX(GameObject go, AudioClip clip)
    {
        AudioSource source = go.GetComponent<AudioSource>();
        if (source == null)
        {
            source = go.AddComponent<AudioSource>();
        }
        return Play(source, clip);
    }

    public static void PlaySFX(AudioSource aS, string clipName) => Play(aS, Load(clipName));
}
