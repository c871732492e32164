/*
 * Shows frames per second along with the lowest and highest values seen, sampled by a coroutine
 * and drawn in OnGUI, or shows "Pause" while the time scale is not 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleFpsCounter : MonoBehaviour
{
    /// <summary>
    /// Given as fractions of the shorter screen side: on 1920×1080, a width of 0.25 becomes 270
    /// pixels.
    /// </summary>
    public Rect InfoRect = new Rect(0.01f, 0.01f, 0.25f, 0.1f);
    public int Depth = -100;
    public float RefreshRate = 0.1f;
    public float FontSize = 32;
    public Color FontColor = Color.red;

    private Rect infoRect;
    private int count;
    private string label = string.Empty;
    private int min = int.MaxValue;
    private int max = int.MinValue;

    private GUIStyle style = new GUIStyle();


    private void Awake()
    {
        // Converted only once, so later resolution changes do not move the label.
        infoRect = ConvertRect(InfoRect);

        style.fontSize = 32;
        style.fontStyle = FontStyle.Bold;
    }

    private Rect ConvertRect(Rect relativeRect)
    {
        return new Rect(Convert(relativeRect.x), Convert(relativeRect.y), Convert(relativeRect.width), Convert(relativeRect.height));
    }

    private float Convert(float relative)
    {
        return relative * Mathf.Min(Screen.width, Screen.height);
    }

    private IEnumerator Start()
    {
        while (true)
        {
            if (Time.timeScale == 1)
            {
                yield return new WaitForSeconds(RefreshRate);

                // Rounds the last frame's rate; for example, deltaTime 0.02 gives 50. Min and max
                // cover the whole lifetime.
                count = Mathf.RoundToInt(1f / Time.deltaTime);
                min = Mathf.Min(count, min);
                max = Mathf.Max(count, max);
                label = "FPS: " + count + " (" + min + "-" + max + ")";
            }
            else
            {
                label = "Pause";
            }

            // While running, two waits pass per sample, so a new value appears every 2 ×
            // RefreshRate.
            yield return new WaitForSeconds(RefreshRate);

        }
    }

    private void OnGUI()
    {
        // GUI with a lower depth is drawn on top, so -100 places this above GUI with higher depth.
        GUI.depth = Depth;
        GUI.Label(infoRect, label, style);
    }
}
