// Stand-in for the Spine runtime's AnimationState, TrackEntry and Skeleton (no skeleton data or playback here):
// any animation name is accepted and nothing is played.
namespace Spine
{
    public class AnimationState
    {
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return new TrackEntry();
        }
    }

    public class TrackEntry
    {
        internal TrackEntry()
        {
        }

        public float TimeScale { get; set; } = 1;
    }

    public class Skeleton
    {
        public float ScaleX { get; set; } = 1;
    }
}
