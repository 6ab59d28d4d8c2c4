// Stand-in for the game engine (UnityEngine): renderers, materials, textures, lights, render settings, projectors, text meshes and particle emitters; not the engine's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		/// <summary>
		/// Unity builds a material from a shader or from another material. This bare constructor
		/// needs neither and starts with only a white _Color.
		/// </summary>
		public Material()
		{
			colors["_Color"] = Color.white;
		}

		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}

		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : Color.black;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			textures[propertyName] = texture;
		}

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}
	}

	public class Renderer : Component
	{
		// A copy of a renderer shares its original's material until it first asks for it.
		Material shared = new Material();
		int materialOf;

		public bool enabled { get; set; } = true;

		public Material material
		{
			get
			{
				if (materialOf != instanceId)
				{
					shared = new Material(shared);
					materialOf = instanceId;
				}
				return shared;
			}
		}
	}

	public class Light : Behaviour
	{
		public float range = 10;
		public float intensity = 1;
		public Color color = Color.white;
	}

	public static class RenderSettings
	{
		public static Color ambientLight
		{
			get { return Peer.Current.AmbientLight; }
			set { Peer.Current.AmbientLight = value; }
		}
	}

	public class Projector : Behaviour
	{
		public int ignoreLayers;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}
}
