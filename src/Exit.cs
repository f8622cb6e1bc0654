/*
 * Quits the running application when Execute is called.
 */
using UnityEngine;

public class Exit : MonoBehaviour
{
    public void Execute()
    {
        Application.Quit();
    }
}
