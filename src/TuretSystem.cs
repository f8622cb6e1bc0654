/*
 * Emits a bullet-shoot event for each turret whose local time has passed its next scheduled shot.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TuretSystem
{
    public static void UpdateShooting(ref List<IGameEvent> events, TuretTimeList turets)
    {
        for (var i = 0; i < turets.Count; i++)
        {
            var turet = turets.Turets[i];
            var scale = turets.LocalTimeScales[i];
            if (scale.Time > turet.NextShot)
            {
                // NextShot advances from its old value, not from the current time, so the schedule
                // does not drift; each turret fires at most one shot per call.
                turet.NextShot = turet.NextShot + turet.Reference.ShotInterval;

                var shot = Game.Pool.GetGameEvent<BulletShootEvent>();
                shot.ShooterID = -1;
                shot.Position = turet.Reference.transform.position;
                shot.Direction = turet.Reference.transform.up;
                events.Add(shot);
            }
        }
    }
}
