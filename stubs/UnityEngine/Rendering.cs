// Stand-in for the Unity engine: not the engine. Renderers, textures, lights, particles, camera and 2D raycasts
// keep their state and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
        public Material(Material source) { color = source.color; mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale; }
        public Material() { }
    }

    public class Renderer : Component
    {
        bool isEnabled = true;
        Material mat;
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
        public int sortingOrder;
        /// <summary>Like Unity, the first use gives this renderer its own copy.</summary>
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture.name };
        }
    }

    public enum TextureFormat { ARGB32, RGBA32 }

    public class Texture : Object { }

    /// <summary>Keeps the bytes given to LoadImage and reads a PNG's size from its header.</summary>
    public class Texture2D : Texture
    {
        public int width { get; private set; }
        public int height { get; private set; }
        public byte[] imageBytes { get; private set; }
        Color[] pixels;
        public Texture2D(int width, int height) { Resize(width, height); }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>A new 4x4 white texture.</summary>
        public static Texture2D whiteTexture { get { Texture2D t = new Texture2D(4, 4); for (int i = 0; i < t.pixels.Length; i++) t.pixels[i] = Color.white; return t; } }
        void Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }
        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates give clear in this stub; Unity instead clamps or repeats
            // them according to the texture's wrap mode.
            return x < 0 || y < 0 || x >= width || y >= height ? Color.clear : pixels[y * width + x];
        }
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            imageBytes = data;
            // Only a PNG header's width and height are read, and the pixels are reset to clear.
            // Unity decodes PNG and JPG data into the texture.
            if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
                Resize(BigEndian(data, 16), BigEndian(data, 20));
            return true;
        }
        static int BigEndian(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }
    }

    public class RenderTexture : Texture { }
    public static class Graphics
    {
        /// <summary>
        /// Blit copies nothing in this stub; Unity renders the source into the destination, through
        /// the material when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    /// <summary>Particles are counted, not drawn: emitted ones live startLifetime seconds.</summary>
    public class ParticleSystem : Component
    {
        readonly List<float> ages = new List<float>();
        public float startLifetime = 1;
        public bool isPlaying { get; private set; }
        public int particleCount { get { return ages.Count; } }
        /// <summary>
        /// Play only sets the flag and creates no particles here; only Emit adds them. In Unity, a
        /// playing system emits according to its emission settings.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Emit(int count) { for (int i = 0; i < count; i++) ages.Add(0); }
        public bool IsAlive() { return isPlaying || ages.Count > 0; }
        internal override void Tick()
        {
            for (int i = 0; i < ages.Count; i++) ages[i] += Time.deltaTime;
            ages.RemoveAll(a => a >= startLifetime);
        }
    }

    /// <summary>An orthographic camera: screen pixels map plainly onto the world around it.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal virtual bool Holds(Vector2 point) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override bool Holds(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return Mathf.Abs(local.x - offset.x) <= size.x / 2 && Mathf.Abs(local.y - offset.y) <= size.y / 2;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    /// <summary>A ray hits the active, enabled colliders whose world box holds its origin.</summary>
    public static class Physics2D
    {
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && c.Holds(origin))
                .Select(c => new RaycastHit2D { collider = c, point = origin }).ToArray();
        }
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder;
    }
}
