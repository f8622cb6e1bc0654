/*
 * Holds serializable settings for one level background, and its IComponent Reset and Release hooks
 * do nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelBackground : IComponent
{
	public Transform Target;
	[Range(0,1)]
	public float Speed;
	[HideInInspector]
	public Vector3 StartPosition;
	[HideInInspector]
	public Vector3 StartScale;

	public void Reset() { }

	public void Release() { }
}
