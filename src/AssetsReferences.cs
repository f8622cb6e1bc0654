using UnityEngine;

/// <summary>
/// Every shared asset of the game in one place; Game.Assets points to it.
/// </summary>
public class AssetsReferences : ScriptableObject
{
	[SceneName]
	public string DefaultScene;

	[Header("Prefabs")]
	public PlayerReferences PlayerPrefab;
	public BulletReference Bullet;
	public BallReference Ball;
	public AudioSource AudioSourcePrefab;
	public IngameUI IngameUIPrefab;
	public GameObject ImpactParticle;

	// Indexed by PlayerSetting.SkinID and by team id.
	[Header("Skins")]
	public CharacterSkin[] PlayerSkins;
	public TeamSkin[] TeamSkins;

	[Header("Settings")]
	public CharacterSettings CharacterSettings;
	public GeneralAnimationSettings AnimationsSettings;
	public CameraSetting DefaultCamerSetting;
	public ScreenshakeSetting PlayerDeathScreenshake;
	public GameModifier Modifier;

	// One entry per enum value, in enum order; a particle entry may be null.
	[Header("Effects")]
	[EnumList(typeof(SoundType))]
	public EnumSoundEffectSettingList SoundSettings;
	[EnumList(typeof(ParticleType))]
	public EnumParticleSystemsList ParticleSystems;

	[Header("Music")]
	public MusicTrackSetting[] MainMenu;
	public MusicTrackSetting VictorySound;
}
