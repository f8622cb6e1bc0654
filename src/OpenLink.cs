/*
 * Opens the URL set on this component with Application.OpenURL when Execute is called.
 */
using UnityEngine;

public class OpenLink : MonoBehaviour
{
    public string URL;

    public void Execute()
    {
        Application.OpenURL(URL);
    }
}
