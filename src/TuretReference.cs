/*
 * Holds a start delay and a shot interval that defaults to one.
 */
using UnityEngine;

public class TuretReference : MonoBehaviour
{
    public float StartDelay;

    public float ShotInterval = 1f;
}
