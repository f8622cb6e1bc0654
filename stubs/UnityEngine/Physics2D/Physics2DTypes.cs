// Stand-in for UnityEngine's 2D physics value types (no engine here): LayerMask with a fixed layer name table, hits, contacts, filters, enums.
namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        // Unity's built-in layers plus the game's own (8 Level, 9 DeadParts, 10 Player, 11 Bullet, 12 Ball).
        static readonly string[] s_Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Level", "DeadParts", "Player", "Bullet", "Ball", null, null, null,
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
        };

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++)
                if (s_Names[i] != null && s_Names[i] == layerName)
                    return i;
            return -1;
        }
    }

    public struct RaycastHit2D
    {
        public Vector2 centroid { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    // Only the type: the game allocates an array of them that nothing fills.
    public struct ContactPoint2D
    {
    }

    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;

        public void SetLayerMask(LayerMask layerMask)
        {
            this.layerMask = layerMask;
            useLayerMask = true;
        }

        internal int Mask { get { return useLayerMask ? layerMask.value : Physics2D.AllLayers; } }
    }

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Static = 2,
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1,
    }

    [System.Flags]
    public enum RigidbodyConstraints2D
    {
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
    }
}
