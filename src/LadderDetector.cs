// PlayerController and the ladder/grid abilities read isCheck, true while a box in front of the character
// overlaps a collider on the ladder (or grid) layers.
using UnityEngine;

public class LadderDetector : MonoBehaviour
{
    [Tooltip("Half size of the box tested around this transform")]
    public Vector3 halfExtents = new Vector3(0.3f, 0.5f, 0.3f);
    [Tooltip("Layers of the ladders (or grids) this detector looks for")]
    public LayerMask mask;
    public bool isCheck;

    private void Update()
    {
        isCheck = Physics.CheckBox(transform.position, halfExtents, Quaternion.identity, mask);
    }
}
