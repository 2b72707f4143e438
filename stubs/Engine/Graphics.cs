// Stand-in for the Unity engine's textures, sprites and render textures (UnityEngine), backed by
// System.Drawing bitmaps. The screen itself is blank.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Material : Object { }

    public class Texture : Object
    {
        internal Bitmap m_Bitmap;
        public FilterMode filterMode = FilterMode.Bilinear;
        public int width { get { return m_Bitmap.Width; } }
        public int height { get { return m_Bitmap.Height; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { m_Bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb); }
        /// <summary>
        /// Ignores format and mipChain and always makes a 32-bit ARGB bitmap, whereas in Unity
        /// RGB24 gives a texture without alpha.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>Decodes PNG or JPEG bytes into this texture, taking their size.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                using (var image = Image.FromStream(new MemoryStream(data)))
                    m_Bitmap = new Bitmap(image);
                return true;
            }
            catch (ArgumentException) { return false; }
        }

        /// <summary>Copies a block of the active render texture, or of the blank screen, into this texture.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var from = RenderTexture.active != null ? RenderTexture.active.m_Bitmap : new Bitmap(Screen.width, Screen.height);
            int w = (int)source.width, h = (int)source.height;
            // Unity counts rows from the bottom, bitmaps from the top.
            int srcTop = from.Height - (int)source.y - h, dstTop = height - destY - h;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int sx = (int)source.x + x, sy = srcTop + y, dx = destX + x, dy = dstTop + y;
                    if (sx < 0 || sy < 0 || sx >= from.Width || sy >= from.Height || dx < 0 || dy < 0 || dx >= width || dy >= height) continue;
                    m_Bitmap.SetPixel(dx, dy, from.GetPixel(sx, sy));
                }
        }

        /// <summary>
        /// The empty body does nothing here, since pixels are written straight into the bitmap,
        /// whereas Unity's Apply uploads changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG() { return Encode(ImageFormat.Png); }
        public byte[] EncodeToJPG() { return Encode(ImageFormat.Jpeg); }

        byte[] Encode(ImageFormat format)
        {
            using (var ms = new MemoryStream())
            {
                m_Bitmap.Save(ms, format);
                return ms.ToArray();
            }
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (rect.x < 0 || rect.y < 0 || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
                throw new ArgumentException("Could not create sprite: the rect lies outside the texture.");
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        RenderTexture(int width, int height) { m_Bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb); }
        public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height); }
        public static void ReleaseTemporary(RenderTexture temp) { temp.m_Bitmap.Dispose(); }
    }

    public static class Graphics
    {
        /// <summary>Scales source into dest; point filtering keeps the nearest source pixel.</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (source.filterMode == FilterMode.Point || dest.filterMode == FilterMode.Point)
            {
                for (int y = 0; y < dest.height; y++)
                    for (int x = 0; x < dest.width; x++)
                        dest.m_Bitmap.SetPixel(x, y, source.m_Bitmap.GetPixel(x * source.width / dest.width, y * source.height / dest.height));
                return;
            }
            using (var g = System.Drawing.Graphics.FromImage(dest.m_Bitmap))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                g.DrawImage(source.m_Bitmap, 0, 0, dest.width, dest.height);
            }
        }
    }
}
