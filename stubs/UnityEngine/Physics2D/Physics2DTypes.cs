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

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : "";
		}

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < 32; i++)
				if (s_Names[i] != null && s_Names[i] == layerName)
					return i;
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (var name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer >= 0)
					mask |= 1 << layer;
			}
			return mask;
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
		public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	// Contacts read from a collider or body: collider is the other collider, otherCollider this one,
	// normal points from the other collider towards this one.
	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public float separation { get; internal set; }
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
		public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Rigidbody2D otherRigidbody { get { return otherCollider != null ? otherCollider.attachedRigidbody : null; } }
	}

	public struct ContactFilter2D
	{
		public bool useTriggers;
		public bool useLayerMask;
		public LayerMask layerMask;

		public bool isFiltering { get { return !useTriggers || useLayerMask; } }

		public ContactFilter2D NoFilter()
		{
			useTriggers = true;
			useLayerMask = false;
			layerMask = Physics2D.AllLayers;
			return this;
		}

		public void SetLayerMask(LayerMask layerMask)
		{
			this.layerMask = layerMask;
			useLayerMask = true;
		}

		public void ClearLayerMask()
		{
			useLayerMask = false;
		}

		internal int Mask { get { return useLayerMask ? layerMask.value : Physics2D.AllLayers; } }
	}

	public enum RigidbodyType2D
	{
		Dynamic = 0,
		Kinematic = 1,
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
		None = 0,
		FreezePositionX = 1,
		FreezePositionY = 2,
		FreezePosition = 3,
		FreezeRotation = 4,
		FreezeAll = 7,
	}

	// Default (no material): friction 0.4, bounciness 0, as in Unity.
	public class PhysicsMaterial2D : Object
	{
		public float friction = 0.4f;
		public float bounciness;

		public PhysicsMaterial2D() { }
		public PhysicsMaterial2D(string name) { this.name = name; }
	}
}
