using UnityEngine;

public static class SoundUtil
{
	/// <summary>
	/// Plays a random clip of the setting on the source, with the setting's volume and pitch.
	/// </summary>
	public static void Play(SoundEffectSetting setting, AudioSource source)
	{
		setting.Play(source);
	}
}
