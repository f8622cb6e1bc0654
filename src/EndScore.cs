using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the round-end ranking; it slides from StartPosition to EndPosition.
/// </summary>
public class EndScore : MonoBehaviour
{
    public Image PlayerHead;
    public Image Crown;
    public Text Rank;
    public Image[] KilledHeads;

    public Vector2 StartPosition;
    public Vector2 EndPosition;
}
