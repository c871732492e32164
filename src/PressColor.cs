/*
 * Tints a UI element and sets a canvas group's alpha while it is pressed, restoring both on
 * release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PressColor : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    public GameObject go;

    Image img;
    Text txt;
    RawImage tex;

    public CanvasGroup canvasGroup;

    public Color Normal = Color.white;
    public Color Pressed = new Color(1, 0.8039216f, 0, 1);

    public float NormalAlpha = 1;
    public float PressedAlpha = 0.2f;


    void Start()
    {
        // Components are looked up only when go is left empty, and the first found of Image,
        // RawImage and Text wins; with go assigned, nothing is cached and only the alpha changes.
        if (go == null)
        {
            go = gameObject;
            if (go.GetComponent<Image>() != null)
            {
                img = go.GetComponent<Image>();
            }
            else if (go.GetComponent<RawImage>() != null)
            {
                tex = go.GetComponent<RawImage>();
            }
            else if (go.GetComponent<Text>() != null)
            {
                txt = go.GetComponent<Text>();
            }
        }
    }

    /// <summary>
    /// canvasGroup must be assigned, since both handlers set its alpha unconditionally.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        ChangeColor(Normal);
        canvasGroup.alpha = NormalAlpha;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        ChangeColor(Pressed);
        canvasGroup.alpha = PressedAlpha;
    }


    /// <summary>
    /// Applies the colour to whichever single component Start cached, in the same priority order.
    /// </summary>
    void ChangeColor(Color col)
    {
        if (img != null)
        {
            img.color = col;
        }
        else if (tex != null)
        {
            tex.color = col;
        }
        else if (txt != null)
        {
            txt.color = col;
        }
    }
}
