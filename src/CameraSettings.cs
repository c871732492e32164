// A data asset (Resources/CameraSettings.json) with the follow camera's running, obstacle and idle-orbit
// settings, read by VirtualCameraManager.
using System;
using UnityEngine;

public class CameraSettings : ScriptableObject
{
	[Serializable]
	public class RunCameraSettings
	{
		/// <summary>Local position of the look-at target while running.</summary>
		public Vector3 cameraLookAt;
		/// <summary>Look input to vertical offset speed.</summary>
		public float YTurnSpeed;
		/// <summary>Follow offset: x as is, z when no obstacle is behind (y comes from the look input).</summary>
		public Vector3 baseRotation;
		/// <summary>Added to the pulled-in distance when an obstacle is behind.</summary>
		public float shiftUp;
		/// <summary>Limits (min, max) of the offset's z.</summary>
		public Vector2 boundZ;
		/// <summary>Limits (min, max) of the offset's y.</summary>
		public Vector2 boundY;
		/// <summary>Rate at which the offset moves toward its target.</summary>
		public float rotationSpeed;
	}

	[Serializable]
	public class ObstacleCameraSettings
	{
		/// <summary>Length of the ray cast backward from the look-at target.</summary>
		public float minDistanceForObstacle;
		/// <summary>Layers that count as obstacles.</summary>
		public LayerMask layer;
	}

	[Serializable]
	public class IdleCameraSettings
	{
		public Vector3 cameraLookAt;
		/// <summary>Orbit angle (radians) the idle orbit starts from.</summary>
		public float baseAngle;
		/// <summary>Orbit speed (radians per second).</summary>
		public float XZTurnSpeed;
		public float rotationRadius;
		/// <summary>Height of the offset while orbiting.</summary>
		public float baseY;
		public float rotationSpeed;
		/// <summary>Seconds without input before the orbit starts.</summary>
		public float timeForIdle;
	}

	public RunCameraSettings runCameraSettings = new RunCameraSettings();
	public ObstacleCameraSettings obstacleCameraSettings = new ObstacleCameraSettings();
	public IdleCameraSettings idleCameraSettings = new IdleCameraSettings();
}
