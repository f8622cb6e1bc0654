// Stand-in for Spine.Unity's SkeletonAnimation and SpineAttributeBase (no Spine runtime or rendering here):
// timeScale, an AnimationState that remembers the animation set per track, and a Skeleton with flip/scale.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public float timeScale = 1;

        // made again for every component (clones too), so a clone never shares its prefab's state
        [System.NonSerialized] public Skeleton skeleton = new Skeleton();
        [System.NonSerialized] private Spine.AnimationState _state = new Spine.AnimationState();

        public Skeleton Skeleton
        {
            get { return skeleton; }
        }

        public Spine.AnimationState AnimationState
        {
            get { return _state; }
        }

        internal override void OnAttached()
        {
            base.OnAttached();
            skeleton = new Skeleton();
            _state = new Spine.AnimationState();
        }

        private void Update()
        {
            _state.Update(Time.deltaTime * timeScale);
        }
    }

    public abstract class SpineAttributeBase : PropertyAttribute
    {
        public string dataField = "";
        public string startsWith = "";
    }
}
