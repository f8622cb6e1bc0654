/*
 * Asset holding threshold values for horizontal, aiming and ducking input.
 */
using UnityEngine;

public class CharacterInputSettings : ScriptableObject
{
    public float HorizontalInputThreshold;
    public float AimInputThreshold;
    public float DuckingThreshold;


}
