// Stand-in for UnityEngine's Texture, Texture2D and TextureFormat: a texture holds real pixels
// (row 0 at the bottom) and encodes them as a real PNG.
namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        internal int w, h;
        float m_mipMapBias;

        public int width { get { return w; } }
        public int height { get { return h; } }
        public float mipMapBias { get { return m_mipMapBias; } set { m_mipMapBias = value; } }
    }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;
        readonly TextureFormat m_format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            w = width; h = height; m_format = textureFormat;
            pixels = new Color[width * height];
            if (!HasAlpha) for (int i = 0; i < pixels.Length; i++) pixels[i].a = 1f;
        }

        public TextureFormat format { get { return m_format; } }

        bool HasAlpha { get { return m_format != TextureFormat.RGB24; } }

        // Coordinates outside the texture repeat it (the default wrap mode).
        public Color GetPixel(int x, int y)
        {
            if (w == 0 || h == 0) return new Color();
            return pixels[((y % h) + h) % h * w + ((x % w) + w) % w];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            if (!HasAlpha) color.a = 1f;
            pixels[y * w + x] = color;
        }

        // The pixels live on this side only, so there is nothing to upload.
        public void Apply() { }

        // Copies the screen region into the texture at (destX, destY). Nothing is drawn to the screen
        // here, so what it holds is the cleared frame: opaque black, Screen.width x Screen.height.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int x0 = (int)source.x, y0 = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = x0 + x, sy = y0 + y;
                    if (sx >= 0 && sy >= 0 && sx < Screen.width && sy < Screen.height)
                        SetPixel(destX + x, destY + y, new Color(0f, 0f, 0f, 1f));
                }
        }

        public byte[] EncodeToPNG()
        {
            return Png.Encode(w, h, (x, y) => pixels[y * w + x]);
        }
    }
}
