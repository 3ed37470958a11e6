// Stand-in for Unity's Texture2D: a pixel buffer for SetPixel(s)/GetPixels; nothing is uploaded.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			w = width;
			h = height;
			name = string.Empty;
		}

		// Loaded textures get their (blank) buffer on first use.
		Color[] Pixels
		{
			get
			{
				if (pixels == null)
					pixels = new Color[w * h];
				return pixels;
			}
		}

		internal override Object CloneAsset()
		{
			Texture2D copy = (Texture2D)base.CloneAsset();
			if (pixels != null)
				copy.pixels = (Color[])pixels.Clone();
			return copy;
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < w && y < h)
				Pixels[y * w + x] = color;
		}

		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
			{
				for (int i = 0; i < blockWidth; i++)
					Pixels[(y + j) * w + x + i] = colors[j * blockWidth + i];
			}
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
	}
}
