// Stand-in for Unity's camera, rendering, physics and audio components. Nothing is drawn or
// heard: renderers, lights and materials hold their values, the camera does the projection maths,
// sphere colliders overlap and are hit by rays, textures hold pixels and audio sources record what plays.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BigGustave;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public static Camera main
        {
            get
            {
                // A disabled Camera can be returned here, whereas Unity's Camera.main takes only
                // an enabled camera tagged MainCamera.
                GameObject go = GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault(g => g.GetComponent<Camera>() != null);
                return go == null ? null : go.GetComponent<Camera>();
            }
        }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        Vector3 ViewDirection(float x, float y)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((2f * x / Screen.width - 1f) * tan * aspect, (2f * y / Screen.height - 1f) * tan, 1f);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * (ViewDirection(position.x, position.y) * position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((local.x / (local.z * tan * aspect) + 1f) * Screen.width / 2f,
                (local.y / (local.z * tan) + 1f) * Screen.height / 2f, local.z);
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(transform.position, transform.rotation * ViewDirection(position.x, position.y));
        }
        internal bool Sees(Vector3 world)
        {
            Vector3 s = WorldToScreenPoint(world);
            return s.z > nearClipPlane && s.z < farClipPlane && s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height;
        }
    }

    public class Shader : Object { }
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        internal Color[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        /// <summary>
        /// The format and mip chain are ignored: pixels are always held as full Color values, alpha
        /// included, even for RGB24.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { Resize(width, height); }
        public override int width { get; set; }
        public override int height { get; set; }
        public bool Resize(int width, int height)
        {
            this.width = width; this.height = height; pixels = new Color[width * height];
            return true;
        }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        /// <summary>
        /// Does nothing because there is no GPU copy, so SetPixels takes effect at once.
        /// </summary>
        public void Apply() { }
        // Reads the screen, which the stand-in keeps blank (black).
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int y = 0; y < (int)source.height && y + destY < height; y++)
                for (int x = 0; x < (int)source.width && x + destX < width; x++)
                    pixels[(y + destY) * width + x + destX] = Color.black;
        }
        public byte[] EncodeToPNG()
        {
            var builder = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[(height - 1 - y) * width + x];
                    builder.SetPixel(new Pixel(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a), false), x, y);
                }
            using (var stream = new MemoryStream()) { builder.Save(stream); return stream.ToArray(); }
        }
        static byte Byte(float v) { return (byte)Mathf.RoundToInt(Mathf.Clamp01(v) * 255f); }
        public bool LoadImage(byte[] data)
        {
            Png png;
            // Only PNG data is decoded here, whereas Unity's LoadImage also reads JPG.
            try { png = Png.Open(data); } catch (Exception) { return false; }
            Resize(png.Width, png.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Pixel p = png.GetPixel(x, height - 1 - y);
                    pixels[y * width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
                }
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0f)); } }
        /// <summary>
        /// The pivot is ignored, so bounds stay centred on the origin, whereas Unity offsets them
        /// by the pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
        public Material(Shader shader) { }
        public Material(Material source) { name = source.name; mainTexture = source.mainTexture; color = source.color; }
    }

    public static class RenderSettings { public static Material skybox; }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        // Like Unity, reading materials gives this renderer its own copies.
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < sharedMaterials.Length; i++)
                    if (sharedMaterials[i] != null && !owned.Contains(sharedMaterials[i]))
                        owned.Add(sharedMaterials[i] = new Material(sharedMaterials[i]));
                return (Material[])sharedMaterials.Clone();
            }
            set { sharedMaterials = (Material[])value.Clone(); }
        }
        readonly List<Material> owned = new List<Material>();
        public Material material
        {
            get { return sharedMaterials.Length == 0 ? null : materials[0]; }
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
        }
        public Material sharedMaterial { get { return sharedMaterials.FirstOrDefault(); } set { material = value; } }
        public bool isVisible
        {
            // Only the main camera and only the transform's position are tested, whereas Unity
            // counts any camera that would render any part of the bounds.
            get { Camera cam = Camera.main; return enabled && gameObject.activeInHierarchy && cam != null && cam.Sees(transform.position); }
        }
        /// <summary>
        /// A unit box scaled by lossyScale takes the place of the mesh's bounds.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public float startWidth = 1f;
        public float endWidth = 1f;
        public void Clear() { }
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public override Bounds bounds
        {
            get
            {
                Vector3 size = sprite == null ? Vector3.zero : sprite.bounds.size;
                return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
            }
        }
    }

    public class Light : Behaviour
    {
        public float range = 10f;
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        public readonly List<AudioClip> played = new List<AudioClip>();
        public void Play() { isPlaying = clip != null; if (clip != null) played.Add(clip); }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { played.Add(clip); }
    }

    public struct Ray
    {
        public Vector3 origin;
        Vector3 dir;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
        public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
        public Vector3 GetPoint(float distance) { return origin + dir * distance; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center = Vector3.zero;
        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
        }
        public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * 2f * WorldRadius); } }
    }

    public static class Physics
    {
        static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();

        static List<SphereCollider> Active()
        {
            return Runtime.AllSceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<SphereCollider>().Where(c => c.enabled && !c.destroyed).ToList();
        }

        internal static void Reset() { touching.Clear(); }

        // Two colliders that start to overlap, one of them a trigger, send OnTriggerEnter to both.
        internal static void Step()
        {
            List<SphereCollider> all = Active();
            var now = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    SphereCollider a = all[i], b = all[j];
                    // Unity also needs a Rigidbody on one of the two; here any pair with a trigger
                    // counts, and no OnTriggerStay or OnTriggerExit is ever sent.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (Vector3.Distance(a.WorldCenter, b.WorldCenter) >= a.WorldRadius + b.WorldRadius) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    Runtime.SendMessage(a.gameObject, "OnTriggerEnter", b);
                    if (!b.destroyed && !b.gameObject.destroyed) Runtime.SendMessage(b.gameObject, "OnTriggerEnter", a);
                }
            touching = now;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            bool hit = false;
            foreach (SphereCollider c in Active())
            {
                Vector3 oc = ray.origin - c.WorldCenter;
                float b = Vector3.Dot(oc, ray.direction);
                float disc = b * b - (oc.sqrMagnitude - c.WorldRadius * c.WorldRadius);
                if (disc < 0f) continue;
                float t = -b - Mathf.Sqrt(disc);
                // A ray that starts inside a sphere hits its far side here, whereas Unity's
                // Raycast does not report colliders that contain the origin.
                if (t < 0f) t = -b + Mathf.Sqrt(disc);
                if (t < 0f || t > maxDistance || (hit && t >= hitInfo.distance)) continue;
                hit = true;
                hitInfo = new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t) };
            }
            return hit;
        }
    }
}
