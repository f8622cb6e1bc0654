using UnityEngine;

/// <summary>
/// Look of one selectable character: its prefab, animations, UI sprites and death effects.
/// </summary>
public class CharacterSkin : ScriptableObject
{
    public CharacterReferences CharacterPrefab;
    public CharacterAnimationSettings AnimationSettings;

    [Header("UI")]
    public Sprite HeadAlive;
    public Sprite HeadDead;
    public Sprite EntireBody;

    /// <summary>
    /// Team a player with this skin joins when the selection is confirmed.
    /// </summary>
    public int DefaultTeamID;

    [Header("Death")]
    public ParticleType DeathParticleType = ParticleType.None;
    public SoundEffectSetting DeathSound;
}
