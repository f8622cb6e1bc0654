/*
 * Shows load progress t, expected from 0 to 1, as a floored percent text and a bar scaled along x;
 * for example, 0.456 shows 45.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingUI : MonoBehaviour
{
    public Text LoadingPercentage;
    public RectTransform ProgressBar;

    public void SetPercentage(float t)
    {
        LoadingPercentage.text = Mathf.FloorToInt(t * 100f).ToString();
        ProgressBar.localScale = new Vector3(t, 1f, 1f);
    }
}
