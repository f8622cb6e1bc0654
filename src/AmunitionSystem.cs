/*
 * Each frame, updates every ammunition pickup's respawn fill, queues an enable event once its
 * spawn time passes, and queues a pickup event for a touching player whose shots are not maxed
 * out.
 */
using UnityEngine;

public static class AmunitionSystem
{
	public static void UpdateAmunitionCollection(ref System.Collections.Generic.List<IGameEvent> events, RespawnableAmunitionList amunitions, PlayerHitboxShotList players)
	{
		for (int i = 0; i < amunitions.Count; i++)
		{
			RespawnableAmunition currentAmunition = amunitions.RespawnableAmunitions[i];
			AmunitionReference reference = currentAmunition.Reference;
			// The fill rises toward 1 as respawn nears: RespawnTime 10 with 4 seconds left gives 1
			// - 0.4 = 0.6.
			reference.RespawnCountDown.fillAmount = 1 - Mathf.Clamp01((currentAmunition.NextSpawnTime - Time.time) / currentAmunition.RespawnTime);
			if (currentAmunition.NextSpawnTime < Time.time)
			{
				EnableAmunition enableEvent = Game.Pool.GetGameEvent<EnableAmunition>();
				enableEvent.AmunitionID = amunitions.IDs[i];
				events.Add(enableEvent);
				// Pushing the spawn time to float.MaxValue stops the enable event from being
				// queued again on later frames.
				currentAmunition.NextSpawnTime = float.MaxValue;
			}
			for (int j = 0; j < players.Count; j++)
			{
				if (reference.myCollider.IsTouching(players.PlayerHitboxes[j].SimpleTrigger))
				{
					Shots shots = players.Shotses[j];
					if (!shots.MaxedOut())
					{
						PlayerPickupAmunition pickupEvent = Game.Pool.GetGameEvent<PlayerPickupAmunition>();
						pickupEvent.AmunitionID = amunitions.IDs[i];
						pickupEvent.PlayerID = players.IDs[j];
						events.Add(pickupEvent);
					}
					// Only the first touching player is considered, even when that player cannot
					// pick up.
					break;
				}
			}
		}
	}
}
