// Stand-in for Unity's UnityEngine.Camera and RectTransformUtility (engine not rebuilt): only the members the
// game calls. Projection is a plain pinhole (or orthographic) projection from the camera's transform, its
// fieldOfView (vertical, degrees) and the screen's aspect; nothing is rendered.

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] private float m_FieldOfView = 60f;
		[SerializeField] private bool m_Orthographic = false;
		[SerializeField] private float m_OrthographicSize = 5f;

		public float fieldOfView
		{
			get { return m_FieldOfView; }
			set { m_FieldOfView = value; }
		}

		public bool orthographic
		{
			get { return m_Orthographic; }
			set { m_Orthographic = value; }
		}

		public float orthographicSize
		{
			get { return m_OrthographicSize; }
			set { m_OrthographicSize = value; }
		}

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		/// <summary>The first enabled camera, on an active object, tagged "MainCamera"; null if none.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHook.AllObjects)
				{
					if (go == null || !go.activeInHierarchy || !go.CompareTag("MainCamera"))
						continue;
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled)
						return cam;
				}
				return null;
			}
		}

		/// <summary>x, y in 0..1 across the view (0,0 bottom left); z = distance in front of the camera in world units.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			// Camera space ignores the transform's scale, as in Unity.
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight;
			if (m_Orthographic)
				halfHeight = m_OrthographicSize;
			else
				halfHeight = Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
			float halfWidth = halfHeight * aspect;
			float x = 0.5f + local.x / (2f * halfWidth);
			float y = 0.5f + local.y / (2f * halfHeight);
			return new Vector3(x, y, local.z);
		}

		/// <summary>Pixels (0,0 bottom left); z = distance in front of the camera in world units.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}
	}

	public static class RectTransformUtility
	{
		/// <summary>Screen pixels of a world point through cam; with no camera, the point's x and y (screen-space overlay).</summary>
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null)
				return new Vector2(worldPoint.x, worldPoint.y);
			Vector3 s = cam.WorldToScreenPoint(worldPoint);
			return new Vector2(s.x, s.y);
		}
	}
}
