/*
 * Bundles inspector-assigned level-up UI references so Unity serializes them as one field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class NewLevelPanel
{
    public Slider progress;
    public Image character;
    public Text expValue;
    public Text levelValue;
    public Animator anim;
}
