// Stand-in for Unity's renderer, GPU, UI and audio types. Nothing is drawn or heard: each is a plain
// holder of its state (DESIGN §2), e.g. a Material keeps its properties and a Blit carries its source along.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        internal static readonly Dictionary<int, string> Names = new Dictionary<int, string>();
        /// <summary>
        /// Any name gives a new shader here, unlike Unity, which returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name)
        {
            if (!_ids.TryGetValue(name, out var id)) { id = _ids.Count + 1; _ids[name] = id; Names[id] = name; }
            return id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> _props = new Dictionary<string, object>();
        public Shader shader;
        Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var p in source._props) _props[p.Key] = p.Value; }

        static string N(int id) => Shader.Names.TryGetValue(id, out var n) ? n : id.ToString();
        T Get<T>(string name) => _props.TryGetValue(name, out var v) && v is T t ? t : default;
        public void SetFloat(string name, float value) => _props[name] = value;
        public void SetFloat(int id, float value) => _props[N(id)] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetInt(int id, int value) => _props[N(id)] = (float)value;
        public void SetColor(string name, Color value) => _props[name] = value;
        public void SetVector(int id, Vector4 value) => _props[N(id)] = value;
        public void SetVectorArray(int id, Vector4[] values) => _props[N(id)] = (Vector4[])values.Clone();
        public void SetTexture(int id, Texture value) => _props[N(id)] = value;
        public Texture GetTexture(int id) => Get<Texture>(N(id));
        public void SetTextureOffset(string name, Vector2 offset) => _props[name + "_ST"] = offset;
    }

    public enum TextureWrapMode { Repeat, Clamp }
    public enum FilterMode { Point, Bilinear }
    public enum TextureFormat { RGBA32 = 4 }
    public enum RenderTextureFormat { ARGB32 = 0, ARGBHalf = 2 }

    public class Texture : Object
    {
        public TextureWrapMode wrapMode;
        public FilterMode filterMode;
        /// <summary>What was last drawn into this texture (Blit source, or read pixels), for whoever looks.</summary>
        internal Object content;
    }

    public class Texture2D : Texture
    {
        static Texture2D _black;
        Texture2D() { }
        /// <summary>
        /// Width, height, format and mip chain are discarded, and no pixels are stored.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { }
        public static Texture2D blackTexture => _black ??= new Texture2D(4, 4, TextureFormat.RGBA32, false) { name = "black" };
        public void ReadPixels(Rect source, int destX, int destY) => content = RenderTexture.active?.content;
        public void Apply() { }
        /// <summary>
        /// Always white, whatever u and v are, unlike Unity, which samples the texture's pixels.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) => Color.white;
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.ARGB32) { }
        public bool Create() => true;
        public void Release() { }
        /// <summary>
        /// Each call makes a new texture, and ReleaseTemporary does nothing. Unity pools temporary
        /// textures for reuse instead.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.ARGB32) =>
            new RenderTexture(width, height, depth, format);
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// No shader runs. The destination takes a render texture source's content, or any other
        /// source itself, or the material when source is null.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat = null) =>
            dest.content = source is RenderTexture rt ? rt.content : (Object)source ?? mat;
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { if (RenderTexture.active != null) RenderTexture.active.content = null; }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public Vector2[] uv;
        public int[] triangles;
        public void RecalculateBounds() { }
    }

    public class Sprite : Object
    {
        Texture2D _texture;
        public Texture2D texture => _texture ??= new Texture2D(1, 1, TextureFormat.RGBA32, false) { name = name };
    }

    public class MeshFilter : Component { public Mesh sharedMesh; }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        public int sortingOrder;
        /// <summary>As in Unity, reading material gives this renderer its own copy of the shared one.</summary>
        public Material material
        {
            get
            {
                if (sharedMaterial == null || !_ownMaterial) { sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null); _ownMaterial = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; _ownMaterial = true; }
        }
        bool _ownMaterial;
    }

    public class MeshRenderer : Renderer { }

    public enum SpriteSortPoint { Center, Pivot }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public SpriteSortPoint spriteSortPoint;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public float startWidth = 0.1f, endWidth = 0.1f;
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public enum TransparencySortMode { Default, CustomAxis = 3 }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public TransparencySortMode transparencySortMode;
        public Vector3 transparencySortAxis;
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Any enabled camera qualifies here, unlike Unity, which returns the first enabled camera
        /// tagged "MainCamera".
        /// </summary>
        public static Camera main => System.Array.Find(Object.FindObjectsByType<Camera>(FindObjectsSortMode.None), x => x.enabled);

        /// <summary>
        /// Only an orthographic projection about the camera's position is computed, with rotation
        /// and the orthographic flag ignored. For example, with orthographicSize 5 and a camera at
        /// the origin, the top screen edge maps to y = 5.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
                c.y + (p.y / Screen.height * 2f - 1f) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(((p.x - c.x) / (orthographicSize * aspect) + 1f) * 0.5f * Screen.width,
                ((p.y - c.y) / orthographicSize + 1f) * 0.5f * Screen.height, p.z - c.z);
        }
    }

    public class Canvas : Behaviour { public Camera worldCamera; }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop;
        float _time, _startedAt;
        public bool isPlaying { get; private set; }
        /// <summary>Play position in seconds: it runs on with the game's unscaled time while playing.</summary>
        public float time
        {
            get => isPlaying ? Time.unscaledTime - _startedAt : _time;
            set { _time = value; _startedAt = Time.unscaledTime - value; }
        }
        public void Play() { _startedAt = Time.unscaledTime - _time; isPlaying = true; }
        public void Stop() { _time = 0; isPlaying = false; }
        /// <summary>
        /// Plays nothing and does not touch isPlaying or time.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        Material _material;
        public Material material { get => _material ??= new Material((Shader)null); set => _material = value; }
    }

    public class Slider : Behaviour { public float value; }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public enum LightType { Parametric, Global = 4 }
        public LightType lightType;
        public float intensity = 1f;
        public Color color = Color.white;
    }
}

namespace Unity.Mathematics
{
    public struct quaternion
    {
        public UnityEngine.Vector4 value;
        public static readonly quaternion identity = new quaternion { value = new UnityEngine.Vector4(0, 0, 0, 1) };
        public static implicit operator UnityEngine.Quaternion(quaternion q) => new UnityEngine.Quaternion(q.value.x, q.value.y, q.value.z, q.value.w);
    }
}
