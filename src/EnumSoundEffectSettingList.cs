/*
 * Concrete, serializable EnumList of SoundEffectSetting, usable as a field type.
 */
using UnityEngine;
using System;

[Serializable]
public class EnumSoundEffectSettingList : EnumList<SoundEffectSetting> { }
