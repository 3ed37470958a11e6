// Stand-in for Unity's Material: a shader name with named colours, textures and texture offsets and scales.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(Shader shader)
		{
			this.shader = shader;
			name = string.Empty;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
			floats = new Dictionary<string, float>(source.floats);
		}

		internal override Object CloneAsset() { return new Material(this); }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		// Unset colours read as the usual shader defaults: grey half alpha for _TintColor, white otherwise.
		public Color GetColor(string property)
		{
			Color c;
			if (colors.TryGetValue(property, out c))
				return c;
			// These defaults are fixed here, whatever the shader. Unity reads the shader's own
			// default, and logs an error when the shader has no such property.
			return property == "_TintColor" ? new Color(0.5f, 0.5f, 0.5f, 0.5f) : Color.white;
		}

		public void SetColor(string property, Color value) { colors[property] = value; }

		public float GetFloat(string property)
		{
			float f;
			floats.TryGetValue(property, out f);
			// An unset float reads 0 here, not the shader's default as in Unity.
			return f;
		}

		public void SetFloat(string property, float value) { floats[property] = value; }

		public Texture GetTexture(string property)
		{
			Texture t;
			textures.TryGetValue(property, out t);
			return t;
		}

		public void SetTexture(string property, Texture value) { textures[property] = value; }

		public Vector2 GetTextureOffset(string property)
		{
			Vector2 v;
			return offsets.TryGetValue(property, out v) ? v : Vector2.zero;
		}

		public void SetTextureOffset(string property, Vector2 value) { offsets[property] = value; }

		public Vector2 GetTextureScale(string property)
		{
			Vector2 v;
			return scales.TryGetValue(property, out v) ? v : new Vector2(1f, 1f);
		}

		public void SetTextureScale(string property, Vector2 value) { scales[property] = value; }
	}
}
