/*
 * Asset that holds animation clips and the names of an animator layer, state, animation and
 * parameter.
 */
using UnityEngine;

public class BaseAnimations : ScriptableObject
{
	public AnimationClip[] animationClips;
    public string animatorLayerName = string.Empty;
    public string animatorStateName = string.Empty;
    public string animationName = string.Empty;
    public string animationParameter = string.Empty;
}
