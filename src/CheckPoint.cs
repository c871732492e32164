// A trigger volume of the level scene that tells ModelManager which character entered it. Needs a trigger
// collider on the same object.
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    private void OnTriggerEnter(Collider coll)
    {
        if (ModelManager.instance != null && (coll.CompareTag("Player") || coll.CompareTag("Enemy")))
        {
            ModelManager.instance.ReachCheckPoint(this, coll.gameObject);
        }
    }
}
