// Stand-in for the Spine runtime's AnimationState, TrackEntry, Animation and Skeleton (no skeleton data here):
// any animation name is accepted; a track remembers its entry, whose TrackTime advances by the scaled frame time.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (_tracks.Count <= trackIndex)
                _tracks.Add(null);
            var entry = new TrackEntry(trackIndex, new Animation(animationName), loop);
            _tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < _tracks.Count ? _tracks[trackIndex] : null;
        }

        internal void Update(float delta)
        {
            foreach (TrackEntry entry in _tracks)
                if (entry != null)
                    entry.TrackTime += delta * entry.TimeScale;
        }
    }

    public class TrackEntry
    {
        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
        }

        public int TrackIndex { get; private set; }
        public Animation Animation { get; private set; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1;
        public float TrackTime { get; set; }

        public override string ToString()
        {
            return Animation.Name;
        }
    }

    public class Animation
    {
        internal Animation(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class Skeleton
    {
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;

        /// <summary>Flipped on x = negative ScaleX.</summary>
        public bool FlipX
        {
            get { return ScaleX < 0; }
            set { ScaleX = value ? -System.Math.Abs(ScaleX) : System.Math.Abs(ScaleX); }
        }
    }
}
