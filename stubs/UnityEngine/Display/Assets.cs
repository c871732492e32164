// Stand-in for Unity's asset holders UnityEngine.Sprite, Texture, Texture2D and Material (engine not rebuilt):
// only the members the game calls. Art is not shipped: these are blank placeholders that keep their values.
// Sprite and Material keep a public parameterless constructor because Resources.Load creates placeholders by
// reflection.

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		/// <summary>A placeholder sprite stands for a 100x100 pixel picture unless given a rect.</summary>
		[SerializeField] private Rect m_Rect = new Rect(0, 0, 100, 100);
		[SerializeField] private Texture2D m_Texture;

		public Rect rect
		{
			get { return m_Rect; }
		}

		public Texture2D texture
		{
			get { return m_Texture; }
		}
	}

	public class Material : Object
	{
		[SerializeField] private Color m_Color = Color.white;

		public Material()
		{
		}

		/// <summary>A copy of source (name and colour).</summary>
		public Material(Material source)
		{
			if (source != null)
			{
				name = source.name;
				m_Color = source.m_Color;
			}
		}

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}
	}
}
