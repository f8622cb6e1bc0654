/// <summary>
/// The value is the index in Game.Assets.ParticleSystems; the entry of None stays empty.
/// </summary>
public enum ParticleType
{
    None,
    Death
}
