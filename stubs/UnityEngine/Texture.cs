// Stand-in for the Unity engine's textures: nothing is uploaded; sizes, sampling settings and Texture2D pixels are kept.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        protected Texture() { }

        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        Color32[] pixels = new Color32[0];
        bool readable = true;

        Texture2D() { format = TextureFormat.ARGB32; }

        /// <summary>
        /// mipmap is ignored here; Unity builds a mip chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = new Color32[width * height];
        }

        public TextureFormat format { get; private set; }

        public Color32[] GetPixels32()
        {
            if (!readable) throw new InvalidOperationException("Texture '" + name + "' is not readable.");
            var copy = new Color32[width * height];
            Array.Copy(pixels, copy, Math.Min(pixels.Length, copy.Length));
            return copy;
        }

        public void SetPixels32(Color32[] colors)
        {
            if (!readable) throw new InvalidOperationException("Texture '" + name + "' is not readable.");
            if (colors == null || colors.Length < width * height)
                throw new ArgumentException("Array size must be at least width*height");
            pixels = new Color32[width * height];
            Array.Copy(colors, pixels, pixels.Length);
        }

        /// <summary>
        /// Ignores updateMipmaps and only clears the readable flag; Unity also regenerates the
        /// mipmaps when asked.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
            if (makeNoLongerReadable) readable = false;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; set; }
    }

    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, ARGB32 = 5, RGB565 = 7, RGBA4444 = 13,
        PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, ETC2_RGBA8 = 47
    }

    public enum TextureWrapMode { Clamp = 1 }

    public enum FilterMode { Point = 0 }
}
