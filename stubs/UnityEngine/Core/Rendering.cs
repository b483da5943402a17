// Stand-in for the Unity engine, written for this project: textures, materials, meshes, renderers, cameras and the animator. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RGBAHalf = 17, RGBAFloat = 20, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGB2101010 = 8, DefaultHDR = 9, ARGBFloat = 11 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }

    // Pixel storage shared by Texture2D, RenderTexture and the screen: RGBA, row 0 at the bottom.
    public class Texture : Object
    {
        internal int m_width, m_height;
        internal Color32[] m_pixels = new Color32[0];
        public virtual int width { get => m_width; set => Resize(value, m_height); }
        public virtual int height { get => m_height; set => Resize(m_width, value); }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public Vector2 texelSize => new Vector2(1f / Math.Max(1, m_width), 1f / Math.Max(1, m_height));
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
        public int mipmapCount => 1;
        public bool isReadable => true;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            Resize(width, height); format = textureFormat;
            Fill(new Color32(205, 205, 205, 205));
        }
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4) { name = "UnityWhite" }; t.Fill(new Color32(255, 255, 255, 255)); return t; } }
        public static Texture2D blackTexture { get { var t = new Texture2D(4, 4) { name = "UnityBlack" }; t.Fill(new Color32(0, 0, 0, 255)); return t; } }

        bool NoAlpha => format == TextureFormat.RGB24 || format == TextureFormat.RGB565 || format == TextureFormat.DXT1 || format == TextureFormat.ETC_RGB4;
        Color32 Store(Color32 c) { if (NoAlpha) c.a = 255; return c; }
        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat) { x = ((x % m_width) + m_width) % m_width; y = ((y % m_height) + m_height) % m_height; }
            else { x = Math.Clamp(x, 0, m_width - 1); y = Math.Clamp(y, 0, m_height - 1); }
            return y * m_width + x;
        }
        public Color GetPixel(int x, int y) => Pixels.Length == 0 ? Color.clear : Pixels[Index(x, y)];
        public Color GetPixelBilinear(float u, float v)
        {
            if (Pixels.Length == 0) return Color.clear;
            float x = u * m_width - 0.5f, y = v * m_height - 0.5f; int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y); float fx = x - x0, fy = y - y0;
            var a = Color.LerpUnclamped(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx); var b = Color.LerpUnclamped(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.LerpUnclamped(a, b, fy);
        }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_width && y < m_height) Pixels[y * m_width + x] = Store(c); }
        public Color[] GetPixels() => Pixels.Select(p => (Color)p).ToArray();
        public Color[] GetPixels(int miplevel) => GetPixels();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = Pixels[(y + j) * m_width + x + i];
            return r;
        }
        public void SetPixels(Color[] colors) => SetPixels(0, 0, m_width, m_height, colors);
        public void SetPixels(Color[] colors, int miplevel) => SetPixels(colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        public Color32[] GetPixels32() => (Color32[])Pixels.Clone();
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
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int width, int height) { base.Resize(width, height); return true; }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { base.Resize(width, height); this.format = format; return true; }
        public bool Reinitialize(int width, int height) => Resize(width, height);
        public byte[] GetRawTextureData() { var b = new byte[Pixels.Length * 4]; for (int i = 0; i < Pixels.Length; i++) { var p = Pixels[i]; b[i * 4] = p.r; b[i * 4 + 1] = p.g; b[i * 4 + 2] = p.b; b[i * 4 + 3] = p.a; } return b; }
        public void LoadRawTextureData(byte[] data) { for (int i = 0; i < Pixels.Length && i * 4 + 3 < data.Length; i++) Pixels[i] = new Color32(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]); }

        public bool LoadImage(byte[] data) => LoadImage(data, false);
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
        public byte[] EncodeToJPG() => EncodeToJPG(75);
        public byte[] EncodeToJPG(int quality)
        {
            using var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(TopDownBytes(), m_width, m_height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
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

    public static class ImageConversion
    {
        public static bool LoadImage(Texture2D tex, byte[] data) => tex.LoadImage(data);
        public static bool LoadImage(Texture2D tex, byte[] data, bool markNonReadable) => tex.LoadImage(data, markNonReadable);
        public static byte[] EncodeToPNG(Texture2D tex) => tex.EncodeToPNG();
        public static byte[] EncodeToJPG(Texture2D tex, int quality = 75) => tex.EncodeToJPG(quality);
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
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; }
        public bool enableRandomWrite { get; set; }
        bool m_created;
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { Resize(width, height); this.depth = depth; this.format = format; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }
        public RenderTexture(RenderTexture other) : this(other.width, other.height, other.depth, other.format) { }
        public bool Create() { m_created = true; return true; }
        public bool IsCreated() => m_created;
        public void Release() { m_created = false; }
        public void DiscardContents() { }
        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height, 0);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture(width, height, depthBuffer);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height, depthBuffer, format);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite) => new RenderTexture(width, height, depthBuffer, format);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing) => new RenderTexture(width, height, depthBuffer, format) { antiAliasing = antiAliasing };
        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null) temp.Release(); }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public Vector4 border { get; private set; }
        public bool packed => false;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) => Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null) return null;
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border, name = texture.name };
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        public int renderQueue { get; set; } = 2000;
        public bool isSupported => true;
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) { if (!s_ids.TryGetValue(name, out var id)) s_ids[name] = id = s_ids.Count + 1; return id; }
        internal static string NameOf(int id) => s_ids.FirstOrDefault(p => p.Value == id).Key;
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
        public string[] shaderKeywords { get => m_keywords.ToArray(); set => m_keywords = new HashSet<string>(value ?? new string[0]); }

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { if (source != null) { CopyPropertiesFromMaterial(source); shader = source.shader; name = source.name; renderQueue = source.renderQueue; } }
        internal Material() { shader = Shader.Find("Standard"); }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public bool HasProperty(string name) => m_colors.ContainsKey(name) || m_floats.ContainsKey(name) || m_textures.ContainsKey(name) || m_vectors.ContainsKey(name) || name == "_Color" || name == "_MainTex";
        public bool HasProperty(int id) => HasProperty(Shader.NameOf(id) ?? "");
        public void SetColor(string name, Color value) => m_colors[name] = value;
        public void SetColor(int id, Color value) => SetColor(Shader.NameOf(id), value);
        public Color GetColor(string name) => m_colors.TryGetValue(name, out var c) ? c : name == "_Color" ? Color.white : Color.clear;
        public Color GetColor(int id) => GetColor(Shader.NameOf(id) ?? "");
        public void SetFloat(string name, float value) => m_floats[name] = value;
        public void SetFloat(int id, float value) => SetFloat(Shader.NameOf(id), value);
        public float GetFloat(string name) => m_floats.TryGetValue(name, out var f) ? f : 0f;
        public float GetFloat(int id) => GetFloat(Shader.NameOf(id) ?? "");
        public void SetInt(string name, int value) => SetFloat(name, value);
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetVector(string name, Vector4 value) => m_vectors[name] = value;
        public Vector4 GetVector(string name) => m_vectors.TryGetValue(name, out var v) ? v : Vector4.zero;
        public void SetTexture(string name, Texture value) => m_textures[name] = value;
        public void SetTexture(int id, Texture value) => SetTexture(Shader.NameOf(id), value);
        public Texture GetTexture(string name) => m_textures.TryGetValue(name, out var t) ? t : null;
        public Texture GetTexture(int id) => GetTexture(Shader.NameOf(id) ?? "");
        public void SetTextureScale(string name, Vector2 v) => m_scales[name] = v;
        public Vector2 GetTextureScale(string name) => m_scales.TryGetValue(name, out var v) ? v : Vector2.one;
        public void SetTextureOffset(string name, Vector2 v) => m_offsets[name] = v;
        public Vector2 GetTextureOffset(string name) => m_offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
        public void EnableKeyword(string k) => m_keywords.Add(k);
        public void DisableKeyword(string k) => m_keywords.Remove(k);
        public bool IsKeywordEnabled(string k) => m_keywords.Contains(k);
        public void SetOverrideTag(string tag, string value) { }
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
        public bool isEmpty => m_values.Count == 0;
        public void Clear() => m_values.Clear();
        public void SetColor(string name, Color value) => m_values[name] = value;
        public void SetFloat(string name, float value) => m_values[name] = value;
        public void SetTexture(string name, Texture value) => m_values[name] = value;
        public void SetVector(string name, Vector4 value) => m_values[name] = value;
        public Color GetColor(string name) => m_values.TryGetValue(name, out var v) && v is Color c ? c : Color.clear;
        public float GetFloat(string name) => m_values.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public Texture GetTexture(string name) => m_values.TryGetValue(name, out var v) ? v as Texture : null;
        public Vector4 GetVector(string name) => m_values.TryGetValue(name, out var v) && v is Vector4 f ? f : Vector4.zero;
    }

    public class Font : Object
    {
        public Material material { get; set; }
        public bool dynamic => true;
        public int fontSize => 16;
        public string[] fontNames { get; set; } = new string[0];
        public Font() { }
        public Font(string name) { this.name = name; }
        public bool HasCharacter(char c) => true;
        public void RequestCharactersInTexture(string characters) { }
        public void RequestCharactersInTexture(string characters, int size) { }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname);
    }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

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
        public Vector2[] uv2 { get => (Vector2[])m_uv2.Clone(); set => m_uv2 = (Vector2[])(value ?? new Vector2[0]).Clone(); }
        public Color[] colors { get => (Color[])m_colors.Clone(); set => m_colors = (Color[])(value ?? new Color[0]).Clone(); }
        public Vector4[] tangents { get => (Vector4[])m_tangents.Clone(); set => m_tangents = (Vector4[])(value ?? new Vector4[0]).Clone(); }
        public int[] triangles { get => (int[])m_triangles.Clone(); set => m_triangles = (int[])(value ?? new int[0]).Clone(); }
        public int vertexCount => m_vertices.Length;
        public int subMeshCount { get; set; } = 1;
        public bool isReadable => true;
        public Bounds bounds
        {
            get { if (m_vertices.Length == 0) return new Bounds(); var b = new Bounds(m_vertices[0], Vector3.zero); foreach (var v in m_vertices) b.Encapsulate(v); return b; }
            set { }
        }
        public void Clear() { m_vertices = new Vector3[0]; m_normals = new Vector3[0]; m_uv = new Vector2[0]; m_uv2 = new Vector2[0]; m_colors = new Color[0]; m_tangents = new Vector4[0]; m_triangles = new int[0]; }
        public void SetVertices(List<Vector3> v) => vertices = v.ToArray();
        public void SetNormals(List<Vector3> v) => normals = v.ToArray();
        public void SetUVs(int channel, List<Vector2> v) { if (channel == 0) uv = v.ToArray(); else if (channel == 1) uv2 = v.ToArray(); }
        public void SetTriangles(int[] t, int submesh) => triangles = t;
        public void GetVertices(List<Vector3> v) { v.Clear(); v.AddRange(m_vertices); }
        public void GetUVs(int channel, List<Vector2> v) { v.Clear(); v.AddRange(channel == 0 ? m_uv : m_uv2); }
        public void RecalculateNormals() { m_normals = m_vertices.Select(_ => Vector3.back).ToArray(); }
        public void RecalculateBounds() { }
        public void RecalculateTangents() { }
        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLongerReadable) { }
        internal override Object CloneAsset() { var m = new Mesh(); m.m_vertices = m_vertices; m.m_normals = m_normals; m.m_uv = m_uv; m.m_uv2 = m_uv2; m.m_colors = m_colors; m.m_tangents = m_tangents; m.m_triangles = m_triangles; m.subMeshCount = subMeshCount; return m; }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_mesh; bool m_own;
        internal override void AfterClone() { m_own = false; }
        public Mesh sharedMesh { get => m_mesh; set { m_mesh = value; m_own = false; } }
        public Mesh mesh
        {
            get { if (m_mesh != null && !m_own) { m_mesh = (Mesh)m_mesh.CloneAsset(); m_mesh.name = m_mesh.name + " Instance"; m_own = true; } return m_mesh; }
            set { m_mesh = value; m_own = true; }
        }
    }

    public class Renderer : Component
    {
        internal Material[] m_materials = new Material[0];
        internal bool[] m_owned = new bool[0];
        public bool enabled { get; set; } = true;
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public bool receiveShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Bounds bounds => new Bounds(transform.position, Vector3.one);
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
        public bool HasPropertyBlock() => m_block != null && !m_block.isEmpty;
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public SkinQuality quality { get; set; }
        public bool updateWhenOffscreen { get; set; }
        public bool skinnedMotionVectors { get; set; }
        public Bounds localBounds { get; set; }
        readonly Dictionary<int, float> m_blend = new Dictionary<int, float>();
        public float GetBlendShapeWeight(int index) => m_blend.TryGetValue(index, out var w) ? w : 0f;
        public void SetBlendShapeWeight(int index, float value) => m_blend[index] = value;
        public void BakeMesh(Mesh mesh)
        {
            if (sharedMesh == null || mesh == null) return;
            mesh.vertices = sharedMesh.vertices; mesh.normals = sharedMesh.normals; mesh.uv = sharedMesh.uv; mesh.triangles = sharedMesh.triangles;
        }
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
        public int cullingMask = -1;
        public Rect rect = new Rect(0, 0, 1, 1);
        public DepthTextureMode depthTextureMode;
        public bool allowHDR, allowMSAA = true, useOcclusionCulling = true;
        float? m_aspect;

        public static Camera main => Engine.FindObjects(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public static Camera current { get; private set; }
        public static Camera[] allCameras => Engine.FindObjects(typeof(Camera), false).Cast<Camera>().Where(c => c.enabled).ToArray();
        public static int allCamerasCount => allCameras.Length;

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public Rect pixelRect { get => new Rect(rect.x * pixelWidth, rect.y * pixelHeight, rect.width * pixelWidth, rect.height * pixelHeight); set { } }
        public float aspect { get => m_aspect ?? (pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight); set => m_aspect = value; }
        public void ResetAspect() { m_aspect = null; }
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
            if (clearFlags != CameraClearFlags.Depth && clearFlags != CameraClearFlags.Nothing) target.Fill(backgroundColor);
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
        Vector3 FromCamera(Vector3 c)
        {
            if (orthographic) return new Vector3((c.x / (orthographicSize * aspect) + 1) / 2, (c.y / orthographicSize + 1) / 2, c.z);
            float t = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), z = c.z == 0 ? 1e-6f : c.z;
            return new Vector3((c.x / (t * aspect * z) + 1) / 2, (c.y / (t * z) + 1) / 2, c.z);
        }
        Vector3 ToWorld(Vector3 camSpace) => transform.position + transform.rotation * camSpace;
        Vector3 ToLocal(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z);
        public Vector3 ViewportToWorldPoint(Vector3 p) => ToWorld(ToCamera(p));
        public Vector3 WorldToViewportPoint(Vector3 p) => FromCamera(ToLocal(p));
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));
        public Ray ViewportPointToRay(Vector3 p)
        {
            var near = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            return orthographic ? new Ray(near, transform.forward) : new Ray(transform.position, near - transform.position);
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f, range = 10f, spotAngle = 30f;
    }

    public struct AnimatorStateInfo
    {
        internal int m_hash; internal float m_time;
        public bool IsName(string name) => Animator.StringToHash(name) == m_hash;
        public int shortNameHash => m_hash;
        public int fullPathHash => m_hash;
        public float normalizedTime => m_time;
        public float length => 1f;
        public float speed => 1f;
        public bool loop => false;
        public bool IsTag(string tag) => false;
    }

    public class RuntimeAnimatorController : Object { }

    // Keeps parameters; the host may give it events that stand in for the ends of animation clips.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();
        readonly HashSet<string> m_triggers = new HashSet<string>();
        readonly List<(string parameter, bool value, string method)> m_events = new List<(string, bool, string)>();
        int m_state;
        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool isInitialized => true;
        public bool hasBoundPlayables => false;
        public int layerCount => 1;
        public Avatar avatar { get; set; }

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
        public void SetFloat(string name, float value) => m_floats[name] = value;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => m_floats[name] = value;
        public void SetFloat(int id, float value) => SetFloat(NameOf(id), value);
        public float GetFloat(string name) => m_floats.TryGetValue(name, out var f) ? f : 0f;
        public float GetFloat(int id) => GetFloat(NameOf(id));
        public void SetInteger(string name, int value) => m_ints[name] = value;
        public void SetInteger(int id, int value) => SetInteger(NameOf(id), value);
        public int GetInteger(string name) => m_ints.TryGetValue(name, out var i) ? i : 0;
        public int GetInteger(int id) => GetInteger(NameOf(id));
        public void SetTrigger(string name) => m_triggers.Add(name);
        public void SetTrigger(int id) => SetTrigger(NameOf(id));
        public void ResetTrigger(string name) => m_triggers.Remove(name);
        public void ResetTrigger(int id) => ResetTrigger(NameOf(id));
        public bool IsParameterControlledByCurve(string name) => false;
        string NameOf(int id) => m_bools.Keys.Concat(m_floats.Keys).Concat(m_ints.Keys).Concat(m_triggers).Concat(m_events.Select(e => e.parameter)).FirstOrDefault(k => StringToHash(k) == id) ?? id.ToString();
        public void Play(string stateName) => m_state = StringToHash(stateName);
        public void Play(string stateName, int layer) => Play(stateName);
        public void Play(string stateName, int layer, float normalizedTime) => Play(stateName);
        public void Play(int stateNameHash) => m_state = stateNameHash;
        public void CrossFade(string stateName, float transitionDuration) => Play(stateName);
        public void Rebind() { m_bools.Clear(); m_floats.Clear(); m_ints.Clear(); m_triggers.Clear(); }
        public void Update(float deltaTime) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_hash = m_state, m_time = 1f };
        public bool IsInTransition(int layerIndex) => false;

        /// <summary>Host-facing: when SetBool(parameter, value) is called, method is sent to this GameObject on the next frame.</summary>
        public void AddBoolEvent(string parameter, bool value, string method) => m_events.Add((parameter, value, method));
    }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public class Avatar : Object { }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}
