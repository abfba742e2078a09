// Stand-in for the engine's rendering (UnityEngine, UnityEngine.Rendering): renderers, materials,
// shaders, textures, lights, cameras and meshes keep the values the game sets; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static Dictionary<string, object> s_Globals = new Dictionary<string, object>();
        internal static void Reset() => s_Globals = new Dictionary<string, object>();
        /// <summary>
        /// Returns a new shader for any name; Unity's Shader.Find returns null when no shader of
        /// that name is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static void SetGlobalFloat(string name, float value) => s_Globals[name] = value;
        public static void SetGlobalTexture(string name, Texture value) => s_Globals[name] = value;
        public static float GetGlobalFloat(string name) => s_Globals.TryGetValue(name, out object v) && v is float f ? f : 0f;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Values;
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; m_Values = new Dictionary<string, object>(); }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Values = new Dictionary<string, object>(source.m_Values);
        }

        /// <summary>
        /// True only once a value has been set under this name; Unity instead checks whether the
        /// material's shader declares the property.
        /// </summary>
        public bool HasProperty(string name) => m_Values.ContainsKey(name);
        private T Get<T>(string name) => m_Values.TryGetValue(name, out object v) && v is T t ? t : default(T);

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public void SetColor(string name, Color value) => m_Values[name] = value;
        public Color GetColor(string name) => Get<Color>(name);
        public void SetFloat(string name, float value) => m_Values[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetVector(string name, Vector4 value) => m_Values[name] = value;
        public Vector4 GetVector(string name) => Get<Vector4>(name);
        public void SetTexture(string name, Texture value) => m_Values[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name);
        public void SetTextureOffset(string name, Vector2 value) => m_Values[name + "_ST.offset"] = value;
        public Vector2 GetTextureOffset(string name) => Get<Vector2>(name + "_ST.offset");
    }

    public class Renderer : Component
    {
        private Material[] m_Shared = { new Material((Shader)null) { name = "Default-Material" } };
        private bool m_Instanced;
        public bool enabled = true;

        public Material sharedMaterial
        {
            get => m_Shared.Length > 0 ? m_Shared[0] : null;
            set { m_Shared = new[] { value }; m_Instanced = false; }
        }
        public Material[] sharedMaterials
        {
            get => (Material[])m_Shared.Clone();
            set { m_Shared = (Material[])value.Clone(); m_Instanced = false; }
        }
        // The first read gives this renderer its own copies of its materials.
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get { Instance(); return sharedMaterials; }
            set { sharedMaterials = value; m_Instanced = true; }
        }
        private void Instance()
        {
            if (m_Instanced) return;
            m_Shared = m_Shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
            m_Instanced = true;
        }

        public Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                Bounds local = f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                return TransformBounds(transform, local);
            }
        }

        internal static Bounds TransformBounds(Transform t, Bounds local)
        {
            Bounds b = new Bounds(t.TransformPoint(local.center), Vector3.zero);
            Vector3 e = local.extents;
            for (int i = 0; i < 8; i++)
                b.Encapsulate(t.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
    public class LineRenderer : Renderer
    {
        public float startWidth, endWidth;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f, startWidth = 1f, endWidth = 1f;
        public bool emitting = true;
        public void Clear() { }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGBAFloat = 20 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2 }
    public enum CubemapFace { Unknown = -1, PositiveX = 0, NegativeX = 1, PositiveY = 2, NegativeY = 3, PositiveZ = 4, NegativeZ = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode;
        public FilterMode filterMode = FilterMode.Bilinear;
        /// <summary>
        /// Gives the object's instance ID as the pointer; Unity returns the graphics API's native
        /// texture handle.
        /// </summary>
        public IntPtr GetNativeTexturePtr() => new IntPtr(GetInstanceID());
    }

    public class Texture2D : Texture
    {
        private Color[] m_Pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height, format, mipChain, false) { }
        /// <summary>
        /// The format, mipChain and linear arguments are ignored here; every texture stores one
        /// Color array of width*height, unlike Unity, where the format decides the stored data.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear)
        {
            this.width = width; this.height = height;
            m_Pixels = new Color[width * height];
        }
        /// <summary>
        /// Out-of-range coordinates are always clamped here, whatever wrapMode is; Unity clamps or
        /// repeats them according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => m_Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = c; }
        public void SetPixels(Color[] colors) { if (colors.Length != m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height"); Array.Copy(colors, m_Pixels, colors.Length); }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
    }

    public class Cubemap : Texture
    {
        private readonly Color[][] m_Faces = new Color[6][];
        public Cubemap(int width, TextureFormat format, bool mipChain)
        {
            this.width = height = width;
            for (int i = 0; i < 6; i++) m_Faces[i] = new Color[width * width];
        }
        public Color GetPixel(CubemapFace face, int x, int y) =>
            face == CubemapFace.Unknown ? Color.black : m_Faces[(int)face][Mathf.Clamp(y, 0, width - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(CubemapFace face, int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < width) m_Faces[(int)face][y * width + x] = c; }
        public void SetPixels(Color[] colors, CubemapFace face) => Array.Copy(colors, m_Faces[(int)face], colors.Length);
        public void Apply() { }
    }

    public class RenderTexture : Texture { }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

    public class Light : Behaviour
    {
        public float intensity = 1f, range = 10f, spotAngle = 30f, shadowStrength = 1f;
        public Color color = Color.white;
        public LightType type = LightType.Point;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, aspect = 1f;
        public int pixelWidth = 1920, pixelHeight = 1080;
        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main => Host.Objects.Where(g => g.activeInHierarchy && g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        public static Camera current => main;

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = transform.InverseTransformPoint(p);
            float f = 0.5f * pixelHeight / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return v.z == 0 ? new Vector3(0, 0, 0) : new Vector3(pixelWidth * 0.5f + v.x / v.z * f, pixelHeight * 0.5f + v.y / v.z * f, v.z);
        }
    }

    public class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0], uv3 = new Vector2[0];
        public Bounds bounds;
        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set { m_Vertices = (Vector3[])value.Clone(); RecalculateBounds(); }
        }
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Reading mesh gives the shared mesh itself; in Unity the first read hands this filter its
        /// own copy of the mesh.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public static class RenderSettings
    {
        public static Color ambientSkyColor, ambientEquatorColor, ambientGroundColor, ambientLight;
    }

    public class ReflectionProbe : Behaviour
    {
        public float intensity = 1f;
    }

    public class WindZone : Component
    {
    }

    public static class GL
    {
        /// <summary>
        /// Does nothing; Unity invokes the native plugin callback with eventId on the render
        /// thread.
        /// </summary>
        public static void IssuePluginEvent(IntPtr callback, int eventId) { }
    }
}

namespace UnityEngine.Rendering
{
    // GameManager imports this namespace but calls nothing in it.
    internal static class RenderingNamespace { }
}
