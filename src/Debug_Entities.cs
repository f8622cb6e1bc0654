/*
 * Holds a show flag, two colours and layout constants for a debug overlay.
 */
using UnityEngine;

public class Debug_Entities : MonoBehaviour
{
    public const float LINE_HEIGHT = 20;
    public const float INDENT = 20;
    public const float COLLOM_SPACE = 40;
    public const int ERROR_LINE_NUMBER = 3;
    public bool ShowDebug;

    public Color BackGroundColor;

    public Color TextColor;
}
