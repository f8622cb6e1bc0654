/*
 * Component tying an ammunition pickup to its scene reference and respawn timing; Release switches
 * the pickup back on.
 */
using UnityEngine;
// Amunition respawnable

public class RespawnableAmunition : IComponent
{
    public AmunitionReference Reference;
    public float RespawnTime;
    public float NextSpawnTime;

    public void Reset()
    {
        NextSpawnTime = float.MaxValue;
    }
    public void Release()
    {
        Reference.EnableAmunition(true);
    }
}
