using UnityEngine;

/// <summary>
/// A box of BoundSize around Root plus RootOffset that the camera keeps in view.
/// </summary>
public class CameraTarget : IComponent
{
    public Transform Root;
    public Vector2 RootOffset;
    public Vector2 BoundSize;

    public void Reset()
    {
        RootOffset = Vector2.zero;
        BoundSize = Vector2.zero;
    }

    public void Release()
    {
        Root = null;
    }
}
