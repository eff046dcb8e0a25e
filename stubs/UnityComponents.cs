// Stand-in for the Unity engine's built-in components and services (namespace UnityEngine): physics parts that the
// host drives by hand, renderers, audio, animation, navigation, storage (Application, PlayerPrefs) and the attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public Type type; public RequireComponent(Type type) { this.type = type; } }
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class Header : Attribute { public Header(string header) { } }
    public class Tooltip : Attribute { public Tooltip(string tooltip) { } }
    public class TextArea : Attribute { }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute { public string item; public ContextMenu(string item) { this.item = item; } }

    public class Collider : Behaviour { public bool isTrigger; }
    public class BoxCollider : Collider { public Vector3 center; public Vector3 size = Vector3.one; }
    public class SphereCollider : Collider { public float radius = 0.5f; }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
    }

    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

    public class Rigidbody : Component
    {
        public bool isKinematic, useGravity = true;
        public float mass = 1, drag, angularDrag = 0.05f;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
    }

    public class ConfigurableJoint : Component
    {
        public Rigidbody connectedBody;
        public bool autoConfigureConnectedAnchor = true;
        public Vector3 connectedAnchor;
    }

    /// <summary>A flat terrain: its height everywhere is <see cref="height"/>.</summary>
    public class Terrain : Behaviour
    {
        public float height;
        public float SampleHeight(Vector3 worldPosition) => height;
    }

    public class Sprite : Object { }
    public class Renderer : Behaviour { }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite; }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];
        public float startWidth, endWidth;
        public void SetPositions(Vector3[] p) => positions = p.ToArray();
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public class ParticleSystem : Component
    {
        public bool loop, isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var b) && b;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip, lastOneShot;
        public bool loop, isPlaying;
        /// <summary>
        /// Play and Stop only set isPlaying. Unlike Unity, Play needs no clip, and isPlaying stays
        /// true after a non-looping clip would have ended.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// Only records the clip in lastOneShot; unlike Unity, nothing plays.
        /// </summary>
        public void PlayOneShot(AudioClip c) => lastOneShot = c;
    }

    /// <summary>Walks straight to its destination at its speed each frame (no navigation mesh).</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        public Vector3 destination;
        public float remainingDistance => Vector3.Distance(transform.position, destination);
        /// <summary>
        /// Always returns true, whereas Unity returns false when the destination cannot be
        /// requested.
        /// </summary>
        public bool SetDestination(Vector3 target) { destination = target; Engine.Walkers.Add(this); return true; }
        internal void Walk(float dt) { if (enabled && gameObject.activeInHierarchy) transform.position = Vector3.MoveTowards(transform.position, destination, speed * dt); }
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Draws nothing, unlike Unity, which draws the sphere in the Scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player" };
        /// <summary>
        /// Only the listed names resolve. Unlike Unity, layer names set in a project's settings
        /// beyond these give -1.
        /// </summary>
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
    }

    public static class Application
    {
        /// <summary>
        /// Always true here, whereas in the Unity Editor it is false outside Play mode.
        /// </summary>
        public static bool isPlaying => true;
        /// <summary>The folder named by PERSISTENT_DATA_PATH, else "save" under the working folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                p = string.IsNullOrEmpty(p) ? Path.Combine(Directory.GetCurrentDirectory(), "save") : p;
                Directory.CreateDirectory(p);
                return p;
            }
        }
    }

    /// <summary>Integer keys kept in the file playerprefs.txt of the persistent data folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> keys;
        static string loadedFrom;
        static string File => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, int> Keys
        {
            get
            {
                if (keys == null || loadedFrom != File)
                {
                    loadedFrom = File;
                    keys = System.IO.File.Exists(File)
                        ? System.IO.File.ReadAllLines(File).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                        : new Dictionary<string, int>();
                }
                return keys;
            }
        }

        public static bool HasKey(string key) => Keys.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Keys.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Changes stay in memory until Save is called; unlike Unity, they are not written out when
        /// the application quits.
        /// </summary>
        public static void SetInt(string key, int value) => Keys[key] = value;
        public static void DeleteAll() { Keys.Clear(); Save(); }
        public static void Save() => System.IO.File.WriteAllLines(File, Keys.Select(k => k.Key + "=" + k.Value));
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.SceneName };
    }
}
