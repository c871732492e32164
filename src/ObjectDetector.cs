/*
 * Measures the obstacle ahead of the Player-tagged character on every physics step. A row of
 * downward rays is walked forward to find where the ground rises, which gives the obstacle's
 * height, its distance and the thickness of its top. A second scan of forward rays steps down from
 * that top to measure the opening under the obstacle's front face. Results stay in fields read
 * through the public properties, with -1 meaning nothing was found, and IsCheck tests for that
 * case. PlayerController also calls Check just before choosing an action, so the values describe
 * that frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObjectDetector : MonoBehaviour
{
    [Space(50)]
    [Header("-------------------")]
    [Header("Статистика:")]
    [SerializeField] private float topHeight = 0;
    [SerializeField] private float bottomHeight = 0;
    [SerializeField] private float thickness = 0;
    [SerializeField] private float distanceToObject = 0;
    [SerializeField] private float characterSpeed = 0;
    [SerializeField] private float deep = 0;
    public Character character;
    public CapsuleCollider characterCollider;
    public ObjectDetectorSettings objectDetectorSettings;
    /// <summary>
    /// First point of the latest accepted rise. Zero when no rise was found this pass.
    /// </summary>
    Vector3 topTargetPoint = Vector3.zero;
    /// <summary>
    /// Farthest column point found at or near the top, which sets where the top ends.
    /// </summary>
    Vector3 lastTopPoint = Vector3.zero;
    public RaycastHit targetHit;
    /// <summary>
    /// Set at most once per pass, so targetHit keeps the first qualifying hit.
    /// </summary>
    public bool isSaveTargetHit;
    public Vector3 shift = new Vector3(0, 0, 0);
    public Vector3 TopTargetPoint => topTargetPoint;
    public Vector3 LastTopPoint => lastTopPoint;
    public float TopHeight => topHeight;
    public float BottomHeight => bottomHeight;
    public float Thickness => thickness;
    public float Distance => distanceToObject;
    public float CharacterSpeed => characterSpeed;
    public float Deep => deep;


    /// <summary>
    /// Works on copies flattened to y = 0, so only x and z count; for example, (0,5,0) and (3,0,4)
    /// are 5 apart.
    /// </summary>
    private float GetHorizontalDistance(Vector3 pointOne, Vector3 pointTwo)
    {
        float distance = 0;

        pointOne.y = 0;
        pointTwo.y = 0;

        distance = Vector3.Distance(pointOne, pointTwo);

        return distance;
    }
    private float GetVerticalDistance(Vector3 prevCheckPoint, Vector3 currentCheckPoint)
    {
        float distance = 0;

        prevCheckPoint.y = 0;
        currentCheckPoint.y = 0;

        distance = Vector3.Distance(prevCheckPoint, currentCheckPoint);

        return distance;
    }
    /// <summary>
    /// Clamped at 0, so a point inside the collider radius reads as touching; a gap of 0.8 with
    /// radius 0.5 gives 0.3, and a gap of 0.3 gives 0.
    /// </summary>
    private float GetDistanceToObject(Vector3 pointOne, Vector3 pointTwo)
    {
        float distance = 0;

        distance = GetHorizontalDistance(pointOne, pointTwo);
        distance -= characterCollider.radius;
        if (distance < 0)
            distance = 0;

        return distance;
    }
    private void CheckingSpeedCharacter()
    {
        characterSpeed = character.rb.velocity.magnitude;
        // Speeds under 0.1 are snapped to 0, so the small jitter of a resting body reads as
        // standing still.
        if (Mathf.Abs(characterSpeed) < 0.1f)
        {
            characterSpeed = 0;
        }
    }
    /// <summary>
    /// Saves a hit only if none was saved this pass and its height is within
    /// verticalSensitivityChecker of this transform, so the target sits at foot level. Checking
    /// resets the flag before its loop.
    /// </summary>
    private void GetAndSaveTargetHit(RaycastHit hitInfo)
    {
        if (isSaveTargetHit)
            return;
        
        float dist = GetVerticalDistance(hitInfo.point, transform.position);
        if (Mathf.Abs(hitInfo.point.y - transform.position.y) < objectDetectorSettings.verticalSensitivityChecker)
        {
            targetHit = hitInfo;
            isSaveTargetHit = true;
        }
        else
        {
            isSaveTargetHit = false;
        }
    }
    private void Checking()
    {
        RaycastHit hit = new RaycastHit();
        RaycastHit prevHit = new RaycastHit();
        Vector3 currentCheckHeight = transform.position;
        Vector3 prevCheckHeight = transform.position;
        Vector3 offsetHit = transform.position + shift;
        offsetHit.y += objectDetectorSettings.checkingHeight;
        List<float> heights = new List<float>();
        // Forward step between ray columns; for example, a checkingDistance of 3 with countHits of
        // 10 moves the origin 0.3 each iteration.
        float distance = objectDetectorSettings.checkingDistance / objectDetectorSettings.countHits;
        // Everything is reset here, so no result carries over from the previous pass.
        isSaveTargetHit = false;
        Vector3 lastTarget = transform.position;
        lastTopPoint = Vector3.zero;
        topTargetPoint = Vector3.zero;

        // deep is measured from half a unit above the pivot, down to 100 units. When nothing is
        // hit, it keeps its previous value.
        if (Physics.Raycast(new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), 
                -transform.up, out hit, 100, objectDetectorSettings.targetLayers))
        {
            deep = hit.distance;
        }

        for (int i = 0; i < objectDetectorSettings.countHits; i++)
        {   
            List<RaycastHit> hits = new List<RaycastHit>();

            if (Physics.Raycast(offsetHit, -transform.up, out hit, objectDetectorSettings.lengthVerticalRayCast,
                    objectDetectorSettings.targetLayers))
            {
                Debug.DrawLine(offsetHit, hit.point);
                hits.Add(hit);

                // The side rays, 0.1 to either side, are cast only after the centre ray hits, so a
                // column whose centre misses contributes nothing.
                if (Physics.Raycast(offsetHit + transform.right * 0.1f, -transform.up, out hit, objectDetectorSettings.lengthVerticalRayCast, 
                        objectDetectorSettings.targetLayers))
                {
                    hits.Add(hit);
                }

                if (Physics.Raycast(offsetHit - transform.right * 0.1f, -transform.up, out hit, objectDetectorSettings.lengthVerticalRayCast, 
                        objectDetectorSettings.targetLayers))
                {
                    hits.Add(hit);
                }
                
                // Picks the highest of the up to three hits.
                float maxHeight = float.MinValue;
                int maxHeightIndex = 0;
                for (int j = 0; j < hits.Count; j++)
                {
                    if (hits[j].point.y > maxHeight)
                    {
                        maxHeight = hits[j].point.y;
                        maxHeightIndex = j;
                    }
                } 
                    
                // prevCheckHeight starts at the character's own position, so the first column
                // counts as a rise when its hit is higher than the feet by more than the
                // sensitivity.
                prevCheckHeight = currentCheckHeight;
                currentCheckHeight = hits[maxHeightIndex].point;

                float distanceHorizon = GetHorizontalDistance(lastTarget, currentCheckHeight);

                // A rise is accepted only if it goes up by more than verticalSensitivityChecker.
                // It must also lie within distanceCheckBetweenPoints of the last accepted rise, or
                // come when none has been accepted yet (lastTarget still at the character). This
                // chains the steps of one obstacle and ignores a separate one further on.
                if (currentCheckHeight.y > prevCheckHeight.y && Mathf.Abs(prevCheckHeight.y - currentCheckHeight.y) > objectDetectorSettings.verticalSensitivityChecker)
                {
                    if (distanceHorizon < objectDetectorSettings.distanceCheckBetweenPoints ||
                        Vector3.Distance(lastTarget, transform.position) < 0.1f)
                    {
                        lastTarget = hits[maxHeightIndex].point;
                        // Height of the rise above the character's pivot; topHeight later takes
                        // the largest of these.
                        heights.Add(Mathf.Abs(transform.position.y - maxHeight));
                        topTargetPoint = lastTarget;

                        // prevHit is the hit chosen at the previous step, so the saved target is
                        // just before the rise.
                        GetAndSaveTargetHit(prevHit);
                    }
                }
                
                // Each column that is level with or above the current top moves lastTopPoint
                // forward, so after the loop it marks the far end used for thickness.
                if (currentCheckHeight.y > topTargetPoint.y || 
                    Mathf.Abs(currentCheckHeight.y - topTargetPoint.y) < objectDetectorSettings.thicknessSensitivityChecker)
                {
                    lastTopPoint = currentCheckHeight;
                }
                
                // Updated only for columns that hit, so a missing column leaves the previous hit
                // in place.
                prevHit = hits[maxHeightIndex];
            }

            // The origin advances whether or not the column hit.
            offsetHit += transform.forward * distance;
        }

        if (heights.Count > 0)
        {
            topHeight = heights.Max();

            // Distance to the last accepted rise, less the collider radius.
            distanceToObject = GetDistanceToObject(transform.position, lastTarget);

            thickness = GetHorizontalDistance(topTargetPoint, lastTopPoint);

            // When no rise passed the foot-level test, a target is built under topTargetPoint at
            // the character's height. Only its point is set; the other RaycastHit fields keep what
            // targetHit held.
            if (!isSaveTargetHit)
            {
                Vector3 offset = new Vector3(topTargetPoint.x, transform.position.y, topTargetPoint.z);
                targetHit.point = offset;
                isSaveTargetHit = true;
            }
             
            CheckingLowerHeight(lastTarget);
        }
        else
        {
            // All four set to -1 is exactly the pattern IsCheck treats as nothing ahead; deep is
            // left as measured.
            topHeight = -1;
            bottomHeight = -1;
            distanceToObject = -1;
            thickness = -1;
        }
    }
    /// <summary>
    /// Walks down the front face from the last rise's height in steps of
    /// sensitivityChecksLowerHeight, casting forward at each step. At the first miss, it casts down
    /// from just before the last face hit and stores that drop as bottomHeight. The result is -1 if
    /// the very first forward ray misses, if the downward ray finds nothing, if no miss occurs
    /// within countHits steps, or if the scan drops below the pivot.
    /// </summary>
    private void CheckingLowerHeight(Vector3 lastTarget)
    {
        RaycastHit hit;
        Vector3 offsetHit = transform.position;
        offsetHit.y = lastTarget.y;

        Vector3 lastPoint = Vector3.zero;
        bottomHeight = -1;
        
        for (int i = 0; i < objectDetectorSettings.countHits; i++)
        {
            offsetHit.y -= objectDetectorSettings.sensitivityChecksLowerHeight;

            // For example, with the top 1.2 above the pivot and a step of 0.5, origins at 0.7 and
            // 0.2 are tried, and the next one at -0.3 ends the scan.
            if (offsetHit.y < transform.position.y)
            {
                bottomHeight = -1;
                return;
            }
            
            if (Physics.Raycast(offsetHit, transform.forward, out hit, objectDetectorSettings.checkingDistance,
                    objectDetectorSettings.targetLayers))
            {
                Debug.DrawLine(offsetHit, hit.point, Color.green);
                lastPoint = hit.point;
            }
            else
            {
                if (i > 0 && Physics.Raycast(lastPoint - transform.forward * 0.1f, -transform.up, out hit,
                    objectDetectorSettings.lengthVerticalRayCast, objectDetectorSettings.targetLayers))
                {
                    Debug.DrawLine(lastPoint - transform.forward * 0.1f, hit.point, Color.green);
                    bottomHeight = Mathf.Abs(lastPoint.y - hit.point.y);
                }
                
                return;
            }
        }
    }
    /// <summary>
    /// Only a character tagged Player is measured; for any other tag the fields keep their last
    /// values.
    /// </summary>
    public void Check()
    {
        if (character.gameObject.tag == "Player")
        {
            Checking();
            CheckingSpeedCharacter();
        }
    }
    private void FixedUpdate()
    {
        Check();
    }
    /// <summary>
    /// Green marks the saved target, red the start of the top and blue the far end of the top.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(targetHit.point, 0.1f);
        
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(topTargetPoint, 0.1f);

        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(lastTopPoint, 0.1f);
    }
    /// <summary>
    /// Returns false only when all four results are -1 within 0.01, which the no-obstacle branch of
    /// Checking leaves. Any measured obstacle gives a topHeight of 0 or more, and so true.
    /// </summary>
    public bool IsCheck()
    {
        // Если мы выходим за границы трассы, автоматом перехаживает.
        // Чтобы при ошибке не перехаживало, делаем проверку.
        if (Math.Abs(topHeight + 1) < 0.01f &&
            Math.Abs(bottomHeight + 1) < 0.01f &&
            Math.Abs(thickness + 1) < 0.01f &&
            Math.Abs(distanceToObject + 1) < 0.01f)
            return false;

        return true;
    }
}
