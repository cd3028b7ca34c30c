// Stand-in for the Unity engine: asset types. Art and sound are blank placeholders named after their path.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public partial class Texture2D : Texture
    {
        /// <summary>
        /// Unity's Texture2D has no parameterless constructor, and its sized one also allocates
        /// pixel storage; this stub keeps only the size.
        /// </summary>
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Takes a PNG or JPEG file's bytes: the size is read from its header; no pixels are decoded.</summary>
        public bool LoadImage(byte[] data)
        {
            if (!ImageSize.TryRead(data, out int w, out int h)) return false;
            width = w;
            height = h;
            return true;
        }
    }

    public partial class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite
            {
                name = texture != null ? texture.name : "",
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
            };
        }
    }

    public partial class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        /// <summary>
        /// Unity's Material has no parameterless constructor; it needs a shader, or a material to
        /// copy.
        /// </summary>
        public Material() { }

        public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out var c) ? c : default(Color); }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
    }

    public partial class AudioClip : Object { }
    public partial class TextAsset : Object { }
    public static partial class Resources { }

    /// <summary>Reads the width and height from a PNG or JPEG header.</summary>
    internal static class ImageSize
    {
        public static bool TryRead(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                width = BigEndian(d, 16, 4);
                height = BigEndian(d, 20, 4);
                return width > 0 && height > 0;
            }
            if (d[0] != 0xFF || d[1] != 0xD8) return false;
            int i = 2;
            while (i + 9 < d.Length)
            {
                if (d[i] != 0xFF) { i++; continue; }
                byte marker = d[i + 1];
                if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7) || marker == 0xFF) { i += marker == 0xFF ? 1 : 2; continue; }
                int length = BigEndian(d, i + 2, 2);
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = BigEndian(d, i + 5, 2);
                    width = BigEndian(d, i + 7, 2);
                    return width > 0 && height > 0;
                }
                i += 2 + length;
            }
            return false;
        }

        static int BigEndian(byte[] d, int at, int count)
        {
            int v = 0;
            for (int k = 0; k < count; k++) v = (v << 8) | d[at + k];
            return v;
        }
    }
}
