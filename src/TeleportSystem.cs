/*
 * Teleport queues a TeleportEvent for each teleportable whose position lies in either collider of
 * a teleporter it did not last use, setting inverse when the position lies in Collider2.
 */
using UnityEngine;

public class TeleportSystem
{
	public TeleportSystem ()
	{
	}

	public static void Teleport( ref System.Collections.Generic.List<IGameEvent> events, TeleporterList teleporters, TeleportableList teleportables)
	{
		for (int i = 0; i < teleporters.Count; i++)
		{
			var teleporter = teleporters.Teleporters[i];
			int teleporterID = teleporters.IDs[i];

			for(int j = 0; j < teleportables.Count; j++)
			{
				var teleportable = teleportables.Teleportables[j];

				// LastTeleporterID prevents an immediate repeat; this loop clears it to -1 once
				// the object has left both colliders of that teleporter.
				if (teleporterID != teleportable.LastTeleporterID)
				{
					if (teleporter.Collider1.OverlapPoint (teleportable.Transform.position) || teleporter.Collider2.OverlapPoint (teleportable.Transform.position))
					{
						var e = Game.Pool.GetGameEvent<TeleportEvent> ();
						e.TeleportableID = teleportables.IDs [j];
						e.TeleporterID = teleporterID;
						e.inverse = teleporter.Collider2.OverlapPoint (teleportable.Transform.position);
						events.Add (e);
					}
				}
				else
				{
					if (!teleporter.Collider1.OverlapPoint (teleportable.Transform.position) && !teleporter.Collider2.OverlapPoint (teleportable.Transform.position))
					{
						teleportable.LastTeleporterID = -1;
					}
				}
			}
		}
	}
}
