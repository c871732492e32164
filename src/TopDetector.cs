/*
 * Each frame tests a box against mask and exposes the result as IsCheck. The box is centred on the
 * head bone plus offset and stays axis-aligned whatever the rotation. OnDrawGizmos draws the same
 * box.
 */
using UnityEngine;

public class TopDetector : MonoBehaviour
{
    [SerializeField] protected Transform boneHead;
    public Vector3 offset;
    public Vector3 halfExtents;
    [SerializeField] protected LayerMask mask;
    [SerializeField] protected bool isCheck;
    public bool IsCheck => isCheck;

    private void Update()
    {
        if (Physics.CheckBox(boneHead.position + offset, halfExtents, Quaternion.identity, mask))
        {
            isCheck = true;
        }
        else
        {
            isCheck = false;
        }
    }

    private void OnDrawGizmos() 
    {
        Gizmos.color = Color.green;
        // DrawCube takes a full size: twice the half extents tested.
        Gizmos.DrawCube(boneHead.position + offset, halfExtents * 2);
    }
}
