/// <summary>
/// A joined player: skin, team and input device. A class, so CharacterSelection can still change
/// the team after adding it to PlayState.PlayerSettings.
/// </summary>
public class PlayerSetting
{
    public int SkinID;
    public int TeamID;
    public Rewired.Player DevicePlayer;
}
