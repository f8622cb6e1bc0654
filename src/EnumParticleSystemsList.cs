/*
 * Closes the generic EnumList over ParticleSystems as a concrete serializable class with no added
 * members.
 */
using System;

[Serializable]
public class EnumParticleSystemsList : EnumList<ParticleSystems>
{ }
