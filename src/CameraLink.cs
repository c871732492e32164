/*
 * Public references to follow, look-at and head transforms and a minimap camera.
 */
using UnityEngine;

public class CameraLink : MonoBehaviour
{
	public Transform follow;
	public Transform lookAt;
	public Transform head;
	public Camera miniMapCam;
}
