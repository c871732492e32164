// The data asset with ObjectDetector's scan parameters (src/Resources/ObjectDetectorSettings.json).
using UnityEngine;

/// <summary>
/// A ScriptableObject, so these values live in one asset, and every detector that references it
/// sees the same numbers; editing the asset changes all of them.
/// </summary>
public class ObjectDetectorSettings : ScriptableObject
{
    [Tooltip("Height above the feet the downward probes start from")]
    public float checkingHeight = 3f;
    [Tooltip("How far ahead the scan reaches")]
    public float checkingDistance = 3f;
    [Tooltip("Number of probes over checkingDistance")]
    public int countHits = 10;
    [Tooltip("Length of each downward probe")]
    public float lengthVerticalRayCast = 5f;
    [Tooltip("Smallest rise that counts as an obstacle edge")]
    public float verticalSensitivityChecker = 0.2f;
    [Tooltip("Largest horizontal gap between two rises of the same obstacle")]
    public float distanceCheckBetweenPoints = 0.5f;
    [Tooltip("Height tolerance of the obstacle's top surface")]
    public float thicknessSensitivityChecker = 0.1f;
    [Tooltip("Vertical step of the forward probes that look for the drop behind the obstacle")]
    public float sensitivityChecksLowerHeight = 0.2f;
    /// <summary>
    /// The default 1 is a bitmask with only bit 0 set, which is Unity's Default layer.
    /// </summary>
    [Tooltip("Layers of the level geometry (not the characters)")]
    public LayerMask targetLayers = 1;
}
