/*
 * Plays layered music. SwitchMusic returns the current sources and starts one AudioSource per clip
 * of each track setting. Each setting starts after the summed lengths of the earlier settings'
 * last clips. Each source's TrackID is its clip index, which acts as a layer ID. SetLayerID and
 * FadeToLayerID change only the target volumes, and Update moves every source toward its target,
 * or toward 0 when MuteMusic is on.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MusicTrackSetting
{
    public AudioClip[] Clips;
    public float MaxVolume;
    public float StartVolume;
    public bool Loop;
}

public class MusicTrackInstance
{
    public AudioSource Source;
    public float MaxVolume;
    public float TargetVolume;
    public int TrackID;
}

public class Music : MonoBehaviour
{
    public float FadeSpeed;

    public bool MuteMusic;

    public List<MusicTrackInstance> Tracks = new List<MusicTrackInstance>();

    void Update()
    {
        float fadeSpeed = Time.deltaTime * FadeSpeed;
        float volumeMultiplicator = MuteMusic ? 0 : 1;

        for (int i = 0; i < Tracks.Count; i++)
        {
            AudioSource source = Tracks[i].Source;
            // Example: with FadeSpeed 0.5, a fade from 0 to 1 takes 2 seconds regardless of frame
            // rate.
            source.volume = Mathf.MoveTowards(source.volume, Tracks[i].TargetVolume * volumeMultiplicator, fadeSpeed);
        }
    }

    public void SetLayerID(int id)
    {
        for (int i = 0; i < Tracks.Count; i++)
        {
            MusicTrackInstance track = Tracks[i];
            float volume = 0;

            // Layer 0 is kept at full volume together with the chosen layer, and every other layer
            // is set to 0.
            if (track.TrackID == id || track.TrackID == 0)
            {
                volume = track.MaxVolume;
            }

            track.TargetVolume = volume;
        }
    }

    public void FadeToLayerID(int id)
    {
        for (var i = 0; i < Tracks.Count; i++)
        {
            MusicTrackInstance track = Tracks[i];

            // Unlike SetLayerID, this leaves layer 0's target volume unchanged.
            if (track.TrackID == id)
            {
                track.TargetVolume = track.MaxVolume;
            }
            else if (track.TrackID != 0)
            {
                track.TargetVolume = 0;
            }
        }
    }

    public void FadeOut(float duration)
    {
        for (int i = 0; i < Tracks.Count; i++)
        {
            // Only the targets are set, so Update fades each source out at FadeSpeed.
            Tracks[i].TargetVolume = 0;
        }
    }

    public void SwitchMusic(MusicTrackSetting[] trackSettings)
    {
        for (int i = 0; i < Tracks.Count; i++)
        {
            Tracks[i].Source.Stop();
            Game.Pool.AudioSources.Return(Tracks[i].Source);
        }

        Tracks.Clear();

        float delay = 0;

        for (int i = 0; i < trackSettings.Length; i++)
        {
            var track = trackSettings[i];

            for (int j = 0; j < track.Clips.Length; j++)
            {
                EnqueTrack(Tracks, trackSettings[i], j, delay, MuteMusic ? 0 : 1);
            }

            if (track.Clips.Length > 0 && track.Clips[track.Clips.Length - 1] != null)
            {
                // Only the last clip's length counts toward the delay. Example: if the first
                // setting's last clip is 30 s long, the second setting starts after 30 s.
                delay += track.Clips[track.Clips.Length - 1].length;
            }
            else
            {
                Debug.LogWarning("Last clip in track is null");
            }
        }
    }

    public static void EnqueTrack(List<MusicTrackInstance> tracks, MusicTrackSetting track, int clipIndex, float delay, float volumeMultiplier)
    {
        AudioSource source = Game.Pool.AudioSources.Obtain();
        source.clip = track.Clips[clipIndex];
        // The target also starts at StartVolume, so the source holds that volume until a layer
        // call changes it. The mute multiplier is applied only to this starting level and in
        // Update.
        source.volume = track.StartVolume * volumeMultiplier;
        source.loop = track.Loop;
        source.PlayDelayed(delay);

        MusicTrackInstance instance = new MusicTrackInstance()
        {
            Source = source,
            MaxVolume = track.MaxVolume,
            TargetVolume = track.StartVolume,
            TrackID = clipIndex
        };

        tracks.Add(instance);
    }
}
