using System;
using UnityEngine;

/// <summary>
/// Two gates: whatever enters one comes out of the other. InverseDirection mirrors a bullet's
/// direction about the exit gate's right axis. Filled in the level's inspector, so Reset and
/// Release keep its fields.
/// </summary>
[Serializable]
public class Teleporter : IComponent
{
	public Collider2D Collider1;
	public Collider2D Collider2;
	public bool InverseDirection;

	public void Reset() { }

	public void Release() { }
}
