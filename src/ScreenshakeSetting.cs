/*
 * Shake values that CameraSystem.ApplyScreenshake passes to DOTween's DOShakePosition.
 */
using UnityEngine;

public class ScreenshakeSetting : ScriptableObject
{
    public float Duration;
    public Vector3 Strength;
    public int Vibrato;
    public float Randomness;
}
