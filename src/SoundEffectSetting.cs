/*
 * Plays a random clip from its list on the given AudioSource, with volume and pitch drawn from the
 * configured ranges. Calls that come within minPlayInterval of the previous play are ignored, and
 * CurrentPitch keeps the last chosen pitch for other readers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundEffectSetting : MonoBehaviour
{
    public List<AudioClip> clips;
    public float minPlayInterval;
    public float MinVolume = 1;
    public float MaxVolume = 1;
    public float MinPitch = 1;
    public float MaxPitch = 1;

    [HideInInspector]
    public float CurrentPitch;
    float lastPlayed;

    public void Play(AudioSource source)
    {
        // For example, with lastPlayed 2.0 and minPlayInterval 0.1, any call before Time.time 2.1
        // is dropped.
        if (lastPlayed + minPlayInterval > Time.time) return;

        // The integer overload excludes its upper bound, so any index from 0 to Count - 1 can be
        // chosen.
        int clipID = UnityEngine.Random.Range(0, this.clips.Count);
        AudioClip clip = this.clips[clipID];
        source.clip = clip;
        source.volume = UnityEngine.Random.Range(MinVolume, MaxVolume);
        CurrentPitch = UnityEngine.Random.Range(MinPitch, MaxPitch);
        source.pitch = CurrentPitch;
        source.Play();
        lastPlayed = Time.time;
    }
}
