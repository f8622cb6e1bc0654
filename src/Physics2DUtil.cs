using UnityEngine;

/// <summary>
/// Result of MovementSegmentCollision: where both circles are at the first moment they touch.
/// </summary>
public struct MovementCollision
{
	public bool Collided;
	public Vector2 Position1;
	public Vector2 Position2;
}

public static class Physics2DUtil
{
	/// <summary>
	/// Finds the first time two circles moving along swept paths touch. A path is positions[0..count)
	/// reached at timings (fractions of the frame, rising from 0 to 1); between two points the
	/// circle moves in a straight line, before the first and after the last it stands still. Each
	/// stretch of time in which both circles move straight is tested with
	/// ContinuesCollisonDetection.
	/// </summary>
	public static MovementCollision MovementSegmentCollision(
		Vector2[] positions1, float[] timings1, int count1, float radius1,
		Vector2[] positions2, float[] timings2, int count2, float radius2)
	{
		MovementCollision result = new MovementCollision();
		if (count1 <= 0 || count2 <= 0)
			return result;

		int i = 0;
		int j = 0;
		float start = 0f;
		while (true)
		{
			// The next break point is the earliest timing of either path after start.
			float end = 1f;
			while (i < count1 && ClampTiming(timings1[i]) <= start) i++;
			while (j < count2 && ClampTiming(timings2[j]) <= start) j++;
			if (i < count1) end = Mathf.Min(end, ClampTiming(timings1[i]));
			if (j < count2) end = Mathf.Min(end, ClampTiming(timings2[j]));

			Vector2 from1 = PositionAt(positions1, timings1, count1, start, false);
			Vector2 to1 = PositionAt(positions1, timings1, count1, end, true);
			Vector2 from2 = PositionAt(positions2, timings2, count2, start, false);
			Vector2 to2 = PositionAt(positions2, timings2, count2, end, true);

			float t;
			if (ContinuesCollisonDetection(from1, from2, to1 - from1, to2 - from2, radius1, radius2, out t))
			{
				result.Collided = true;
				result.Position1 = Vector2.Lerp(from1, to1, t);
				result.Position2 = Vector2.Lerp(from2, to2, t);
				return result;
			}

			if (end >= 1f)
				return result;
			start = end;
		}
	}

	/// <summary>
	/// Two circles start at p1 and p2 and move by v1 and v2 over the time 0..1. Returns true when
	/// they touch within that time; t is then the first time of contact (0 if they already
	/// overlap at the start and are not moving apart), otherwise 1.
	/// </summary>
	public static bool ContinuesCollisonDetection(Vector2 p1, Vector2 p2, Vector2 v1, Vector2 v2, float r1, float r2, out float t)
	{
		// Relative to circle 1, circle 2 starts at d and moves by v; contact is |d + v t| = r.
		Vector2 d = p2 - p1;
		Vector2 v = v2 - v1;
		float r = r1 + r2;

		float c = d.sqrMagnitude - r * r;
		float a = v.sqrMagnitude;
		float halfB = Vector2.Dot(d, v);
		// Circles that start in contact but move apart (e.g. two bullets that have just bounced
		// off each other) do not touch again.
		if (c <= 0f && halfB <= 0f)
		{
			t = 0f;
			return true;
		}

		// Not moving towards each other: the distance only grows.
		if (a <= 0f || halfB >= 0f)
		{
			t = 1f;
			return false;
		}

		float discriminant = halfB * halfB - a * c;
		if (discriminant < 0f)
		{
			t = 1f;
			return false;
		}

		// The smaller root is the moment the distance first shrinks to r.
		t = (-halfB - Mathf.Sqrt(discriminant)) / a;
		if (t > 1f)
		{
			t = 1f;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Position on a path at a time. Where two points share one timing (a jump), fromEnd picks the
	/// later point, so a stretch ending at the jump ends before it and the next one starts after it.
	/// </summary>
	static Vector2 PositionAt(Vector2[] positions, float[] timings, int count, float time, bool fromEnd)
	{
		if (time < ClampTiming(timings[0]) || (fromEnd && time == ClampTiming(timings[0])))
			return positions[0];

		for (int k = 0; k < count - 1; k++)
		{
			float t0 = ClampTiming(timings[k]);
			float t1 = ClampTiming(timings[k + 1]);
			if (time < t1 || (fromEnd && time == t1))
			{
				if (t1 <= t0)
					return positions[k + 1];
				return Vector2.Lerp(positions[k], positions[k + 1], (time - t0) / (t1 - t0));
			}
		}
		return positions[count - 1];
	}

	/// <summary>
	/// A timing of 0/0 (a bullet that did not move) counts as the start of the frame.
	/// </summary>
	static float ClampTiming(float timing)
	{
		return float.IsNaN(timing) ? 0f : Mathf.Clamp01(timing);
	}
}
