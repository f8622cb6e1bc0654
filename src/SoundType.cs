/// <summary>
/// The value is the index in Game.Assets.SoundSettings. BulletSystem adds 2, 3 or 4 to
/// BulletvWallDestroy for a bullet against bullet hit (both bounce, one bounces, none bounces), so
/// those three follow it two places later.
/// </summary>
public enum SoundType
{
    Shot,
    EmptyShot,
    Jump,
    AmunitionPickup,
    BulletvWallDestroy,
    BulletvWallReflect,
    BulletvBulletReflect,
    BulletvBulletReflectDestroy,
    BulletvBulletDestroy,
    MenuClick,
    MenuSelect,
    MenuSwipe,
    MenuBack
}
