/// <summary>
/// The floored z position of a wall's transform is its WallType (see WallTypeHelper); z 0 is
/// Undefined, a plain wall.
/// </summary>
public enum WallType
{
    Undefined,
    Pass,
    Bounce
}
