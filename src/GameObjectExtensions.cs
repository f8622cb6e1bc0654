using System.Collections.Generic;
using UnityEngine;

public static class GameObjectExtensions
{
	/// <summary>
	/// Adds a PolygonCollider2D shaped like the mesh seen from the front (x and y of its local
	/// space). The mesh bounds are split into columns x rows cells; a cell is solid when a
	/// triangle covers its centre, and the outline runs along the bottom and top solid cell of each
	/// column. A mesh without solid cells gets its bounds as a box.
	/// </summary>
	public static PolygonCollider2D AddPolygonCollider2D(this GameObject gameObject, Mesh mesh, Vector2 offset, int columns, int rows)
	{
		PolygonCollider2D collider = gameObject.AddComponent<PolygonCollider2D>();
		collider.offset = offset;
		if (mesh == null)
			return collider;

		Bounds bounds = mesh.bounds;
		Vector2 min = bounds.min;
		Vector2 cell = new Vector2(bounds.size.x / Mathf.Max(1, columns), bounds.size.y / Mathf.Max(1, rows));
		Vector3[] vertices = mesh.vertices;
		int[] triangles = mesh.triangles;

		List<Vector2> bottom = new List<Vector2>();
		List<Vector2> top = new List<Vector2>();
		for (int x = 0; x < columns; x++)
		{
			int lowest = -1;
			int highest = -1;
			for (int y = 0; y < rows; y++)
			{
				Vector2 centre = min + new Vector2((x + 0.5f) * cell.x, (y + 0.5f) * cell.y);
				if (IsInsideMesh(centre, vertices, triangles))
				{
					if (lowest < 0)
						lowest = y;
					highest = y;
				}
			}
			if (lowest < 0)
				continue;

			float left = min.x + x * cell.x;
			float right = left + cell.x;
			bottom.Add(new Vector2(left, min.y + lowest * cell.y));
			bottom.Add(new Vector2(right, min.y + lowest * cell.y));
			top.Add(new Vector2(left, min.y + (highest + 1) * cell.y));
			top.Add(new Vector2(right, min.y + (highest + 1) * cell.y));
		}

		if (bottom.Count == 0)
		{
			Vector2 max = bounds.max;
			collider.points = new Vector2[] { min, new Vector2(max.x, min.y), max, new Vector2(min.x, max.y) };
			return collider;
		}

		// Bottom edge left to right, then top edge right to left: one closed outline.
		top.Reverse();
		bottom.AddRange(top);
		collider.points = bottom.ToArray();
		return collider;
	}

	static bool IsInsideMesh(Vector2 point, Vector3[] vertices, int[] triangles)
	{
		for (int i = 0; i + 2 < triangles.Length; i += 3)
		{
			if (IsInsideTriangle(point, vertices[triangles[i]], vertices[triangles[i + 1]], vertices[triangles[i + 2]]))
				return true;
		}
		return false;
	}

	static bool IsInsideTriangle(Vector2 p, Vector2 a, Vector2 b, Vector2 c)
	{
		// A flat triangle covers nothing.
		if (Cross(b - a, c - a) == 0)
			return false;
		// The point is inside when it lies on the same side of all three edges, whatever the winding.
		float ab = Cross(b - a, p - a);
		float bc = Cross(c - b, p - b);
		float ca = Cross(a - c, p - c);
		bool hasNegative = ab < 0 || bc < 0 || ca < 0;
		bool hasPositive = ab > 0 || bc > 0 || ca > 0;
		return !(hasNegative && hasPositive);
	}

	static float Cross(Vector2 u, Vector2 v)
	{
		return u.x * v.y - u.y * v.x;
	}
}
