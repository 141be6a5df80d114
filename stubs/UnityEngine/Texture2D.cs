// Stands in for UnityEngine.Texture2D: holds its size and pixels; no rendering (plain stand-in, engine).
namespace UnityEngine
{
	public class Texture2D : Object
	{
		Color[] _pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			_pixels = new Color[width * height];
		}

		public int width { get; private set; }
		public int height { get; private set; }

		public void SetPixel(int x, int y, Color color)
		{
			_pixels[y * width + x] = color;
		}

		// Nothing is drawn, so the screen reads back as black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = destY; y < height && y - destY < source.height; y++)
				for (int x = destX; x < width && x - destX < source.width; x++)
					_pixels[y * width + x] = Color.black;
		}

		/// <summary>
		/// Empty in this stub; Unity's Apply uploads the set pixels to the GPU.
		/// </summary>
		public void Apply(bool updateMipmaps = true)
		{
		}
	}
}
