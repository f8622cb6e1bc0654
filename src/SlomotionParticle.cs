/// <summary>
/// Pooled particle systems that play at the entity's local time scale.
/// </summary>
public class SlomotionParticle : IComponent
{
    public ParticleSystems Systems;

    public void Reset() { }

    public void Release()
    {
        if (Systems != null)
        {
            Game.Pool.ReturnParticleSystems(Systems);
        }
        Systems = null;
    }
}
