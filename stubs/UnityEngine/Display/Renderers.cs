// Stand-in for Unity's UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer and ParticleSystem (engine not
// rebuilt): only the members the game calls. Nothing is rendered; the material and play state are kept.

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] private Material m_SharedMaterial;
		private bool m_Instanced;

		public Material sharedMaterial
		{
			get { return m_SharedMaterial; }
			set { m_SharedMaterial = value; m_Instanced = false; }
		}

		/// <summary>As in Unity: reading gives this renderer its own copy of the shared material (once).</summary>
		public Material material
		{
			get
			{
				if (!m_Instanced)
				{
					m_SharedMaterial = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material();
					m_Instanced = true;
				}
				return m_SharedMaterial;
			}
			set
			{
				m_SharedMaterial = value;
				m_Instanced = true;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class ParticleSystem : Component
	{
		private bool m_Playing;

		/// <summary>True from Play until Stop (the emitters are taken as looping).</summary>
		public bool isPlaying
		{
			get { return m_Playing; }
		}

		public void Play()
		{
			m_Playing = true;
		}

		public void Stop()
		{
			m_Playing = false;
		}
	}
}
