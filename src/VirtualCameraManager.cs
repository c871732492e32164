/*
 * Moves a Cinemachine virtual camera by steering its transposer's follow offset from player input.
 * LateUpdate asks IdleState whether all three input axes have stayed still for longer than
 * timeForIdle. While the player is active, ChangeOffset turns the offset with the look axis and
 * pulls the camera in when an obstacle lies behind the look-at target. Once idle, Idle orbits the
 * camera around the target. OnEnable must cache the transposer before any LateUpdate runs, and
 * originalRotation, idleRotation and idleTimer carry over between frames.
 */
using Cinemachine;
using Luminosity.IO;
using System;
using UnityEngine;

public class VirtualCameraManager : MonoBehaviour
{
    [SerializeField] CinemachineVirtualCamera cinemachineVirtualCamera;
    [SerializeField] CameraSettings cameraSettings;


    CinemachineTransposer cinemachineTransposer;

    /// <summary>
    /// Despite its name this holds the target follow offset, and its y builds up across frames from
    /// look input.
    /// </summary>
    Vector3 originalRotation;


    float idleRotation;
    float idleTimer;

    private void OnEnable() { cinemachineTransposer = cinemachineVirtualCamera.GetCinemachineComponent(CinemachineCore.Stage.Body).GetComponent<CinemachineTransposer>(); }

    private void ChangeOffset(float horizontal, float vertical, float rotation)
    {
        // LookAt Offset
        if (cinemachineVirtualCamera.LookAt != null) { cinemachineVirtualCamera.LookAt.localPosition = cameraSettings.runCameraSettings.cameraLookAt; }

        if (!DesktopManager.instance.IsMobile)
        {
            // On non-mobile devices the look axis has five times the effect.
            rotation *= 5;
        }
        Vector2 dir = new Vector2(horizontal, vertical);
        float magnitude = dir.magnitude;


        float rotY = 0;

        rotY = rotation * cameraSettings.runCameraSettings.YTurnSpeed;

        // Origin Y 
        originalRotation.x = cameraSettings.runCameraSettings.baseRotation.x;


        if (cinemachineVirtualCamera.LookAt != null)
        {

            RaycastHit hit;
            // Casts backward from the look-at target for minDistanceForObstacle on the obstacle
            // layer. On a hit, z becomes minus the hit distance plus shiftUp, clamped to boundZ.
            // For example, a hit 2 units away with a shiftUp of 0.5 gives -1.5 before clamping.
            if (Physics.Raycast(cinemachineVirtualCamera.LookAt.position, -cinemachineVirtualCamera.LookAt.forward, out hit, cameraSettings.obstacleCameraSettings.minDistanceForObstacle, cameraSettings.obstacleCameraSettings.layer))
            {
                originalRotation.z = Mathf.Clamp(-Vector3.Distance(cinemachineVirtualCamera.LookAt.position, hit.point) + cameraSettings.runCameraSettings.shiftUp, cameraSettings.runCameraSettings.boundZ.x, cameraSettings.runCameraSettings.boundZ.y);
            }
            else
            {
                originalRotation.z = cameraSettings.runCameraSettings.baseRotation.z;
            }

            // y changes only while a look-at target exists, and it stays inside boundY however
            // long the look input is held.
            originalRotation.y =
                Mathf.Clamp(originalRotation.y - rotY * Time.deltaTime,
                cameraSettings.runCameraSettings.boundY.x, cameraSettings.runCameraSettings.boundY.y);
        }


        // Easing by rotationSpeed times deltaTime moves the offset part of the way each frame; a
        // factor of 1 or more snaps it to the target.
        cinemachineTransposer.m_FollowOffset = Vector3.Lerp(cinemachineTransposer.m_FollowOffset,
                                                            originalRotation,
                                                            cameraSettings.runCameraSettings.rotationSpeed * Time.deltaTime);
        // Keeps resetting the orbit angle while the player is active, so every idle orbit starts
        // from baseAngle.
        idleRotation = cameraSettings.idleCameraSettings.baseAngle;


    }

    public void ChangeFollow(Transform target) { cinemachineVirtualCamera.Follow = target; }

    public void ChangeLookAt(Transform target) { cinemachineVirtualCamera.LookAt = target; }

    private void LateUpdate()
    {
        if (!IdleState())
        {
            ChangeOffset(InputManager.GetAxis("Horizontal", PlayerID.One),
                        InputManager.GetAxis("Vertical", PlayerID.One),
                        InputManager.GetAxis("LookVertical", PlayerID.One));
        }
        else
        {
            idleRotation += cameraSettings.idleCameraSettings.XZTurnSpeed * Time.deltaTime;
            // Idle builds its target as (x, z, y), so the sine term becomes the x offset, the
            // cosine term becomes the z offset and baseY becomes the height.
            Idle(cameraSettings.idleCameraSettings.rotationRadius * Mathf.Sin(idleRotation),
                cameraSettings.idleCameraSettings.rotationRadius * Mathf.Cos(idleRotation),
                cameraSettings.idleCameraSettings.baseY);
        }
    }
    void Idle(float x, float y, float z)
    {
        // LookAt Offset
        if (cinemachineVirtualCamera.LookAt != null) { cinemachineVirtualCamera.LookAt.localPosition = cameraSettings.idleCameraSettings.cameraLookAt; }

        cinemachineTransposer.m_FollowOffset = Vector3.Lerp(cinemachineTransposer.m_FollowOffset,
                                                            new Vector3(x, z, y),
                                                            cameraSettings.idleCameraSettings.rotationSpeed * Time.deltaTime);
    }
    bool IdleState()
    {
        // All three axes must stay under 0.1 in magnitude. Any movement resets the timer, so idle
        // needs unbroken stillness lasting longer than timeForIdle.
        if (Math.Abs(InputManager.GetAxis("Horizontal", PlayerID.One)) < 0.1f &&
            Math.Abs(InputManager.GetAxis("Vertical", PlayerID.One)) < 0.1f &&
            Math.Abs(InputManager.GetAxis("LookVertical", PlayerID.One)) < 0.1f)
        {
            idleTimer += Time.deltaTime;
            if (idleTimer > cameraSettings.idleCameraSettings.timeForIdle)
            {
                return true;
            }
        }
        else
        {
            idleTimer = 0;
        }
        return false;
    }
}
