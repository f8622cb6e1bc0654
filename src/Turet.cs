/// <summary>
/// NextShot is the local time of the turret's next shot.
/// </summary>
public class Turet : IComponent
{
    public TuretReference Reference;
    public float NextShot;

    public void Reset()
    {
        NextShot = 0;
    }

    public void Release()
    {
        Reference = null;
    }
}
