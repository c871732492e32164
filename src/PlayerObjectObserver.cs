/*
 * Holds references to one character's components, animator and detectors, which PlayerController,
 * the state controllers and the detectors reach through one field. aiController and the ladder and
 * grid detectors may be left null.
 */
using UnityEngine;

public class PlayerObjectObserver : MonoBehaviour
{
    public Character character;
    public Animator characterAnimator;
    public AIController aiController;
    public AnimationOverridesController animationOverridesController;
    public AnimationControllerStates animationControllerStates;
    public Detector topDetector;
    public Detector bottomDetector;
    public Detector crouchDetector;
    public Detector abyssDetector;
    public ObjectDetector objectDetector;
    public WallDetector wallDetector;
    public LadderDetector ladderDetector;
    public LadderDetector gridDetector;
    public LadderDetector roundGridDetector;
}
