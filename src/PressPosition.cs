/*
 * Nudges a UI element by delta while it is pressed and puts it back on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PressPosition : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    Vector3 Normal;
    public Vector3 delta;
    Vector3 Pressed;

    public GameObject go;
    bool ready;

    /// <summary>
    /// The rest position is captured here and again at each press, so moves made between presses
    /// are kept.
    /// </summary>
    private void OnEnable()
    {
        if (go == null)
        {
            go = gameObject;
        }
        ready = false;
        Normal = go.GetComponent<RectTransform>().anchoredPosition3D;
        Pressed = Normal - delta;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        ready = false;
        go.GetComponent<RectTransform>().anchoredPosition3D = Normal;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The ready guard stops a repeated press from capturing the shifted position as the rest
        // one; e.g. rest (0, 10, 0) with delta (0, 5, 0) presses to (0, 5, 0).
        if (!ready)
        {
            Normal = go.GetComponent<RectTransform>().anchoredPosition3D;
            Pressed = Normal - delta;
            go.GetComponent<RectTransform>().anchoredPosition3D = Pressed;
            ready = true;
        }
    }
}
