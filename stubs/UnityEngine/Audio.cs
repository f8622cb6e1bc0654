// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener (no sound here): a source plays its clip's length in real frame time times pitch.
using System;

namespace UnityEngine
{
    /// <summary>Silent clip; its length comes from Create's sample count and frequency.</summary>
    public class AudioClip : Object
    {
        [SerializeField] int m_Samples;
        [SerializeField] int m_Frequency = 44100;

        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
        }
    }

    /// <summary>
    /// isPlaying from Play (or PlayDelayed, including its delay) until the clip's length has passed at
    /// unscaled frame time times |pitch|; looping clips go on. Disabling or deactivating stops it;
    /// enabling plays the clip if playOnAwake.
    /// </summary>
    public class AudioSource : Behaviour, IPlayback
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        [NonSerialized] bool _playing;
        [NonSerialized] float _delay;

        public bool isPlaying => _playing && enabledState;
        public float time { get; set; }

        public void Play() => PlayDelayed(0f);

        public void PlayDelayed(float delay)
        {
            if (!enabledState)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            _playing = clip is not null;
            _delay = delay;
            time = 0f;
        }

        public void Stop()
        {
            _playing = false;
            time = 0f;
        }

        internal override void OnAttached() => Engine.playbacks.Add(this);
        internal override void OnDetached() => Engine.playbacks.Remove(this);

        internal override void OnEngineEnable(bool on)
        {
            if (on && playOnAwake && clip is not null)
                Play();
            else if (!on)
                Stop();
        }

        void IPlayback.Advance(float deltaTime, float unscaledDeltaTime)
        {
            if (!_playing)
                return;
            if (clip is null)
            {
                Stop();
                return;
            }
            float dt = unscaledDeltaTime;
            if (_delay > 0f)
            {
                _delay -= dt;
                if (_delay > 0f)
                    return;
                dt = -_delay;
                _delay = 0f;
            }
            time += dt * Math.Abs(pitch);
            float length = clip.length;
            if (time < length)
                return;
            if (loop && length > 0f)
                time %= length;
            else
                Stop();
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }
}
