/*
 * Plays sound clips through one shared game object: one source for overlapping UI one-shots and a
 * pool of eight sources for other clips. InitSources must run before any play call or Update,
 * since it creates that object and both lists. PlayClip moves the first free source to the busy
 * list, and Update returns each source that has stopped playing.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TM_AudioManager
{
    const int kNumSources = 8;

    static AudioSource uiSource;
    static List<AudioSource> listFreeSources;
    static List<AudioSource> listBusySources;

    public static void InitSources()
    {
        GameObject goAudioSources = new GameObject("TM_AudioManager");
        uiSource = goAudioSources.AddComponent<AudioSource>();
        listFreeSources = new List<AudioSource>();
        listBusySources = new List<AudioSource>();
        for (int i = 0; i < kNumSources; i++)
        {
            listFreeSources.Add(goAudioSources.AddComponent<AudioSource>());
        }
    }

    public static void PlayClip(AudioClip clip)
    {
        // With every source busy the clip is skipped.
        if (clip == null || listFreeSources.Count == 0)
        {
            return;
        }

        AudioSource source = listFreeSources[0];
        listFreeSources.RemoveAt(0);
        listBusySources.Add(source);

        source.clip = clip;
        source.Play();
    }

    public static void PlayUIClip(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }

        uiSource.PlayOneShot(clip);
    }

    public static void Update()
    {
        // Walks backwards so RemoveAt doesn't shift an unchecked source into the current index.
        for (int i = listBusySources.Count - 1; i >= 0; i--)
        {
            if (!listBusySources[i].isPlaying)
            {
                listFreeSources.Add(listBusySources[i]);
                listBusySources.RemoveAt(i);
            }
        }
    }
}
