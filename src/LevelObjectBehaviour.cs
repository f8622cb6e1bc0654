/*
 * Plain data class holding AmunitionRespawnTime and a CountdownColor.
 */
using UnityEngine;

public class LevelObjectBehaviour
{
	public float AmunitionRespawnTime;
	public Color CountdownColor;
}
