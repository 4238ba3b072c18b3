// Stand-in for Unity's built-in components and assets (state only): Camera, colliders, Physics2D, renderers, Material, Texture2D, Sprite, TextMesh, GUIText/GUITexture, Light, audio, Handheld, TextAsset.
using System;
using System.IO;
using System.IO.Compression;
using StandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

        public static Camera main
        {
            get
            {
                // Takes the first enabled camera on an active object, in Engine.objects order,
                // with no tag check; Unity's Camera.main picks an enabled camera tagged
                // MainCamera.
                foreach (var g in Engine.objects)
                    if (g.activeInHierarchy)
                        foreach (var c in g.components) if (c is Camera cam && cam.enabled) return cam;
                return null;
            }
        }

        float HalfWidth => orthographicSize * Screen.width / Screen.height;
        /// <summary>
        /// Treats every camera as orthographic, unrotated and looking along +z, and starts the ray
        /// at the camera's own z; Unity honours the projection and rotation and starts the ray on
        /// the near clip plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 c = transform.position;
            float x = c.x + (position.x / Screen.width * 2f - 1f) * HalfWidth;
            float y = c.y + (position.y / Screen.height * 2f - 1f) * orthographicSize;
            return new Ray(new Vector3(x, y, c.z), Vector3.forward);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(((position.x - c.x) / HalfWidth + 1f) / 2f * Screen.width,
                               ((position.y - c.y) / orthographicSize + 1f) / 2f * Screen.height, position.z - c.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        internal virtual Bounds WorldBox() => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds WorldBox()
        {
            Vector3 s = transform.lossyScale;
            return new Bounds(transform.position + Vector3.Scale(center, s), Vector3.Scale(size, Abs(s)));
        }
        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Tests only whether the ray's origin lies inside each enabled BoxCollider2D's unrotated
        /// box and keeps the one with the smallest z, ignoring direction and distance; Unity casts
        /// the ray and reports the first collider along it.
        /// </summary>
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance)
        {
            BoxCollider2D best = null;
            float bestZ = float.PositiveInfinity;
            foreach (var g in Engine.objects)
            {
                if (!g.activeInHierarchy) continue;
                foreach (var c in g.components)
                {
                    if (!(c is BoxCollider2D b) || !b.enabled) continue;
                    Vector3 p = b.transform.position, s = b.transform.lossyScale;
                    float cx = p.x + b.offset.x * s.x, cy = p.y + b.offset.y * s.y;
                    float hw = Math.Abs(b.size.x * s.x) / 2f, hh = Math.Abs(b.size.y * s.y) / 2f;
                    Vector3 o = ray.origin;
                    if (o.x >= cx - hw && o.x <= cx + hw && o.y >= cy - hh && o.y <= cy + hh && p.z < bestZ) { best = b; bestZ = p.z; }
                }
            }
            return new RaycastHit2D { collider = best };
        }
    }

    public class Renderer : Component
    {
        Material shared;
        bool owns;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material material
        {
            get
            {
                if (!owns) { shared = shared is null ? new Material() : new Material(shared); owns = true; }
                return shared;
            }
            set { shared = value; owns = true; }
        }
        public virtual Bounds bounds => new Bounds(transform.position, BoxCollider.Abs(transform.lossyScale));
        internal override void AfterCopy() => owns = false;
    }

    public class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get
            {
                var tm = GetComponent<TextMesh>();
                if (tm == null) return base.bounds;
                float w = 0.1f * tm.characterSize * (tm.text ?? "").Length * Math.Abs(transform.lossyScale.x);
                return new Bounds(transform.position, new Vector3(w, 0.2f, 0f));
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                Vector3 s = BoxCollider.Abs(transform.lossyScale);
                return new Bounds(transform.position, new Vector3(sprite.rect.width / sprite.pixelsPerUnit * s.x, sprite.rect.height / sprite.pixelsPerUnit * s.y, 0f));
            }
        }
    }

    public class Material : Object
    {
        public Material() { name = "Default-Material"; }
        public Material(Material source) { name = source.name; mainTexture = source.mainTexture; color = source.color; }
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Texture : Object
    {
        internal int w, h;
        public int width => w;
        public int height => h;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { w = width; h = height; }

        /// <summary>
        /// Only a PNG's header width and height are read and no pixels are kept, so JPG data gives
        /// false, where Unity decodes both PNG and JPG.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (!PngSize(data, out int pw, out int ph)) return false;
            w = pw; h = ph;
            return true;
        }

        internal static bool PngSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (d == null || d.Length < 24 || d[0] != 0x89 || d[1] != (byte)'P' || d[2] != (byte)'N' || d[3] != (byte)'G') return false;
            width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
            height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            return true;
        }

        /// <summary>
        /// Writes an RGBA PNG of the texture's size, at least 1 by 1, with every pixel zero, since
        /// no pixels are held; Unity encodes the texture's actual pixels.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            var ms = new MemoryStream();
            ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            Be(ihdr, 0, Math.Max(1, w)); Be(ihdr, 4, Math.Max(1, h));
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(ms, "IHDR", ihdr);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + Math.Max(1, w) * 4];
                for (int y = 0; y < Math.Max(1, h); y++) z.Write(row);
            }
            Chunk(ms, "IDAT", raw.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        static void Be(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            Be(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head);
            s.Write(data);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            Be(tail, 0, (int)~crc);
            s.Write(tail);
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }
        public float pixelsPerUnit { get; } = 100f;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public float characterSize { get; set; } = 1f;
        public TextAlignment alignment { get; set; }
        public TextAnchor anchor { get; set; }
    }

    public class GUIElement : Behaviour { }

    public class GUIText : GUIElement
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
    }

    public class GUITexture : GUIElement
    {
        public Texture texture { get; set; }
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class AudioClip : Object
    {
        internal AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { if (clip != null) Engine.Output("sound: " + clip.name); }
    }

    public static class Handheld
    {
        public static void Vibrate() => Engine.Output("vibrate");
    }

    public class TextAsset : Object
    {
        internal TextAsset(string name, byte[] data) { this.name = name; bytes = data; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
    }
}
