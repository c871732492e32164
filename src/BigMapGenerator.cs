/*
 * Shows a pooled UI marker over each world checkpoint. StartGenerateLevel finds the object tagged
 * "Player" and builds one marker for every active checkpoint reported by ModelManager.
 * AddCheckPointTranform and RemoveCheckPointTranform keep that list in step as checkpoints appear
 * and go. On each call, MapUpdate places every marker at the screen position 3 units above its
 * checkpoint and hides markers that are off screen or behind the camera. It also scales each
 * marker by how far its checkpoint is from the player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MapPanelInfo
{
    public GameObject map;
    public MapPool mapPool;
    public GameObject targetPointPrefab;
}

[System.Serializable]
public class MapGenerator
{
    public Transform globalPoint;
    public RectTransform localPoint;
}

public class BigMapGenerator : MonoBehaviour
{

    public MapPanelInfo mapPanelInfo;

    /// <summary>
    /// Pairs each world checkpoint with its on-screen marker; removing an entry also returns its
    /// marker to the pool.
    /// </summary>
    readonly List<MapGenerator> checkPoints = new List<MapGenerator>();

    Transform player;

    /// <summary>
    /// x is the distance below which a marker shrinks to nothing, and y is the distance beyond
    /// which it shows at full size.
    /// </summary>
    Vector2 boundDistance = new Vector2(15, 20);

    public void StartGenerateLevel()
    {
        player = GameObject.FindWithTag("Player").transform;

        checkPoints.Clear();

        for (int i = 0; i < ModelManager.instance.activeCheckPoints().Count; i++)
        {
            MapGenerator temp = new MapGenerator()
            {
                globalPoint = ModelManager.instance.activeCheckPoints()[i],
                localPoint = LocalCheckPoint(),
            };
            checkPoints.Add(temp);
        }
    }

    public void RemoveCheckPointTranform(Transform trans)
    {
        for (int i = 0; i < checkPoints.Count; i++)
        {
            // Matches by reference and removes only the first match, returning its marker through
            // DestroyBar.
            if (checkPoints[i].globalPoint == trans)
            {
                mapPanelInfo.mapPool.DestroyBar(checkPoints[i].localPoint.gameObject);
                checkPoints.RemoveAt(i);
                return;
            }
        }
    }

    public void AddCheckPointTranform(Transform trans)
    {
        MapGenerator temp = new MapGenerator();
        temp.globalPoint = trans;
        temp.localPoint = LocalCheckPoint();
        checkPoints.Add(temp);
    }


    RectTransform LocalCheckPoint()
    {
        GameObject checkPoint = mapPanelInfo.mapPool.GetPoolElement(mapPanelInfo.targetPointPrefab, 0);
        // The scale is reset because a reused pool element may still have the zero scale that
        // MapUpdate gives to nearby checkpoints.
        checkPoint.transform.localScale = Vector3.one;
        return checkPoint.GetComponent<RectTransform>();
    }
    
    public void MapUpdate()
    {
        for (int i = 0; i < checkPoints.Count; i++)
        {
            Vector3 temp = Camera.main.WorldToViewportPoint(checkPoints[i].globalPoint.position + Vector3.up * 3f);

            // A positive z means the point is in front of the camera; x and y must both lie
            // strictly between 0 and 1 to be on screen.
            if (temp.z > 0 && (temp.x > 0 && temp.x < 1 || temp.x > 0 && temp.x < 1) && (temp.y > 0 && temp.y < 1))
            {
                checkPoints[i].localPoint.gameObject.SetActive(true);

                Vector3 temp1 = RectTransformUtility.WorldToScreenPoint(Camera.main, checkPoints[i].globalPoint.position+Vector3.up*3f);
                checkPoints[i].localPoint.gameObject.GetComponent<RectTransform>().position = temp1;


                // For example, a checkpoint 25 units away shows at full size and one 10 units away
                // is hidden by a zero scale. Without a player the scale is left as it was.
                if (player != null && Vector3.Distance(checkPoints[i].globalPoint.position, player.position) > boundDistance.y)
                {
                    checkPoints[i].localPoint.localScale = Vector3.one;
                }
                else if (player != null && Vector3.Distance(checkPoints[i].globalPoint.position, player.position) < boundDistance.x)
                {
                    checkPoints[i].localPoint.localScale = Vector3.zero;
                }
                else if (player != null)
                {
                    // Between the bounds the scale grows with distance, for example 17.5 / 20 =
                    // 0.875.
                    checkPoints[i].localPoint.localScale = Vector3.one * Vector3.Distance(checkPoints[i].globalPoint.position, player.position) / boundDistance.y;
                }

            }
            else
            {
                checkPoints[i].localPoint.gameObject.SetActive(false);
            }
        }
    }


    

}
