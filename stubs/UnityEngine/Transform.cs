// Stand-in for UnityEngine's Transform and RectTransform (no engine here): local position/rotation/scale under a parent, world values composed through the parent chain.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value.normalized; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        public Vector3 position
        {
            get => _parent is null ? m_LocalPosition : _parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = _parent is null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent is null ? m_LocalRotation : _parent.rotation * m_LocalRotation;
            set => m_LocalRotation = (_parent is null ? value : Quaternion.Inverse(_parent.rotation) * value).normalized;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        /// <summary>Product of the scales up the chain (rotation ignored, as an approximation).</summary>
        public Vector3 lossyScale => _parent is null ? m_LocalScale : Vector3.Scale(_parent.lossyScale, m_LocalScale);

        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;

        public Transform parent { get => _parent; set => SetParent(value, true); }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, _parent))
                return;
            for (Transform t = p; t is not null; t = t._parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("SetParent: '" + name + "' cannot become a child of itself or of its descendants.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            SceneManagement.SceneData scene = _gameObject.Root.sceneData;
            _parent?._children.Remove(this);
            _parent = p;
            if (p is null)
                _gameObject.sceneData = scene;
            else
                p._children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                // Divides world scale by the parent's lossyScale one axis at a time, ignoring
                // rotation, so under a rotated parent the kept scale can differ from Unity's. An
                // axis where the parent's scale is zero gets 0.
                m_LocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            Engine.Refresh(_gameObject);
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return _parent is null ? local : _parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = _parent is null ? p : _parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(m_LocalRotation) * (inParent - m_LocalPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
    }

    /// <summary>
    /// Layout: the rect has size sizeDelta plus the anchor span of the parent rect; anchoredPosition is the
    /// pivot's offset from the anchor point (anchors lerped by the pivot) in the parent rect.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        Rect ParentRect => _parent is RectTransform p ? p.rect : default;

        Vector2 AnchorPoint
        {
            get
            {
                Rect pr = ParentRect;
                return new Vector2(pr.xMin + pr.width * Mathf.LerpUnclamped(anchorMin.x, anchorMax.x, pivot.x),
                                   pr.yMin + pr.height * Mathf.LerpUnclamped(anchorMin.y, anchorMax.y, pivot.y));
            }
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)m_LocalPosition - AnchorPoint;
            set
            {
                Vector2 a = AnchorPoint;
                m_LocalPosition = new Vector3(a.x + value.x, a.y + value.y, m_LocalPosition.z);
            }
        }

        /// <summary>In local space, around the pivot.</summary>
        public Rect rect
        {
            get
            {
                Rect pr = ParentRect;
                Vector2 size = sizeDelta + Vector2.Scale(pr.size, anchorMax - anchorMin);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
