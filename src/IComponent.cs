/// <summary>
/// Data of one aspect of an entity. The pool calls Reset when it hands a component out and Release
/// when it takes it back.
/// </summary>
public interface IComponent
{
    void Reset();
    void Release();
}
