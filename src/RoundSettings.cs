/*
 * Asset of round options: automatic camera, kill caps and restart flag.
 */
using UnityEngine;

public class RoundSettings : ScriptableObject
{
    public bool AutoCam;
    public int PlayerKillCap;
    public int TeamKillCap;
    public bool RestartOnKill;
}
