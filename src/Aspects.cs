/*
 * Classifies the screen by orientation and by its long-to-short aspect ratio, and on Awake sets
 * the CanvasScaler on the same object to match width, height or both for that device class. Each
 * property getter recomputes from the current screen size on every read. ResolutionScreen relies
 * on IsPortrait running first to refresh the cached width and height.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Aspects : MonoBehaviour
{
    static bool isPortrait = true;
    private static float width;
    private static float height;

    public static bool IsPortrait
    {
        get
        {
            width = Screen.width;
            height = Screen.height;

            if (height < width)
            {
                isPortrait = false;
            }
            else
            {
                isPortrait = true;
            }

            return isPortrait;
        }
    }

    static float resolutionScreen = 1f;

    public static float ResolutionScreen
    {
        get
        {
            // Reading IsPortrait here refreshes width and height before they are divided; the
            // ratio is always long side over short side, so it is at least 1.
            if (IsPortrait)
            {
                resolutionScreen = height / width;
            }
            else
            {
                resolutionScreen = width / height;
            }
            return resolutionScreen;
        }
    }

    private static TypeOfDevice currentDevice;

    public static TypeOfDevice CurrentDevice
    {
        get
        {
            // Worked example: 1125x2436 gives 2.165, inside the first band; 1536x2048 gives 1.333,
            // inside the second; 1080x1920 gives 1.778 and falls to the default.
            if (ResolutionScreen > 2.15f && ResolutionScreen < 2.18f)
            {
                currentDevice = TypeOfDevice.iphoneX;
            }
            else if (ResolutionScreen > 1.32f && ResolutionScreen < 1.34f)
            {
                currentDevice = TypeOfDevice.ipad;
            }
            else
            {
                currentDevice = TypeOfDevice.iphone;
            }

            return currentDevice;
        }
    }

    void Awake()
    {
        if (IsPortrait)
        {
            // In portrait the tall-ratio class matches width (0) and the 1.33 class matches height
            // (1); landscape swaps them, so each class keeps matching the same physical side.
            switch (CurrentDevice)
            {
                case TypeOfDevice.ipad:
                    GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
                    break;
                case TypeOfDevice.iphone:
                    GetComponent<CanvasScaler>().matchWidthOrHeight = .5f;
                    break;
                case TypeOfDevice.iphoneX:
                    GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
                    break;
            }
        }
        else
        {
            switch (CurrentDevice)
            {
                case TypeOfDevice.ipad:
                    GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
                    break;
                case TypeOfDevice.iphone:
                    GetComponent<CanvasScaler>().matchWidthOrHeight = .5f;
                    break;
                case TypeOfDevice.iphoneX:
                    GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
                    break;
            }
        }
    }
}
