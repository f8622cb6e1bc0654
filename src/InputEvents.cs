/*
 * Two game events that act on a LevelObjects through entity IDs. One switches a respawnable
 * ammunition pickup back on. The other moves the pickup's shots to a player, hides the pickup and
 * schedules its respawn. Both report a missing entity through level.EventExeption instead of
 * changing anything, and neither does any work in PreLocalExecution.
 */
using UnityEngine;

public class EnableAmunition : IGameEvent
{
	public int AmunitionID;

	public void Execute(LevelObjects level)
	{
        Entity amuniEntity;
        // This expects the entity to carry a RespawnableAmunition component whose Reference is
        // set.
        if (level.GetEntity(AmunitionID, out amuniEntity))
        {
            AmunitionReference ammuniRef = amuniEntity.GetComponent<RespawnableAmunition>().Reference;
            ammuniRef.EnableAmunition(true);
        }
        else
        {
            level.EventExeption("Amunition with id {0} does not exist", AmunitionID);
        }
	}

    public void PreLocalExecution(LevelObjects level)
    {
        
    }
}

public class PlayerPickupAmunition : IGameEvent
{
    public int AmunitionID;
    public int PlayerID;
	// Adding amunition.

	public void Execute(LevelObjects level)
	{
        Entity playerEntity, amuniEntity;
        // Both lookups must succeed. If either entity is missing, neither the player nor the
        // pickup is touched.
        if (level.GetEntity(PlayerID,out playerEntity) && level.GetEntity(AmunitionID,out amuniEntity) )
        {
            Shots shotsComponent = playerEntity.GetComponent<Shots>();
            RespawnableAmunition respawnableAmmunition = amuniEntity.GetComponent<RespawnableAmunition>();
            AmunitionReference ammuniRef = respawnableAmmunition.Reference;

            // The pickup's full numberOfShots is added to ShotsLeft with no upper limit here.
            shotsComponent.ShotsLeft += ammuniRef.numberOfShots;

            ammuniRef.EnableAmunition(false);
            ammuniRef.RespawnCountDown.fillAmount = 0;
            // The respawn moment is absolute game time. For example, with Time.time 40 and
            // RespawnTime 15, NextSpawnTime becomes 55.
            respawnableAmmunition.NextSpawnTime = Time.time + respawnableAmmunition.RespawnTime;

            EffectSystem.PlaySound(level, SoundType.AmunitionPickup, ammuniRef.transform.position);
        }
        else
        {
            level.EventExeption("player entity with id {0} or amunitionEnity with id {1} does not exist", PlayerID,AmunitionID);
        }
	}

	public void PreLocalExecution(LevelObjects level)
	{
        
	}
}
