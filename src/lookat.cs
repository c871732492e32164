/*
 * Turns this object toward a slowly tracked position of obj, like a compass arrow, and fades the
 * arrow material in while obj exists and out once it is gone. In LookAt mode the target height
 * follows obj directly, while IgnorHeight keeps the arrow level by using its own height.
 */
using UnityEngine;

public class lookat : MonoBehaviour {

    public enum CompassState { LookAt, IgnorHeight }

    public CompassState m_CompassState = CompassState.LookAt;

    public Transform obj;

    Transform playerTransform;
    Transform thisTransform;
    Vector3 correctionVector;
    bool isView = false;

    Color tempColor;

    [SerializeField]
    Material arrowMaterial;

    // Use this for initialization
    void Start () {

        playerTransform = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        thisTransform = transform;

        if (!arrowMaterial)
        {
            // Renderer.material gives this renderer its own material instance, so the fade affects
            // only this arrow.
            arrowMaterial = GetComponentInChildren<MeshRenderer>().material;
        }

        tempColor = arrowMaterial.color;
        // obj must be set when Start runs, since its position is the first tracked point.
        correctionVector = obj.position;
	}
	
	// Update is called once per frame
	void Update () {
        if (obj)
            correctionVector = Vector3.Lerp(correctionVector, obj.position, Time.fixedDeltaTime * 0.01f);

        if (obj)
        {
            if (tempColor.a < 1)
            {
                // Alpha changes by 0.5 per second, so a full fade takes about two seconds.
                tempColor.a += Time.deltaTime * 0.5f;
                arrowMaterial.color = tempColor;
            }
        }
        else
        {
            if (tempColor.a > 0)
            {
                tempColor.a -= Time.deltaTime * 0.5f;
                arrowMaterial.color = tempColor;
            }
        }

        switch (m_CompassState)
        {
            case CompassState.LookAt:
                if (obj)
                    correctionVector.y = obj.position.y;
                break;
            case CompassState.IgnorHeight:
                correctionVector.y = thisTransform.position.y;
                break;
        }

        transform.LookAt(correctionVector);
    }
}
