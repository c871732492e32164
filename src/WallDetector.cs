/*
 * Measures how tall the wall in front is when Check is called. It casts forward rays from levels
 * climbing up to checkingHeight and keeps the nearest hit at each level. It then climbs while
 * successive hits stay close together in x and z. The height reached becomes TopHeight, and
 * isCheck is true when it is 2.5 or more; -1 means no wall.
 */
using System.Collections.Generic;
using UnityEngine;

public class WallDetector : MonoBehaviour
{
    [SerializeField] private float topHeight;
    public LayerMask targetLayers;
    public bool isCheck;
    public Vector3 shift = new Vector3(0, 0.3f, 0);
    /// <summary>
    /// Levels are spaced checkingHeight / countHits apart; with the defaults, 3 / 10 gives 0.3.
    /// </summary>
    public int countHits = 10;
    public float checkingHeight = 3;
    private float lengthHorizantalRayCast = 3;
    /// <summary>
    /// Largest x-z shift between successive hits still treated as the same wall face.
    /// </summary>
    public float horizontalSensitivityChecker = 0.3f;
    /// <summary>
    /// Counts consecutive levels with no hit.
    /// </summary>
    private int checkCount;
    public float TopHeight => topHeight;

    public void Check()
    {
        Checking();
    }
    
    private float GetHorizontalDistance(Vector3 pointOne, Vector3 pointTwo)
    {
        float distance = 0;

        pointOne.y = 0;
        pointTwo.y = 0;

        distance = Vector3.Distance(pointOne, pointTwo);

        return distance;
    }

    private void Checking()
    {
        RaycastHit hit = new RaycastHit();
        Vector3 startPoint = transform.position + shift;
        float distance = checkingHeight / countHits;
        List<Vector3> heights = new List<Vector3>();
        checkCount = 0;
        
        for (int i = 0; i < countHits; i++)
        {
            List<RaycastHit> hits = new List<RaycastHit>();

            if (Physics.Raycast(startPoint, transform.forward, out hit, lengthHorizantalRayCast, targetLayers))
            {
                Debug.DrawLine(startPoint, hit.point, Color.red);
                hits.Add(hit);

                // The side rays, 0.4 to either side, are cast only after the centre ray hits.
                if (Physics.Raycast(startPoint + transform.right * 0.4f, transform.forward,
                        out hit, lengthHorizantalRayCast,
                        targetLayers))
                {
                    Debug.DrawLine(startPoint + transform.right * 0.4f, hit.point, Color.white);
                    hits.Add(hit);
                }

                if (Physics.Raycast(startPoint - transform.right * 0.4f, transform.forward,
                        out hit, lengthHorizantalRayCast,
                        targetLayers))
                {
                    Debug.DrawLine(startPoint - transform.right * 0.4f, hit.point, Color.white);
                    hits.Add(hit);
                }

                // The hit nearest the character in x and z stands for this level, so a jutting
                // part wins over a recessed one.
                float minDistance = float.MaxValue;
                int minIndex = 0;
                for (int j = 0; j < hits.Count; j++)
                {
                    float dist = GetHorizontalDistance(hits[j].point, transform.position);

                    if (dist < minDistance)
                    {
                        minDistance = dist;
                        minIndex = j;
                    }
                }
                
                heights.Add(hits[minIndex].point);

                // A hit resets the miss count, so gaps of up to five levels are tolerated.
                checkCount = 0;
            }
            else
            {
                checkCount++;
                // A sixth consecutive miss ends the scan with no wall, even if lower levels hit;
                // with 0.3 spacing, that is 1.8 of height.
                if (checkCount > 5)
                {
                    isCheck = false;
                    topHeight = -1;
                    return;
                }
            }

            startPoint += transform.up * distance;
        }
        
        if (heights.Count > 0)
        {
            Vector3 prevCheckPoint = heights[0];
            float height = 0;

            // Starting from the lowest hit, each hit within horizontalSensitivityChecker of the
            // previous one sets height to its distance above the pivot, and the first jump stops
            // the count. For example, depths of 1.0, 1.05, 1.1 and then 2.0 give the height of the
            // third hit.
            for (int i = 0; i < heights.Count; i++)
            {
                float dist = GetHorizontalDistance(prevCheckPoint, heights[i]);
                
                if (dist < horizontalSensitivityChecker)
                {
                    height = Mathf.Abs(transform.position.y - heights[i].y);
                }
                else
                {
                    break;
                }
                
                prevCheckPoint = heights[i];
            }

            topHeight = height;

            // A fixed 2.5 above the pivot is the threshold for a wall.
            if (topHeight >= 2.5f)
            {
                isCheck = true;
            }
            else
            {
                isCheck = false;
            }
        }
        else 
        {
            topHeight = -1;
            isCheck = false;
        }
    }
}
