/*
 * Plays sound and particle effects, wrapping each in a short-lived local entity with a
 * LocalTimeScale that is placed at a point or tied to a transform. CleanEntities later queues
 * DestroyEntity events for sound entities whose source has stopped and for particle entities whose
 * systems have all stopped.
 */
using UnityEngine;
using System.Collections.Generic;

public static class EffectSystem
{
	public static void PlaySound( LevelObjects level, SoundEffectSetting sound, Vector2 position )
	{
		PlaySound (level, sound, null, position);
	}

	public static void PlaySound( LevelObjects level, SoundEffectSetting sound, Transform transform )
	{
		PlaySound (level, sound, transform, transform.position);
	}

	public static void PlaySound( LevelObjects level, SoundType type, Vector2 position )
	{
		// The SoundType value indexes SoundSettings directly, so the enum order must match that
		// list.
		var sound = Game.Assets.SoundSettings[(int)type];
		PlaySound (level, sound, null, position);
	}
	
	public static void PlaySound( LevelObjects level, SoundType type, Transform transform )
	{
		var sound = Game.Assets.SoundSettings[(int)type];
		PlaySound (level, sound, transform, transform.position);
	}

	private static void PlaySound( LevelObjects level, SoundEffectSetting sound, Transform transform, Vector2 position )
	{
		var audioSource = Game.Pool.AudioSources.Obtain();
		SoundUtil.Play (sound, audioSource);

		var soundEffect = Game.Pool.GetComponent<SoundEffect>();
		soundEffect.Source = audioSource;
		// Keeps the pitch chosen by SoundUtil.Play as the entity's baseline.
		soundEffect.DefaultPitch = audioSource.pitch;

		var localTimeScale = Game.Pool.GetComponent<LocalTimeScale>();
		// A null Transform marks a fixed-position effect; the transform overloads pass their
		// transform along with its current position.
		localTimeScale.Transform = transform;
		localTimeScale.Position = position;

		var entityID = level.GetLocalID ();
		level.Entities.AddEntity (entityID, soundEffect, localTimeScale);
	}


	public static void PlayParticle( LevelObjects level, ParticleType type,  Vector2 position )
	{
		var particleSystems = Game.Pool.GetParticleSystems (type);
		particleSystems.transform.position = position;
		for (int j = 0; j < particleSystems.Systems.Length; j++)
		{
			particleSystems.Systems [j].Play ();
		}
		
		var slomoParticle = Game.Pool.GetComponent<SlomotionParticle>();
		slomoParticle.Systems = particleSystems;
		
		var localTimeScaleParticle = Game.Pool.GetComponent<LocalTimeScale>();
		localTimeScaleParticle.Transform = null;
		localTimeScaleParticle.Position = position;

		var entityID = level.GetLocalID ();
		level.Entities.AddEntity (entityID, slomoParticle, localTimeScaleParticle);
	}
	
	public static void CleanEntities( ref List<IGameEvent> events, SoundEffectList sounds, TimeScaleParticleList particles )
	{
		// destroy sound entities
		for (int i = 0; i < sounds.Count; i++)
		{
			var soundEfect = sounds.SoundEffects[i];
			if (soundEfect.Source.isPlaying == false)
			{
				var e = Game.Pool.GetGameEvent<DestroyEntity>();
				e.ID = sounds.IDs[i];
				events.Add(e);
			}
		}

		// destroy timeScaleParticle entities
		for (int i = 0; i < particles.Count; i++)
		{
			var systems = particles.SlomotionParticles[i].Systems.Systems;
			bool isPlaying = false;
			for (int j = 0; j < systems.Length; j++)
			{
				// The entity is kept while any of its systems still plays; an empty Systems array
				// counts as stopped.
				isPlaying |= systems [j].isPlaying;
			}
			if( isPlaying == false)
			{
				var e = Game.Pool.GetGameEvent<DestroyEntity>();
				e.ID = particles.IDs[i];
				events.Add(e);
			}
		}
	}
}
