// Stand-ins for Unity's rendering types: scene fog/ambient/lightmap settings, renderers, materials,
// shaders and textures. They keep the values set on them; nothing is drawn, and art is blank.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3,
	}

	public sealed class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static float fogDensity = 0.01f;
		public static float fogStartDistance = 0f;
		public static float fogEndDistance = 300f;
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public sealed class LightmapData
	{
		public Texture2D lightmapFar;
		public Texture2D lightmapNear;
	}

	public sealed class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		/// <summary>Every shader name is known: the same blank shader object comes back for a name.</summary>
		public static Shader Find(string name)
		{
			Shader shader;
			if (!shaders.TryGetValue(name, out shader))
			{
				shader = new Shader();
				shader.name = name;
				shaders[name] = shader;
			}
			return shader;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Shader shader;

		/// <summary>A blank material with a blank shader.</summary>
		public Material()
		{
			shader = Shader.Find("");
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		/// <summary>A copy of source: same name, shader and colours.</summary>
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			colors = new Dictionary<string, Color>(source.colors);
		}

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }

		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f);
		}
	}

	public class Renderer : Component
	{
		Material mat;

		public bool enabled = true;
		public int sortingOrder;

		/// <summary>The renderer's material; a blank one until one is set.</summary>
		public Material material
		{
			get
			{
				if (mat == null) mat = new Material();
				return mat;
			}
			set { mat = value; }
		}
	}

	public class TrailRenderer : Renderer
	{
	}
}
