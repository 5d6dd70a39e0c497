// Stand-in for the engine (UnityEngine): rendering — renderers, particles, materials, textures, meshes, lights, cameras, render settings. Holds values; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum LightShadows { None, Hard, Soft }
    public enum ShadowQuality { Disable, HardOnly, All }
    public enum ShadowResolution { Low, Medium, High, VeryHigh }
    public enum AnisotropicFiltering { Disable, Enable, ForceEnable }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        public static int PropertyToID(string name)
        {
            lock (_ids) { if (!_ids.TryGetValue(name, out int id)) _ids[name] = id = _ids.Count + 1; return id; }
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        readonly Dictionary<int, Color> _colors = new Dictionary<int, Color>();
        readonly Dictionary<int, Vector4> _vectors = new Dictionary<int, Vector4>();
        readonly Dictionary<int, Vector2> _offsets = new Dictionary<int, Vector2>();
        /// <summary>
        /// The shader argument is ignored, and the material keeps no shader.
        /// </summary>
        public Material(Shader shader) { }
        public Material(Material source)
        {
            name = source.name; mainTexture = source.mainTexture;
            _floats = new Dictionary<int, float>(source._floats); _colors = new Dictionary<int, Color>(source._colors);
            _vectors = new Dictionary<int, Vector4>(source._vectors); _offsets = new Dictionary<int, Vector2>(source._offsets);
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get; set; }
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int id, float value) => _floats[id] = value;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int id) => _floats.TryGetValue(id, out var v) ? v : 0f;
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int id, Color value) => _colors[id] = value;
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int id) => _colors.TryGetValue(id, out var v) ? v : default;
        public void SetVector(string name, Vector4 value) => _vectors[Shader.PropertyToID(name)] = value;
        public void SetTextureOffset(string name, Vector2 value) => _offsets[Shader.PropertyToID(name)] = value;
    }

    public class Texture : Object
    {
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        /// <summary>
        /// Does nothing here: the anisotropic filtering limits are not stored.
        /// </summary>
        public static void SetGlobalAnisotropicFilteringLimits(int forcedMin, int globalMax) { }
    }
    public class Texture2D : Texture { }
    public class RenderTexture : Texture { }
    public class Mesh : Object { }

    public static class Graphics
    {
        /// <summary>
        /// Draws nothing and leaves dest unchanged, unlike Unity, which renders source into dest
        /// through the material.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public class Renderer : Component
    {
        Material[] _shared = new Material[0];
        bool _instanced;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Always a zero-size box at the transform position, or at the origin when there is no
        /// transform, unlike Unity, which bounds the rendered geometry in world space.
        /// </summary>
        public Bounds bounds => new Bounds(transform != null ? transform.position : Vector3.zero, Vector3.zero);
        public Material sharedMaterial { get => _shared.Length > 0 ? _shared[0] : null; set { _shared = new[] { value }; _instanced = false; } }
        // As in the engine, reading material(s) gives this renderer its own copies of the shared ones.
        public Material material { get { Instance(); return sharedMaterial; } set => sharedMaterial = value; }
        public Material[] materials { get { Instance(); return (Material[])_shared.Clone(); } set { _shared = (Material[])value.Clone(); _instanced = true; } }
        void Instance()
        {
            if (_instanced) return;
            if (_shared.Length == 0) _shared = new[] { new Material((Shader)null) };
            for (int i = 0; i < _shared.Length; i++) if (_shared[i] != null) _shared[i] = new Material(_shared[i]);
            _instanced = true;
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        readonly Dictionary<int, float> _blend = new Dictionary<int, float>();
        public Mesh sharedMesh { get; set; }
        public void SetBlendShapeWeight(int index, float value) => _blend[index] = value;
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }
    public class LineRenderer : Renderer
    {
        readonly List<Vector3> _points = new List<Vector3>();
        public Vector3 GetPosition(int index) => index < _points.Count ? _points[index] : Vector3.zero;
        /// <summary>
        /// Grows the list to fit any index; Unity needs positionCount set first and reports an
        /// error for an index beyond it.
        /// </summary>
        public void SetPosition(int index, Vector3 position)
        {
            while (_points.Count <= index) _points.Add(Vector3.zero);
            _points[index] = position;
        }
    }
    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Returns the same mesh as sharedMesh, whereas Unity's getter gives this filter its own
        /// copy.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class ParticleSystem : Component
    {
        MinMaxGradient _startColor = new MinMaxGradient(new Color(1, 1, 1, 1));
        MinMaxCurve _startLifetime = 5f, _startSpeed = 5f, _rateOverTime = 10f, _startRotationY = 0f;
        int _maxParticles = 1000;
        bool _loop = true;
        float _radius = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only sets isPlaying, and no particles are ever emitted; Clear likewise does nothing.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Clear() { }
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
        // The modules are views on their system, as in the engine: setting a value on a copy changes the system.
        public struct MainModule
        {
            readonly ParticleSystem p;
            internal MainModule(ParticleSystem p) { this.p = p; }
            public MinMaxGradient startColor { get => p._startColor; set => p._startColor = value; }
            public MinMaxCurve startLifetime { get => p._startLifetime; set => p._startLifetime = value; }
            public MinMaxCurve startSpeed { get => p._startSpeed; set => p._startSpeed = value; }
            public MinMaxCurve startRotationY { get => p._startRotationY; set => p._startRotationY = value; }
            public int maxParticles { get => p._maxParticles; set => p._maxParticles = value; }
            public bool loop { get => p._loop; set => p._loop = value; }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem p;
            internal EmissionModule(ParticleSystem p) { this.p = p; }
            public MinMaxCurve rateOverTime { get => p._rateOverTime; set => p._rateOverTime = value; }
        }
        public struct ShapeModule
        {
            readonly ParticleSystem p;
            internal ShapeModule(ParticleSystem p) { this.p = p; }
            public float radius { get => p._radius; set => p._radius = value; }
        }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
        public float intensity { get; set; } = 1f;
        public float shadowStrength { get; set; } = 1f;
        public LightShadows shadows { get; set; }
        public Texture cookie { get; set; }
    }

    public class Camera : Behaviour
    {
        public float farClipPlane { get; set; } = 1000f;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        /// <summary>
        /// Always the main camera here; Unity gives the camera that is currently rendering, which
        /// is null outside rendering.
        /// </summary>
        public static Camera current => main;
        // The first enabled, active camera tagged MainCamera, or null.
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public void ResetCullingMatrix() { }
        /// <summary>
        /// The screen point is ignored, so every ray starts at the camera and runs along its
        /// forward axis, unlike Unity, which aims the ray through the given point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(transform.position, transform.forward);
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static float ambientIntensity { get; set; } = 1f;
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
        public static Material skybox { get; set; }
        public static Light sun { get; set; }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; }
        public static float lodBias { get; set; } = 1f;
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;
    }
}
