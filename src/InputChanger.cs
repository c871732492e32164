/*
 * Declares a component whose only member is an empty Start method.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputChanger : MonoBehaviour
{
    void Start()
    {
    }
}
