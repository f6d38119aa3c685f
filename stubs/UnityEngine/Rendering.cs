// Stand-in for the Unity engine's rendering, physics, particle, animation and UI components. Nothing is
// drawn or simulated: each holds what the game sets on it, so that the game's code runs and can be read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();

        /// <summary>
        /// Any name gives a new Shader here, a new object on each call; Unity's Find returns null
        /// when no shader has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };

        public static int PropertyToID(string name)
        {
            if (!Ids.TryGetValue(name, out var id)) id = Ids[name] = Ids.Count + 1;
            return id;
        }
    }

    /// <summary>Holds the property values set on it, by property id.</summary>
    public class Material : Object
    {
        private readonly Dictionary<int, object> _values = new Dictionary<int, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _values = new Dictionary<int, object>(source._values);
        }

        public Shader shader { get; set; }

        private T Get<T>(string name, T defaultValue) => _values.TryGetValue(Shader.PropertyToID(name), out var value) ? (T)value : defaultValue;

        public bool HasProperty(string name) => _values.ContainsKey(Shader.PropertyToID(name));

        public void SetTexture(int id, Texture value) => _values[id] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public void SetInt(int id, int value) => _values[id] = value;
        public int GetInt(int id) => _values.TryGetValue(id, out var value) ? (int)value : 0;
        public void SetFloat(int id, float value) => _values[id] = value;
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public float GetFloat(string name) => Get(name, 0f);
        public void SetColor(string name, Color value) => _values[Shader.PropertyToID(name)] = value;
        public Color GetColor(string name) => Get(name, Color.white);
        public void SetTextureOffset(string name, Vector2 value) => _values[Shader.PropertyToID(name + "_ST.offset")] = value;
        public Vector2 GetTextureOffset(string name) => Get(name + "_ST.offset", Vector2.zero);
        public void SetTextureScale(string name, Vector2 value) => _values[Shader.PropertyToID(name + "_ST.scale")] = value;
        public Vector2 GetTextureScale(string name) => Get(name + "_ST.scale", new Vector2(1, 1));
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];

        /// <summary>Normals are not kept: nothing is lit.</summary>
        public void RecalculateNormals()
        {
        }

        /// <summary>Joins the meshes, each moved by its transform, into this one.</summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            vertices = combine.SelectMany(c => c.mesh.vertices.Select(c.transform.MultiplyPoint3x4)).ToArray();
            uv = combine.SelectMany(c => c.mesh.uv).ToArray();
            var offset = 0;
            triangles = combine.SelectMany(c =>
            {
                var start = offset;
                offset += c.mesh.vertices.Length;
                return c.mesh.triangles.Select(i => i + start);
            }).ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        private bool _instanced;

        public bool enabled = true;
        public Material sharedMaterial;

        /// <summary>The renderer's own copy of its material, made on first use, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!_instanced)
                {
                    sharedMaterial = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial);
                    _instanced = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                _instanced = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Canvas : Behaviour
    {
        public bool pixelPerfect;
    }

    /// <summary>Holds its velocities; forces change them at once (unit mass), nothing moves.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;

        public void AddForce(Vector3 force) => velocity += force * Time.fixedDeltaTime;

        public void AddTorque(Vector3 torque) => angularVelocity += torque * Time.fixedDeltaTime;

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            var away = transform.position - explosionPosition;
            var falloff = explosionRadius > 0 ? Mathf.Clamp01(1 - away.magnitude / explosionRadius) : 1f;
            velocity += (away.normalized + Vector3.up * upwardsModifier).normalized * explosionForce * falloff;
        }
    }

    public class MeshCollider : Component
    {
        public bool convex;
    }

    public static class Physics
    {
        internal static readonly HashSet<(int, int)> Ignored = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2) => Ignored.Add((layer1, layer2));

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => Ignored.Contains((layer1, layer2)) || Ignored.Contains((layer2, layer1));
    }

    public static class LayerMask
    {
        private static readonly string[] Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>
        /// Only these built-in names are known, so a layer named in the project's settings gives -1
        /// here, where Unity gives its index.
        /// </summary>
        public static int NameToLayer(string layerName) => System.Array.IndexOf(Layers, layerName);
    }

    public class ParticleSystem : Component
    {
        public float playbackSpeed = 1f;

        public bool isPlaying { get; private set; } = true;

        public void Stop() => isPlaying = false;
    }

    /// <summary>Holds its parameters: a trigger stays set until reset, as nothing consumes it.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> _parameters = new Dictionary<int, bool>();

        public float speed = 1f;

        /// <summary>
        /// Unity hashes the name, so its result is the same in every run; here it is the next
        /// number from the counter that Shader.PropertyToID uses, so an id depends on which names
        /// were asked for first.
        /// </summary>
        public static int StringToHash(string name) => Shader.PropertyToID(name);

        public void SetTrigger(int id) => _parameters[id] = true;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetBool(string name, bool value) => _parameters[StringToHash(name)] = value;
        public bool GetBool(string name) => _parameters.TryGetValue(StringToHash(name), out var value) && value;

        /// <summary>Starts the state over: its triggers are cleared.</summary>
        public void Play(string stateName) => _parameters.Clear();
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Always true here; Unity's Play returns false when there is no default clip to play.
        /// </summary>
        public bool Play() => isPlaying = true;
    }

    public static class RenderSettings
    {
        public static Color ambientSkyColor { get; set; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>Perspective projection to pixels; z is the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var h = Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2) * p.z;
            var aspect = (float)Screen.width / Screen.height;
            return new Vector3((p.x / (h * aspect) + 1) / 2 * Screen.width, (p.y / h + 1) / 2 * Screen.height, p.z);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Unity reports the real window size and gives no setter; here the size stays 1920 by 1080
        /// until code sets it, and WorldToScreenPoint reads it.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Material material;
        public float fillAmount = 1f;

        /// <summary>Nothing is drawn, so there is no size to take.</summary>
        public void SetNativeSize()
        {
        }
    }

    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void RemoveListener(UnityAction call) => _listeners.Remove(call);

        public void Invoke()
        {
            foreach (var listener in _listeners.ToList()) listener();
        }
    }
}
