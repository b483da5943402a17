// Stand-in for the Unity engine, written for this project: textures, materials, meshes, renderers, cameras and the animator. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum CameraClearFlags { Skybox = 1, Depth = 3 }
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }

    // Pixel storage shared by Texture2D, RenderTexture and the screen: RGBA, row 0 at the bottom.
    public class Texture : Object
    {
        internal int m_width, m_height;
        internal Color32[] m_pixels = new Color32[0];
        public virtual int width { get => m_width; set => Resize(value, m_height); }
        public virtual int height { get => m_height; set => Resize(m_width, value); }
        Color32? m_fill;
        internal void Resize(int w, int h) { m_width = Math.Max(0, w); m_height = Math.Max(0, h); m_pixels = new Color32[m_width * m_height]; m_fill = null; }
        // Clearing is lazy: the pixels are filled when they are next read or written.
        internal void Fill(Color32 c) { m_fill = c; }
        internal Color32[] Pixels { get { if (m_fill.HasValue) { Array.Fill(m_pixels, m_fill.Value); m_fill = null; } return m_pixels; } }
        internal override Object CloneAsset() { var t = (Texture)base.CloneAsset(); t.m_pixels = (Color32[])Pixels.Clone(); return t; }
    }

    public sealed class Texture2D : Texture
    {
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            Resize(width, height); format = textureFormat;
            Fill(new Color32(205, 205, 205, 205));
        }

        bool NoAlpha => format == TextureFormat.RGB24;
        Color32 Store(Color32 c) { if (NoAlpha) c.a = 255; return c; }
        int Index(int x, int y)
        {
            x = ((x % m_width) + m_width) % m_width; y = ((y % m_height) + m_height) % m_height;
            return y * m_width + x;
        }
        public Color GetPixel(int x, int y) => Pixels.Length == 0 ? Color.clear : Pixels[Index(x, y)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_width && y < m_height) Pixels[y * m_width + x] = Store(c); }
        public Color32[] GetPixels32() => (Color32[])Pixels.Clone();
        /// <summary>
        /// The mip level is ignored and the full-size pixels come back, since this stub keeps no
        /// mip chain; Unity gives the pixels of the requested level. The same holds for SetPixels32
        /// with a mip level.
        /// </summary>
        public Color32[] GetPixels32(int miplevel) => GetPixels32();
        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length < Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            var px = Pixels; for (int i = 0; i < px.Length; i++) px[i] = Store(colors[i]);
        }
        public void SetPixels32(Color32[] colors, int miplevel) => SetPixels32(colors);
        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        /// <summary>
        /// Every Apply overload does nothing, because pixels are read straight from the array.
        /// makeNoLongerReadable does not block later reads here, as it does in Unity.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public bool LoadImage(byte[] data) => LoadImage(data, false);
        /// <summary>
        /// markNonReadable is ignored, so the texture stays readable, unlike Unity.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { base.Resize(8, 8); Fill(new Color32(255, 0, 255, 255)); return false; }
            base.Resize(img.Width, img.Height);
            var px = Pixels;
            for (int y = 0; y < m_height; y++)
                for (int x = 0; x < m_width; x++)
                {
                    int s = ((m_height - 1 - y) * m_width + x) * 4;
                    px[y * m_width + x] = new Color32(img.Data[s], img.Data[s + 1], img.Data[s + 2], img.Data[s + 3]);
                }
            // Data that starts with the JPEG marker is tagged RGB24 and anything else RGBA32,
            // whereas Unity documents PNG data as loading into ARGB32.
            format = data.Length > 2 && data[0] == 0xFF && data[1] == 0xD8 ? TextureFormat.RGB24 : TextureFormat.RGBA32;
            return true;
        }
        byte[] TopDownBytes()
        {
            var b = new byte[m_width * m_height * 4]; var px = Pixels;
            for (int y = 0; y < m_height; y++)
                for (int x = 0; x < m_width; x++)
                {
                    var p = px[(m_height - 1 - y) * m_width + x]; int d = (y * m_width + x) * 4;
                    b[d] = p.r; b[d + 1] = p.g; b[d + 2] = p.b; b[d + 3] = p.a;
                }
            return b;
        }
        public byte[] EncodeToPNG()
        {
            using var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(TopDownBytes(), m_width, m_height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, true);
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            Texture src = RenderTexture.active != null ? RenderTexture.active : ScreenBuffer.Get();
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            var px = Pixels; var spx = src.Pixels;
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++)
                {
                    int x = sx + i, y = sy + j, dx = destX + i, dy = destY + j;
                    if (x < 0 || y < 0 || x >= src.m_width || y >= src.m_height || dx < 0 || dy < 0 || dx >= m_width || dy >= m_height) continue;
                    px[dy * m_width + dx] = Store(spx[y * src.m_width + x]);
                }
        }
    }

    // The frame buffer behind the screen, read by ReadPixels when no RenderTexture is active.
    internal static class ScreenBuffer
    {
        static Texture s_screen;
        internal static Texture Get()
        {
            if (s_screen == null || s_screen.m_width != Screen.width || s_screen.m_height != Screen.height) { s_screen = new Texture { name = "Screen" }; s_screen.Resize(Screen.width, Screen.height); }
            return s_screen;
        }
        internal static void Reset() { s_screen = null; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTexture(int width, int height, int depth) { Resize(width, height); this.depth = depth; }
        public void DiscardContents() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null) return null;
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture.name };
        }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Settable here, while a shader's renderQueue is read-only in Unity.
        /// </summary>
        public int renderQueue { get; set; } = 2000;
        /// <summary>
        /// Any name gives a new Shader, so a missing shader is never reported and two lookups of
        /// one name are not equal. Unity returns null for a name it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        internal Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        internal Dictionary<string, float> m_floats = new Dictionary<string, float>();
        internal Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
        internal Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
        internal Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>(), m_offsets = new Dictionary<string, Vector2>();
        internal HashSet<string> m_keywords = new HashSet<string>();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { if (source != null) { CopyPropertiesFromMaterial(source); shader = source.shader; name = source.name; renderQueue = source.renderQueue; } }
        internal Material() { shader = Shader.Find("Standard"); }

        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetColor(string name, Color value) => m_colors[name] = value;
        public Color GetColor(string name) => m_colors.TryGetValue(name, out var c) ? c : name == "_Color" ? Color.white : Color.clear;
        public void SetFloat(string name, float value) => m_floats[name] = value;
        public float GetFloat(string name) => m_floats.TryGetValue(name, out var f) ? f : 0f;
        public void SetTexture(string name, Texture value) => m_textures[name] = value;
        public Texture GetTexture(string name) => m_textures.TryGetValue(name, out var t) ? t : null;
        public void CopyPropertiesFromMaterial(Material m)
        {
            m_colors = new Dictionary<string, Color>(m.m_colors); m_floats = new Dictionary<string, float>(m.m_floats);
            m_vectors = new Dictionary<string, Vector4>(m.m_vectors); m_textures = new Dictionary<string, Texture>(m.m_textures);
            m_scales = new Dictionary<string, Vector2>(m.m_scales); m_offsets = new Dictionary<string, Vector2>(m.m_offsets);
            m_keywords = new HashSet<string>(m.m_keywords);
        }
        internal override Object CloneAsset() { var c = new Material(this); return c; }
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
        public void Clear() => m_values.Clear();
        public void SetColor(string name, Color value) => m_values[name] = value;
        public void SetTexture(string name, Texture value) => m_values[name] = value;
    }

    public class Font : Object
    {
        public Material material { get; set; }
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0], m_normals = new Vector3[0];
        Vector2[] m_uv = new Vector2[0], m_uv2 = new Vector2[0];
        Color[] m_colors = new Color[0];
        Vector4[] m_tangents = new Vector4[0];
        int[] m_triangles = new int[0];
        public Mesh() { }
        public Vector3[] vertices { get => (Vector3[])m_vertices.Clone(); set => m_vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); }
        public Vector3[] normals { get => (Vector3[])m_normals.Clone(); set => m_normals = (Vector3[])(value ?? new Vector3[0]).Clone(); }
        public Vector2[] uv { get => (Vector2[])m_uv.Clone(); set => m_uv = (Vector2[])(value ?? new Vector2[0]).Clone(); }
        public Color[] colors { get => (Color[])m_colors.Clone(); set => m_colors = (Color[])(value ?? new Color[0]).Clone(); }
        /// <summary>
        /// Indices are stored unchecked, whereas Unity rejects a triangle array whose indices point
        /// past the vertex array and logs an error.
        /// </summary>
        public int[] triangles { get => (int[])m_triangles.Clone(); set => m_triangles = (int[])(value ?? new int[0]).Clone(); }
        public int subMeshCount { get; set; } = 1;
        public void Clear() { m_vertices = new Vector3[0]; m_normals = new Vector3[0]; m_uv = new Vector2[0]; m_uv2 = new Vector2[0]; m_colors = new Color[0]; m_tangents = new Vector4[0]; m_triangles = new int[0]; }
        internal override Object CloneAsset() { var m = new Mesh(); m.m_vertices = m_vertices; m.m_normals = m_normals; m.m_uv = m_uv; m.m_uv2 = m_uv2; m.m_colors = m_colors; m.m_tangents = m_tangents; m.m_triangles = m_triangles; m.subMeshCount = subMeshCount; return m; }
    }

    public class Renderer : Component
    {
        internal Material[] m_materials = new Material[0];
        internal bool[] m_owned = new bool[0];
        MaterialPropertyBlock m_block;
        internal override void AfterClone() { m_owned = new bool[m_materials.Length]; }

        public Material sharedMaterial
        {
            get => m_materials.Length > 0 ? m_materials[0] : null;
            set { if (m_materials.Length == 0) { m_materials = new Material[1]; m_owned = new bool[1]; } m_materials[0] = value; m_owned[0] = false; }
        }
        public Material[] sharedMaterials
        {
            get => (Material[])m_materials.Clone();
            set { m_materials = (Material[])(value ?? new Material[0]).Clone(); m_owned = new bool[m_materials.Length]; }
        }
        Material Own(int i)
        {
            if (m_materials[i] != null && !m_owned[i]) { var m = new Material(m_materials[i]) { name = m_materials[i].name + " (Instance)" }; m_materials[i] = m; m_owned[i] = true; }
            return m_materials[i];
        }
        public Material material
        {
            get => m_materials.Length > 0 ? Own(0) : null;
            set { sharedMaterial = value; if (m_owned.Length > 0) m_owned[0] = true; }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < m_materials.Length; i++) Own(i); return (Material[])m_materials.Clone(); }
            set { sharedMaterials = value; for (int i = 0; i < m_owned.Length; i++) m_owned[i] = true; }
        }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { m_block = properties; }
        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.Clear();
            if (m_block != null) foreach (var p in m_block.m_values) dest.m_values[p.Key] = p.Value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public bool updateWhenOffscreen { get; set; }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public float depth;
        public Rect rect = new Rect(0, 0, 1, 1);
        public DepthTextureMode depthTextureMode;
        float? m_aspect;

        public static Camera main => Engine.FindObjects(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public static Camera current { get; private set; }
        public static Camera[] allCameras => Engine.FindObjects(typeof(Camera), false).Cast<Camera>().Where(c => c.enabled).ToArray();

        /// <summary>
        /// Width and height come from the target texture or the screen only, and the viewport rect
        /// is not applied. Unity scales pixelWidth and pixelHeight by it, so aspect and
        /// ScreenToViewportPoint differ here for a partial rect.
        /// </summary>
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect { get => m_aspect ?? (pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight); set => m_aspect = value; }
        public void CopyFrom(Camera other)
        {
            if (other == null) return;
            foreach (var f in typeof(Camera).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)) f.SetValue(this, f.GetValue(other));
            transform.SetPositionAndRotation(other.transform.position, other.transform.rotation);
            gameObject.layer = other.gameObject.layer;
        }

        // Nothing is drawn: rendering clears the target to the background colour.
        public void Render()
        {
            current = this;
            Texture target = targetTexture != null ? targetTexture : ScreenBuffer.Get();
            if (clearFlags != CameraClearFlags.Depth) target.Fill(backgroundColor);
            current = null;
        }
        internal static void EndOfFrame() { foreach (var c in allCameras.OrderBy(c => c.depth)) c.Render(); }

        Vector3 ToCamera(Vector3 viewport)
        {
            float nx = viewport.x * 2 - 1, ny = viewport.y * 2 - 1, z = viewport.z;
            if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, z);
            float t = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(nx * t * aspect * z, ny * t * z, z);
        }
        Vector3 ToWorld(Vector3 camSpace) => transform.position + transform.rotation * camSpace;
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
        public Vector3 ViewportToWorldPoint(Vector3 p) => ToWorld(ToCamera(p));
        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));
        public Ray ViewportPointToRay(Vector3 p)
        {
            var near = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            return orthographic ? new Ray(near, transform.forward) : new Ray(transform.position, near - transform.position);
        }
    }

    // Keeps parameters; the host may give it events that stand in for the ends of animation clips.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();
        readonly HashSet<string> m_triggers = new HashSet<string>();
        readonly List<(string parameter, bool value, string method)> m_events = new List<(string, bool, string)>();

        /// <summary>
        /// Ids here come from this polynomial and need not match the ids Unity gives for the same
        /// name.
        /// </summary>
        public static int StringToHash(string name) { unchecked { int h = 23; foreach (var ch in name ?? "") h = h * 31 + ch; return h; } }
        public void SetBool(string name, bool value)
        {
            m_bools[name] = value;
            foreach (var e in m_events.Where(e => e.parameter == name && e.value == value).ToList())
            {
                var method = e.method; var go = gameObject;
                Engine.nextFrame.Add((Engine.frame, () => { if (go != null) go.SendMessage(method, SendMessageOptions.DontRequireReceiver); }));
            }
        }
        public void SetBool(int id, bool value) => SetBool(NameOf(id), value);
        public bool GetBool(string name) => m_bools.TryGetValue(name, out var b) && b;
        public bool GetBool(int id) => GetBool(NameOf(id));
        /// <summary>
        /// Only names already used on this animator can be recovered from an id. Any other id is
        /// stored under its decimal text, so SetBool(id) before any SetBool(name) writes a separate
        /// entry, unlike Unity, which resolves ids against the controller's parameters.
        /// </summary>
        string NameOf(int id) => m_bools.Keys.Concat(m_floats.Keys).Concat(m_ints.Keys).Concat(m_triggers).Concat(m_events.Select(e => e.parameter)).FirstOrDefault(k => StringToHash(k) == id) ?? id.ToString();
        /// <summary>
        /// Does nothing: no state machine runs, so parameters never drive animation as they do in
        /// Unity.
        /// </summary>
        public void Update(float deltaTime) { }

        /// <summary>Host-facing: when SetBool(parameter, value) is called, method is sent to this GameObject on the next frame.</summary>
        public void AddBoolEvent(string parameter, bool value, string method) => m_events.Add((parameter, value, method));
    }
}

namespace UnityEngine.Rendering
{
}
