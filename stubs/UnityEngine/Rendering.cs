// Stand-in for the game engine (UnityEngine): renderers, materials, textures, lights, render settings, projectors, text meshes and particle emitters; not the engine's code.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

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
		static readonly ConditionalWeakTable<Renderer, Material[]> instanced = new ConditionalWeakTable<Renderer, Material[]>();
		Material[] shared = new Material[] { new Material() };

		public bool enabled { get; set; } = true;

		public Material material
		{
			get
			{
				Material[] m = materials;
				return m.Length > 0 ? m[0] : null;
			}
			set
			{
				shared = new Material[] { value };
				instanced.AddOrUpdate(this, shared);
			}
		}

		public Material[] materials
		{
			get
			{
				Material[] mine;
				if (!instanced.TryGetValue(this, out mine) || mine != shared)
				{
					Material[] copies = new Material[shared.Length];
					for (int i = 0; i < shared.Length; i++)
					{
						copies[i] = shared[i] == null ? null : new Material(shared[i]);
					}
					shared = copies;
					instanced.AddOrUpdate(this, shared);
				}
				return (Material[])shared.Clone();
			}
			set
			{
				shared = (Material[])value.Clone();
				instanced.AddOrUpdate(this, shared);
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
