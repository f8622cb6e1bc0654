// Stand-in for UnityEngine's rendering types (nothing is drawn here): Camera (orthographic projection math), renderers, materials, sprites, textures, meshes and particle systems (play time only).
using System;

namespace UnityEngine
{
    /// <summary>Orthographic only: the view is orthographicSize * 2 high and aspect times that wide, centred on the camera.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        [SerializeField] float m_Aspect;

        /// <summary>Screen.width / Screen.height unless set.</summary>
        public float aspect { get => m_Aspect > 0f ? m_Aspect : (float)Screen.width / Screen.height; set => m_Aspect = value; }
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        /// <summary>z of the result's input is the distance in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            Vector3 local = new Vector3((p.x - 0.5f) * 2f * orthographicSize * aspect, (p.y - 0.5f) * 2f * orthographicSize, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z));
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingLayerID;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Material sharedMaterial;
        [NonSerialized] bool _ownMaterial;

        /// <summary>The renderer's own copy of sharedMaterial, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!_ownMaterial)
                {
                    sharedMaterial = sharedMaterial is null ? new Material() : new Material(sharedMaterial);
                    _ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                _ownMaterial = true;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;

        /// <summary>
        /// Does nothing here. Unity's Clear removes all points of the trail.
        /// </summary>
        public void Clear() { }
    }

    public class MeshFilter : Component
    {
        /// <summary>mesh and sharedMesh are the same mesh here.</summary>
        public Mesh sharedMesh;
        /// <summary>
        /// Unity's mesh getter instead returns an instance copied from sharedMesh on first access,
        /// and later changes to that instance leave the shared mesh alone.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        [SerializeField] System.Collections.Generic.Dictionary<string, Color> m_Colors = new System.Collections.Generic.Dictionary<string, Color>();

        internal Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            m_Colors = new System.Collections.Generic.Dictionary<string, Color>(source.m_Colors);
        }

        public void SetColor(string name, Color value)
        {
            m_Colors[name] = value;
            if (name == "_Color")
                color = value;
        }
    }

    /// <summary>Keeps no pixels: nothing is drawn.</summary>
    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }

        public void SetPixel(int x, int y, Color color) { }

        public void Apply() { }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Ignores the texture, rect and pivot and returns an empty sprite. Unity's sprite
            // keeps all three.
            return new Sprite();
        }
    }

    /// <summary>Setting vertices recomputes bounds, as Unity does.</summary>
    public class Mesh : Object
    {
        [SerializeField] Vector3[] m_Vertices = new Vector3[0];
        [SerializeField] int[] m_Triangles = new int[0];
        [SerializeField] Vector2[] m_UV = new Vector2[0];

        public Bounds bounds { get; set; }

        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set
            {
                m_Vertices = (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public int[] triangles { get => (int[])m_Triangles.Clone(); set => m_Triangles = (int[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])m_UV.Clone(); set => m_UV = (Vector2[])value.Clone(); }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                bounds = default;
                return;
            }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices)
                b.Encapsulate(v);
            bounds = b;
        }
    }

    /// <summary>
    /// No particles are simulated: a played system runs its time (scaled game time times simulationSpeed);
    /// a non-looping one stops playing after duration plus startLifetime. Deactivating stops it;
    /// activating plays it.
    /// </summary>
    public class ParticleSystem : Component, IPlayback
    {
        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true;
        [SerializeField] float m_StartLifetime = 5f;
        [SerializeField] float m_SimulationSpeed = 1f;
        [NonSerialized] bool _playing;

        public MainModule main => new MainModule(this);
        public bool isPlaying => _playing;
        public float time { get; set; }

        public struct MainModule
        {
            readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system) { _system = system; }

            public float duration { get => _system.m_Duration; set => _system.m_Duration = value; }
            public bool loop { get => _system.m_Loop; set => _system.m_Loop = value; }
            public MinMaxCurve startLifetime { get => _system.m_StartLifetime; set => _system.m_StartLifetime = value.constant; }
            public float simulationSpeed { get => _system.m_SimulationSpeed; set => _system.m_SimulationSpeed = value; }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) { this.constant = constant; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        /// <summary>Also plays the particle systems below it (withChildren); a playing system goes on.</summary>
        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                if (!ps.enabledState || ps._playing)
                    continue;
                ps._playing = true;
                ps.time = 0f;
            }
        }

        /// <summary>Emits nothing (no particles are simulated).</summary>
        public void Emit(int count) { }

        ParticleSystem[] Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        internal override void OnAttached() => Engine.playbacks.Add(this);
        internal override void OnDetached() => Engine.playbacks.Remove(this);

        internal override void OnEngineEnable(bool on)
        {
            if (on)
                Play(false);
            else
                _playing = false;
        }

        void IPlayback.Advance(float deltaTime, float unscaledDeltaTime)
        {
            if (!_playing)
                return;
            time += deltaTime * m_SimulationSpeed;
            if (m_Loop)
            {
                if (m_Duration > 0f && time >= m_Duration)
                    time %= m_Duration;
            }
            else if (time >= m_Duration + m_StartLifetime)
            {
                _playing = false;
            }
        }
    }
}
