/*
 * On each enable, picks the canvas reference resolution from the screen's width-to-height ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasRedactor : MonoBehaviour
{
    public CanvasScaler canvasScaler;

    readonly Vector2 res4x3 = new Vector2(2048, 1536);
    readonly Vector2 res16x10 = new Vector2(1920, 1200);
    readonly Vector2 res16x9 = new Vector2(1920, 1080);
    readonly Vector2 res3x2 = new Vector2(1920, 1280);
    readonly Vector2 resX = new Vector2(2436, 1125);



    private void OnEnable()
    {
        int s_width = Screen.width;
        int s_height = Screen.height;

        Vector2 nativeRes = new Vector2(s_width, s_height);

        // Bands are checked in rising order: 2048x1536 at 1.333 falls in the first, 1920x1080 at
        // 1.778 in the fourth, 2436x1125 at 2.165 in the last, and any portrait screen (ratio
        // below 1) gets the first.
        if ((float)s_width / (float)s_height <= 1.4f)
        {
            nativeRes = res4x3;
        }
        else if ((float)s_width / (float)s_height <= 1.5f)
        {
            nativeRes = res3x2;
        }
        else if ((float)s_width / (float)s_height <= 1.6f)
        {
            nativeRes = res16x10;
        }
        else if ((float)s_width / (float)s_height <= 1.8f)
        {
            nativeRes = res16x9;
        }
        else
        {
            nativeRes = resX;
        }

        canvasScaler.referenceResolution = nativeRes;
    }
}
