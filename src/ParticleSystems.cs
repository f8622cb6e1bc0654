using UnityEngine;

/// <summary>
/// A pooled effect made of several particle systems that play together.
/// </summary>
public class ParticleSystems : MonoBehaviour
{
    public ParticleType Type;
    public ParticleSystem[] Systems;
}
