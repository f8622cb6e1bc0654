/*
 * Coroutine that waits one second, then shows 3, 2, 1 and START in a text field, each for about
 * one second with its own beep, and finally hides the text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Countdown : MonoBehaviour
{
    public List<AudioClip> Beeps;
    public Text CountdownText;
    public AudioSource audioSource;

    public IEnumerator PlayCountdown()
    {
        yield return new WaitForSeconds(1f);
        CountdownText.text = string.Empty;
        CountdownText.enabled = true;
        float endWait = Time.time + 1f;

        // Countdown indicators
        for (int i = 3; i > 0; i--)
        {
            CountdownText.text = i.ToString();
            // Beeps needs at least four clips: indices 3 to 1 play with the matching number, and
            // index 0 plays with START.
            audioSource.clip = Beeps[i];
            audioSource.Play();
            
            // Polls scaled Time.time every frame, so the wait stretches or shrinks with the global
            // time scale.
            endWait = Time.time + 1f;
            while (Time.time < endWait) yield return null;
        }

        CountdownText.text = "START";
        audioSource.clip = Beeps[0];
        audioSource.Play();
        
        endWait = Time.time + 1f;
        while (Time.time < endWait) yield return null;

        CountdownText.enabled = false;
    }
}
