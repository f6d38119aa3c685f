// Stand-in for the Unity player: the frame loop that a host (the example or a test) runs, with the
// engine's messages, coroutines and time, and the player's static services (Time, Input, Debug,
// Resources, scenes, PlayerPrefs). Host is the stand-in's own API, not Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Host
    {
        internal static List<GameObject> Live = new List<GameObject>();
        internal static List<GameObject> Pending;
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();

        /// <summary>The scenes that SceneManager.LoadScene builds, by name.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        /// <summary>The prefabs that Resources.Load&lt;GameObject&gt; gives, by path, built on first use.</summary>
        public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();

        internal static readonly Dictionary<string, GameObject> BuiltPrefabs = new Dictionary<string, GameObject>();
        internal static string PendingScene;

        internal static bool Building => Pending != null;

        internal static void Register(GameObject go) => (Pending ?? Live).Add(go);

        /// <summary>Builds objects as a scene is loaded: Awake and OnEnable run once all are built
        /// and their fields set.</summary>
        public static void Build(Action build)
        {
            var built = Collect(build);
            Adopt(built);
            if (Building) return;
            foreach (var go in built.Where(go => go.transform.parent == null || !built.Contains(go.transform.parent.gameObject)))
            {
                Awaken(go);
            }
        }

        /// <summary>Builds a prefab: an object outside the scene that gets no messages until cloned.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            GameObject prefab = null;
            Collect(() => prefab = build());
            return prefab;
        }

        internal static List<GameObject> Collect(Action build)
        {
            var outer = Pending;
            var built = Pending = new List<GameObject>();
            try
            {
                build();
            }
            finally
            {
                Pending = outer;
            }
            return built;
        }

        /// <summary>Puts built objects in the scene being built, or in the live one.</summary>
        internal static void Adopt(List<GameObject> built) => (Pending ?? Live).AddRange(built);

        internal static void Awaken(GameObject root)
        {
            foreach (var t in root.transform.SelfAndDescendants().ToList().Where(t => t.gameObject.activeInHierarchy))
            {
                foreach (var component in t.gameObject.Components.ToList())
                {
                    Awaken(component);
                }
            }
        }

        internal static void Awaken(Component component)
        {
            if (!(component is Behaviour behaviour) || component.Destroyed || !component.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!behaviour.Awoken)
            {
                behaviour.Awoken = true;
                behaviour.Send("Awake");
            }
            if (behaviour.isActiveAndEnabled)
            {
                behaviour.Send("OnEnable");
            }
        }

        internal static void Deactivate(GameObject root, bool destroy)
        {
            Walk(root.transform, !destroy || root.activeInHierarchy, root, destroy);
        }

        private static void Walk(Transform t, bool active, GameObject root, bool destroy)
        {
            var go = t.gameObject;
            active = active && (go == root || go.ActiveSelf);
            foreach (var component in go.Components.ToList())
            {
                if (component is Behaviour b && b.Awoken && active && b.enabled)
                {
                    b.Send("OnDisable");
                }
                if (component is MonoBehaviour m)
                {
                    StopAll(m);
                    if (destroy && m.Awoken) m.Send("OnDestroy");
                }
                component.Destroyed |= destroy;
            }
            foreach (var child in t.Children.ToList())
            {
                Walk(child, active, root, destroy);
            }
            if (destroy)
            {
                go.Destroyed = true;
                Live.Remove(go);
            }
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { Owner = owner };
            coroutine.Stack.Push(routine);
            Coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in Coroutines.Where(c => c.Owner == owner))
            {
                c.Done = true;
            }
        }

        /// <summary>Runs the coroutine to its next yield; a yielded IEnumerator runs nested.</summary>
        private static void Step(Coroutine c)
        {
            c.SteppedFrame = Time.frameCount;
            while (!c.Done)
            {
                var top = c.Stack.Peek();
                if (!top.MoveNext())
                {
                    c.Stack.Pop();
                    c.Done = c.Stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    c.Stack.Push(nested);
                    continue;
                }
                c.Waiting = top.Current;
                c.WaitUntil = Time.time + (top.Current is WaitForSeconds w ? w.Seconds : 0f);
                return;
            }
        }

        private static void Resume(bool endOfFrame)
        {
            Coroutines.RemoveAll(c => c.Done || c.Owner == null);
            foreach (var c in Coroutines.ToList())
            {
                var ready = endOfFrame ? c.Waiting is WaitForEndOfFrame
                    : !(c.Waiting is WaitForEndOfFrame) && c.SteppedFrame < Time.frameCount && Time.time >= c.WaitUntil
                      && !(c.Waiting is Coroutine inner && !inner.Done) && !(c.Waiting is CustomYieldInstruction custom && custom.keepWaiting);
                if (ready && !c.Done)
                {
                    Step(c);
                }
            }
        }

        private static IEnumerable<Behaviour> Behaviours()
        {
            return Live.ToList().SelectMany(go => go.Components.ToList()).OfType<Behaviour>();
        }

        private static void SendAll(string message, Func<MonoBehaviour, bool> when = null, params object[] args)
        {
            foreach (var b in Behaviours().OfType<MonoBehaviour>())
            {
                if (b.isActiveAndEnabled && b.Started && (when == null || when(b)))
                {
                    b.Send(message, args);
                }
            }
        }

        /// <summary>Runs one frame as the Unity player does: the scene asked for is loaded, then Start,
        /// FixedUpdate, Update, coroutines, LateUpdate, OnGUI and the end-of-frame coroutines.</summary>
        public static void Frame(float deltaTime = 1f / 30f)
        {
            if (PendingScene != null)
            {
                SceneManagement.SceneManager.Load();
            }
            Time.frameCount++;
            Time.time += deltaTime;
            foreach (var b in Behaviours().OfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled && !b.Started))
            {
                b.Started = true;
                b.Send("Start");
            }
            // This stub sends FixedUpdate exactly once per frame, with deltaTime set to
            // fixedDeltaTime, whereas Unity runs it zero or more times per frame to keep up with
            // the fixed timestep.
            Time.deltaTime = Time.fixedDeltaTime;
            SendAll("FixedUpdate");
            Time.deltaTime = deltaTime;
            SendAll("Update");
            Resume(false);
            SendAll("LateUpdate");
            // This stub sends OnGUI once per frame, whereas Unity sends it once per GUI event,
            // which means at least a layout and a repaint pass each frame.
            SendAll("OnGUI");
            Resume(true);
            GUILayout.Clicked.Clear();
            Input.Released.Clear();
        }

        public static void Frames(int count, float deltaTime = 1f / 30f)
        {
            for (var i = 0; i < count; i++) Frame(deltaTime);
        }

        /// <summary>Sends OnApplicationPause to every script, as the player does when the app goes to
        /// the background and back.</summary>
        public static void Pause(bool paused) => SendAll("OnApplicationPause", null, paused);

        /// <summary>Quits the player: OnApplicationQuit goes to every script and PlayerPrefs are saved.</summary>
        public static void Quit()
        {
            SendAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Presses and releases a key: GetKeyUp sees it in the next frame.</summary>
        public static void Press(KeyCode key) => Input.Released.Add(key);

        /// <summary>Clicks the GUILayout button with this label in the next frame's OnGUI.</summary>
        public static void Click(string label) => GUILayout.Clicked.Add(label);

        /// <summary>Ends the player: a new start follows, with the saved PlayerPrefs read back.</summary>
        public static void Reset()
        {
            foreach (var go in Live.ToList())
            {
                go.Destroyed = true;
            }
            Live.Clear();
            Coroutines.Clear();
            BuiltPrefabs.Clear();
            PendingScene = null;
            Time.time = 0;
            Time.frameCount = 0;
            PlayerPrefs.Values = null;
            GUILayout.Clicked.Clear();
            Analytics.Analytics.Sent.Clear();
            Input.Released.Clear();
            SceneManagement.SceneManager.Clear();
        }
    }

    /// <summary>Draws nothing: a button is pressed when the host has clicked its label.</summary>
    public static class GUILayout
    {
        internal static readonly HashSet<string> Clicked = new HashSet<string>();

        /// <summary>
        /// Unity answers true for a button the user clicked. Here the first Button call with a
        /// label the host clicked takes the click and answers true, so a second button with the
        /// same label in that frame gets false.
        /// </summary>
        public static bool Button(string text) => Clicked.Remove(text);
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = 1f / 30f;
        public static float time { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public class Logger
        {
            public bool logEnabled = true;
        }

        public static readonly Logger logger = new Logger();

        public static void Log(object message)
        {
            // Unity writes the message to its console and log file, whereas this stub writes it to
            // standard output.
            if (logger.logEnabled) Console.WriteLine(message);
        }
    }

    public static class Resources
    {
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");

        private static readonly Dictionary<Type, string[]> Extensions = new Dictionary<Type, string[]>
        {
            { typeof(TextAsset), new[] { ".json", ".txt", ".bytes" } },
            { typeof(Sprite), new[] { ".png", ".jpg" } },
            { typeof(Texture2D), new[] { ".png", ".jpg" } },
            { typeof(AudioClip), new[] { ".wav", ".ogg", ".mp3" } },
        };

        /// <summary>A missing path gives null, as in Unity.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
            {
                if (!Host.BuiltPrefabs.TryGetValue(path, out var prefab) && Host.Prefabs.TryGetValue(path, out var build))
                {
                    // Unity loads a prefab asset from the project, whereas this stub builds it
                    // from Host.Prefabs on the first load and gives that same object until
                    // Host.Reset.
                    prefab = Host.BuiltPrefabs[path] = Host.Prefab(build);
                }
                return prefab as T;
            }
            // This stub loads only the types listed in Extensions, and any other type throws
            // KeyNotFoundException; Unity loads any asset type and gives null on a miss.
            var file = Extensions[typeof(T)].Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
            return file == null ? null : Asset<T>(file);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var folder = Path.Combine(Root, path);
            if (!Directory.Exists(folder)) return new T[0];
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Where(f => Extensions[typeof(T)].Contains(Path.GetExtension(f))).Select(Asset<T>).ToArray();
        }

        private static T Asset<T>(string file) where T : Object
        {
            // Only the name is set, plus the text for a TextAsset, so a sprite, texture or sound
            // comes back blank here, without the file content that Unity would load.
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = Path.GetFileNameWithoutExtension(file);
            if (asset is TextAsset text) text.text = File.ReadAllText(file);
            return asset;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Kept in playerprefs.json in the folder that PLAYERPREFS_DIR names (the output
    /// folder when unset).</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// This stub keeps only string values, whereas Unity's PlayerPrefs also store ints and
        /// floats and can delete keys.
        /// </summary>
        internal static Dictionary<string, string> Values;

        private static string FilePath => Path.Combine(Environment.GetEnvironmentVariable("PLAYERPREFS_DIR") ?? AppContext.BaseDirectory, "playerprefs.json");

        private static Dictionary<string, string> Prefs => Values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetString(string key, string value) => Prefs[key] = value;

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void Clear() => sceneLoaded = null;

        /// <summary>The scene is loaded at the start of the next frame, as in Unity.</summary>
        public static void LoadScene(string sceneName) => Host.PendingScene = sceneName;

        internal static void Load()
        {
            var name = Host.PendingScene;
            Host.PendingScene = null;
            foreach (var go in Host.Live.Where(go => go.transform.parent == null && !go.KeepOnLoad).ToList())
            {
                Object.Destroy(go);
            }
            Host.Build(Host.Scenes[name]);
            if (sceneLoaded != null) sceneLoaded(new Scene { name = name }, LoadSceneMode.Single);
        }
    }
}
