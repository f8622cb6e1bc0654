// Stand-in for Spine.Unity's SkeletonAnimation and SpineAttributeBase (no Spine runtime or rendering here):
// timeScale, an AnimationState that accepts any animation, and a Skeleton with its x scale.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public float timeScale = 1;

        // made again for every component (clones too), so a clone never shares its prefab's state
        [System.NonSerialized] public Skeleton skeleton = new Skeleton();
        [System.NonSerialized] private Spine.AnimationState _state = new Spine.AnimationState();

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
    }

    public abstract class SpineAttributeBase : PropertyAttribute
    {
        public string dataField = "";
        public string startsWith = "";
    }
}
