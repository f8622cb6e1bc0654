/*
 * Serializable pairing of a spawn ID, -1 by default, with a transform.
 */
using System;
using UnityEngine;

[Serializable]
public class SpawnPoint
{
    public int ID = -1;
    public Transform Transform;
}
