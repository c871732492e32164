/*
 * Drives hand and head IK on this Animator. Both hand goals are placed 0.3 units left and right of
 * a separate helper transform, along this object's right axis, and their weights ease toward
 * target values on each IK pass. OnEnable creates the helper and OnDisable destroys it, so each
 * enable cycle gets a new one. Turning ikActive off drops the weights to zero at once instead of
 * easing them.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class IKControl : MonoBehaviour
{

    protected Animator animator;

    private Transform _transform;

    private Vector3 rightHandPos;
    private Vector3 leftHandPos;

    [HideInInspector]
    public Transform HandsPositionObject;

    public bool ikActive = true;

    private Vector3 lookPos;
    private bool isLook;

    /// <summary>
    /// Lerp rate: at 60 fps the factor is about 0.05, closing roughly 5% of the gap each frame.
    /// </summary>
    private float smoothBooster = 3;

    private bool NeedIK;

    /// <summary>
    /// Target hand and head weights, set to 0 by Init; the Current fields ease toward them and are
    /// the values the Animator receives.
    /// </summary>
    private float Smooth;
    private float CurrentSmooth;

    private float HeadSmooth;
    private float CurrentHeadSmooth;


    private void InitIdentification()
    {

    }

    void Subscribe()
    {
    }
    void UnSubscribe()
    {
    }

    void OnEnable()
    {
        Subscribe();
        Init();
    }

    void OnDisable()
    {
        UnSubscribe();
        if (HandsPositionObject)
        {
            Destroy(HandsPositionObject.gameObject);
        }
    }

    void Init()
    {
        Smooth = 0;
        HeadSmooth = 0;
        animator = GetComponent<Animator>();
        _transform = transform;
        // The helper has to exist before OnAnimatorIK runs, because that method reads its position
        // on every pass.
        InitHandsPositionObject();
        InitIdentification();
    }

    void InitHandsPositionObject()
    {
        // The helper is created unparented, so it does not follow this object's movement; OnDisable
        // destroys it.
        HandsPositionObject = new GameObject().transform;
        HandsPositionObject.parent = null;
        HandsPositionObject.name = "HandsPosition_" + transform.name;
    }

    void OnAnimatorIK()
    {
        CurrentSmooth = Mathf.Lerp(CurrentSmooth, Smooth, Time.deltaTime * smoothBooster);
        CurrentHeadSmooth = Mathf.Lerp(CurrentHeadSmooth, HeadSmooth, Time.deltaTime * smoothBooster);

        // This puts the hands 0.6 units apart, centred on the helper.
        leftHandPos = HandsPositionObject.position - (_transform.right * 0.3f);
        rightHandPos = HandsPositionObject.position + (_transform.right * 0.3f);

		if (animator)
        {
            if (ikActive)
            {

                animator.SetLookAtWeight(CurrentHeadSmooth);
                animator.SetLookAtPosition(lookPos);

                animator.SetIKPositionWeight(AvatarIKGoal.RightHand, CurrentSmooth);
                animator.SetIKPosition(AvatarIKGoal.RightHand, rightHandPos);

                animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, CurrentSmooth);
                animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandPos);
       
    }
            else
            {
                // The smoothed Current values are kept, so turning IK back on resumes easing from
                // them.
                animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
                animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0);
                animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0);
                animator.SetLookAtWeight(0);

            }
        }
    }


}
