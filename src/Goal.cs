using System;
using UnityEngine;

/// <summary>
/// A goal of the handball mode; GoalCount counts the balls that hit it. Filled in the level's
/// inspector, so only the count is reset.
/// </summary>
[Serializable]
public class Goal : IComponent
{
	public Collider2D Collider;
	[HideInInspector]
	public int GoalCount;

	public void Reset()
	{
		GoalCount = 0;
	}

	/// <summary>
	/// The same inspector object is added again when a level object set is rebuilt from the same
	/// references, so it leaves with no goals counted.
	/// </summary>
	public void Release()
	{
		GoalCount = 0;
	}
}
