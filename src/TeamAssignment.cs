using System;
using UnityEngine;

/// <summary>
/// A zone that moves the players touching it into TeamID. Filled in the level's inspector, so
/// Reset and Release keep its fields.
/// </summary>
[Serializable]
public class TeamAssignment : IComponent
{
	public BoxCollider2D Collider;
	public int TeamID;

	public void Reset() { }

	public void Release() { }
}
