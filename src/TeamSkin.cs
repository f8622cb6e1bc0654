using UnityEngine;

/// <summary>
/// Name, colour and bullet sprite of a team.
/// </summary>
public class TeamSkin : ScriptableObject
{
    public string Name;
    public Color Color = Color.white;
    public Sprite Bullet;
}
