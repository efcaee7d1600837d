/*
 * Plays music and effects on AudioSources added to its own object in Awake. One-shot effects share
 * one source, so each replaces the last, while each looping effect gets its own source keyed by
 * clip name. Clips are loaded once per name and cached.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>Music and effects by clip name, loaded from Resources/Sound.</summary>
public class Sound_Manager : Singleton<Sound_Manager>
{
    public AudioSource bgmSource;

    public AudioSource effectSource;

    private Dictionary<string, AudioSource> dic_Loop = new Dictionary<string, AudioSource>();

    private Dictionary<string, AudioClip> dic_Clip = new Dictionary<string, AudioClip>();

    private void Awake()
    {
        bgmSource = gameObject.AddComponent<AudioSource>();
        bgmSource.loop = true;
        effectSource = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>A looping effect gets its own source, which StopEffect stops by name.</summary>
    public void PlayEffect(string _name, bool isLoop = false)
    {
        if (!isLoop)
        {
            effectSource.clip = GetClip(_name);
            effectSource.Play();
            return;
        }
        // The looping source is made once per name and then reused, so a repeated call restarts
        // that loop instead of stacking another.
        if (!dic_Loop.ContainsKey(_name))
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = GetClip(_name);
            source.loop = true;
            dic_Loop.Add(_name, source);
        }
        dic_Loop[_name].Play();
    }

    public void StopEffect(string _name)
    {
        if (dic_Loop.ContainsKey(_name))
        {
            dic_Loop[_name].Stop();
        }
    }

    public void PlayBGM(string _name)
    {
        bgmSource.clip = GetClip(_name);
        bgmSource.Play();
    }

    private AudioClip GetClip(string _name)
    {
        if (!dic_Clip.ContainsKey(_name))
        {
            // The result is cached even when Load finds nothing, so a missing clip is not looked
            // up again.
            dic_Clip.Add(_name, Resources.Load<AudioClip>($"Sound/{_name}"));
        }
        return dic_Clip[_name];
    }
}
