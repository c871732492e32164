// Stand-in for Unity's Cinemachine package: only what src/VirtualCameraManager.cs calls (a virtual camera
// with Follow, LookAt and its Body stage, a CinemachineTransposer with m_FollowOffset). After every frame's
// late updates (EngineHook.LateUpdated) an enabled virtual camera places itself at Follow.position plus the
// offset turned by the target's heading (the transposer's "lock to target with world up" binding) and turns
// to look at LookAt. The virtual camera moves only its own transform.
using UnityEngine;

namespace Cinemachine
{
	public static class CinemachineCore
	{
		public enum Stage
		{
			Body,
			Aim,
			Noise,
			Finalize
		}
	}

	public abstract class CinemachineComponentBase : MonoBehaviour
	{
		public abstract CinemachineCore.Stage Stage { get; }
	}

	public class CinemachineTransposer : CinemachineComponentBase
	{
		public Vector3 m_FollowOffset = new Vector3(0f, 0f, -10f);

		public override CinemachineCore.Stage Stage
		{
			get { return CinemachineCore.Stage.Body; }
		}

		/// <summary>Where the camera goes for this target: the offset turned by the target's heading (yaw only).</summary>
		internal Vector3 CameraPosition(Transform target)
		{
			return target.position + Quaternion.Euler(0f, target.eulerAngles.y, 0f) * m_FollowOffset;
		}
	}

	public class CinemachineVirtualCamera : MonoBehaviour
	{
		[SerializeField] private Transform m_Follow;
		[SerializeField] private Transform m_LookAt;

		public Transform Follow
		{
			get { return m_Follow; }
			set { m_Follow = value; }
		}

		public Transform LookAt
		{
			get { return m_LookAt; }
			set { m_LookAt = value; }
		}

		/// <summary>The component of that stage; the Body stage is a CinemachineTransposer on this object, added when missing.</summary>
		public CinemachineComponentBase GetCinemachineComponent(CinemachineCore.Stage stage)
		{
			if (stage != CinemachineCore.Stage.Body)
			{
				return null;
			}
			CinemachineTransposer body = GetComponent<CinemachineTransposer>();
			if (body == null)
			{
				body = gameObject.AddComponent<CinemachineTransposer>();
			}
			return body;
		}

		private void OnEnable()
		{
			EngineHook.LateUpdated -= Place;
			EngineHook.LateUpdated += Place;
		}

		private void OnDisable()
		{
			EngineHook.LateUpdated -= Place;
		}

		private void OnDestroy()
		{
			EngineHook.LateUpdated -= Place;
		}

		private void Place(float dt)
		{
			if (this == null || !isActiveAndEnabled)
			{
				return;
			}
			if (m_Follow != null)
			{
				CinemachineTransposer body = GetComponent<CinemachineTransposer>();
				transform.position = body != null ? body.CameraPosition(m_Follow) : m_Follow.position;
			}
			if (m_LookAt != null)
			{
				transform.LookAt(m_LookAt.position);
			}
		}
	}
}
