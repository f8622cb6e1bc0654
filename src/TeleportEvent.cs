/*
 * Moves an entity from one end of a two-collider teleporter to the other, keeping its offset
 * relative to the entrance. For bullets, it also rotates the direction to match the exit.
 */
using UnityEngine;
public class TeleportEvent : IGameEvent
{
    public int TeleportableID;
    public int TeleporterID;
    public bool inverse;

    public void Execute(LevelObjects level)
    {
        Entity teleportable;
        Entity teleporter;
        // Both lookups must succeed; otherwise the failure is reported through level.EventExeption
        // with both IDs.
        if (level.GetEntity(TeleportableID, out teleportable) && level.GetEntity(TeleporterID, out teleporter))
        {
            var teleporterComp = teleporter.GetComponent<Teleporter>();
            var teleportableComp = teleportable.GetComponent<Teleportable>();

            // inverse swaps entrance and exit. Example: entrance at (0,0), exit at (10,0), same
            // rotation and scale; an entity at (0.5,1) gives local (0.5,1) and a new position of
            // (10.5,1).
            var collider1 = inverse ? teleporterComp.Collider2.transform : teleporterComp.Collider1.transform;
            var collider2 = inverse ? teleporterComp.Collider1.transform : teleporterComp.Collider2.transform;
            var localPosition = collider1.InverseTransformPoint(teleportableComp.Transform.position);
            teleportableComp.Transform.position = collider2.transform.TransformPoint(localPosition);

            teleportableComp.LastTeleporterID = TeleporterID;

            var bullet = teleportable.GetComponent<Bullet>();
            if (bullet != null)
            {
                // Direction transforms use rotation only, unlike the point transforms above, so
                // scale does not change the bullet's heading.
                var localDir = collider1.InverseTransformDirection(bullet.Direction);
                var reflectedDirection = collider2.TransformDirection(localDir);
                if (teleporterComp.InverseDirection)
                {
                    reflectedDirection = MathUtil.Reflect(reflectedDirection, collider2.right);
                }
                bullet.Direction = reflectedDirection;
            }

            var trail = teleportable.GetComponent<SlomotionTrail>();
            if (trail != null)
            {
                trail.Trail.Clear();
            }
        }
        else
        {
            level.EventExeption("teleportable with id {0} or teleporter with id {1} dont exist", TeleportableID, TeleporterID);
        }
    }

    public void PreLocalExecution(LevelObjects level)
    {
    }
}
