// Stand-in for the Unity engine: the built-in components and services the scripts call (camera,
// renderers, animator, audio, colliders, time, input, PlayerPrefs, Resources, JSON, random).
// It draws nothing and plays no sound. Not Unity's code; written from what the scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed at 1080 by 1920 unless the host sets them, while Unity reports the real
        /// window size and has no setters.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 320;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.pointer;
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public enum SystemLanguage { English, Chinese, ChineseSimplified }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>Set by Quit; the host ends the program.</summary>
        public static bool quit { get; internal set; }
        public static string openedURL { get; internal set; }
        /// <summary>
        /// In this stub, Quit only raises the flag and OpenURL only records the address, while
        /// Unity closes the player and opens the link.
        /// </summary>
        public static void Quit() => quit = true;
        public static void OpenURL(string url) => openedURL = url;
    }

    public static class Debug
    {
        public static void Log(object message) => System.Diagnostics.Debug.WriteLine(message);
    }

    public static class Random
    {
        /// <summary>
        /// This stub seeds with 0, so every run draws the same numbers, while Unity seeds itself
        /// differently each run.
        /// </summary>
        static System.Random generator = new System.Random(0);
        public static void InitState(int seed) => generator = new System.Random(seed);
        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);
        /// <summary>Both ends included.</summary>
        public static float Range(float min, float max) => min + generator.Next(0, 1 << 24) / (float)((1 << 24) - 1) * (max - min);
        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.magnitude > 1);
                return v;
            }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
        float Scale => 2 * orthographicSize / Screen.height;

        /// <summary>
        /// This stub maps as an orthographic camera facing along z with no rotation, while Unity
        /// also handles perspective and rotated cameras.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * Scale, c.y + (p.y - Screen.height / 2f) * Scale, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / Scale + Screen.width / 2f, (p.y - c.y) / Scale + Screen.height / 2f, p.z - c.z);
        }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Color color = new Color(1, 1, 1);
        /// <summary>The sprite's size in world units, as the host gives it.</summary>
        public Vector2 size = new Vector2(1, 1);
        public Bounds bounds => new Bounds { center = transform.position, size = size };
    }

    public class LineRenderer : Behaviour
    {
        public Color startColor, endColor;
        Vector3[] points = new Vector3[0];
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public void SetPosition(int index, Vector3 p) => points[index] = p;
    }

    public enum ParticleSystemGradientMode { Color }

    public class ParticleSystem : Component
    {
        public MinMaxGradient startColor;
        public MainModule main => new MainModule { system = this };

        public struct MainModule
        {
            internal ParticleSystem system;
            public MinMaxGradient startColor { get => system.startColor; set => system.startColor = value; }
        }

        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color color;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        internal int layer;
        public float normalizedTime;
        public bool IsName(string name) => name == state || (layer == 0 && name == "Base Layer." + state);
    }

    public class Animator : Behaviour
    {
        /// <summary>The controller: the state names each layer holds, as the host gives them.</summary>
        public string[][] layers = new string[0][];
        public bool applyRootMotion;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<int, string> states = new Dictionary<int, string>();
        readonly Dictionary<int, float> times = new Dictionary<int, float>();

        int LayerOf(string state) => Array.FindIndex(layers, l => l.Contains(state));

        void Enter(int layer, string state)
        {
            states[layer] = state;
            times[layer] = 0;
        }

        public void Play(string state) => Enter(Math.Max(0, LayerOf(state)), state);

        /// <summary>
        /// In this stub, a trigger jumps straight into the same-named state on whichever layer
        /// holds one and is never consumed. Unity fires the transitions the controller defines and
        /// resets the trigger once one uses it.
        /// </summary>
        public void SetTrigger(string name)
        {
            parameters[name] = true;
            int layer = LayerOf(name);
            if (layer >= 0) Enter(layer, name);
        }

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo
        {
            layer = layer,
            state = states.GetValueOrDefault(layer),
            normalizedTime = times.GetValueOrDefault(layer)
        };

        internal void Advance(float dt)
        {
            // In this stub, normalizedTime grows by seconds, so 1 means one second. In Unity it is
            // the fraction of the clip played.
            foreach (int layer in times.Keys.ToList()) times[layer] += dt;
        }
    }

    public class AudioClip : Object
    {
        public float length = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        bool playing;
        float end, left;

        public bool isPlaying => playing && (loop || Time.time < end);

        public void Play()
        {
            end = Time.time + (left > 0 ? left : clip == null ? 0 : clip.length);
            left = 0;
            playing = true;
        }

        public void Pause()
        {
            left = isPlaying ? Math.Max(end - Time.time, 1e-3f) : 0;
            playing = false;
        }

        public void Stop() { playing = false; left = 0; }
    }

    public class Collider2D : Behaviour
    {
        /// <summary>
        /// In this stub, every collider is a circle of this radius around the object's position,
        /// ignoring scale and offset, while Unity uses each collider's own shape.
        /// </summary>
        public float radius = 0.5f;
        Vector2 Center => transform.position;
        internal bool Overlaps(Collider2D other) => (Center - other.Center).magnitude < radius + other.radius;
        internal bool Contains(Vector2 p) => (Center - p).magnitude <= radius;
    }

    public class CircleCollider2D : Collider2D { }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        static string file;

        internal static void Open(string path)
        {
            file = path;
            values.Clear();
            if (path != null && File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length == 2) values[parts[0]] = int.Parse(parts[1]);
                }
        }

        public static int GetInt(string key) => values.GetValueOrDefault(key);
        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            // This stub writes the file on every SetInt, while Unity keeps changes in memory until
            // Save is called or the player quits.
            if (file != null) File.WriteAllLines(file, values.Select(v => v.Key + "\t" + v.Value));
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>A GameObject from path.json (component type names to fields), or a TextAsset from the file's text. Loaded once.</summary>
        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue(path, out Object loaded)) return loaded;
            string file = Directory.GetFiles(Folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == path);
            if (file == null) return null;
            string text = File.ReadAllText(file);
            Object made;
            if (type == typeof(GameObject))
            {
                var g = new GameObject(path);
                Engine.Prefab(g);
                foreach (JsonProperty p in JsonDocument.Parse(text).RootElement.EnumerateObject())
                {
                    Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(p.Name)).First(x => x != null);
                    var c = (Component)Activator.CreateInstance(t);
                    Engine.Attach(g, c, false);
                    JsonUtility.FromJsonOverwrite(p.Value.GetRawText(), c);
                }
                made = g;
            }
            else made = new TextAsset { text = text, name = path };
            return cache[path] = made;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);

        public static void FromJsonOverwrite(string json, object target)
        {
            foreach (JsonProperty p in JsonDocument.Parse(json).RootElement.EnumerateObject())
            {
                // This stub sets any matching field, private ones too, while Unity's JsonUtility
                // fills only public or SerializeField fields.
                FieldInfo f = target.GetType().GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                f?.SetValue(target, p.Value.Deserialize(f.FieldType, options));
            }
        }
    }
}
