/*
 * Groups inspector-assigned result-screen references, with separate win and lose buttons, alerts
 * and colors.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ResultCommonPanel
{
    public Text resultName;
    public GameObject[] winButton;
    public GameObject[] loseButton;

    public GameObject winAlert;
    public GameObject loseAlert;

    public Color winColor;
    public Color loseColor;

    /// <summary>
    /// Three star slots are preallocated; inspector data replaces this array.
    /// </summary>
    public GameObject[] starObj = new GameObject[3];
}
