using UnityEngine;

/// <summary>
/// A playing sound; its pitch is DefaultPitch times the local time scale.
/// </summary>
public class SoundEffect : IComponent
{
    public AudioSource Source;
    public float DefaultPitch;

    public void Reset()
    {
        DefaultPitch = 1;
    }

    /// <summary>
    /// The source came from Game.Pool.AudioSources; it is stopped and handed back.
    /// </summary>
    public void Release()
    {
        if (Source != null)
        {
            Source.Stop();
            Game.Pool.AudioSources.Return(Source);
        }
        Source = null;
    }
}
