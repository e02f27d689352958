// Stand-in for the Unity engine's runtime services (Time, Application, Screen, Input, Debug,
// PlayerPrefs, Resources) and, in Player, the host's side that Unity itself would play: frames,
// taps, swipes, keys, contacts and a reset for tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "Pendulum");

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static int targetFrameRate { get; set; }

        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = value; }
        }
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; }
    }

    public static class Input
    {
        internal static bool mouseDown, mouseHeld, mouseUp;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool simulateMouseWithTouches { get; set; }
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Kept in one file under Application.persistentDataPath: read on first use, written on Save.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;

        internal static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Values => store ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();

        public static int GetInt(string key, int defaultValue = 0) => Values.Ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => Values.Ints[key] = value;
        public static string GetString(string key, string defaultValue = "") => Values.Strings.TryGetValue(key, out string value) ? value : defaultValue;
        public static void SetString(string key, string value) => Values.Strings[key] = value;
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));

        public static void DeleteAll()
        {
            Values.Ints.Clear();
            Values.Strings.Clear();
        }

        internal static void Forget() => store = null;
    }

    /// <summary>Returns what the host registered for a path, as the asset database would.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path) => assets.TryGetValue(path, out Object asset) ? asset : null;
    }

    /// <summary>
    /// Stand-in only: the host's side of the engine. It runs frames of 1/60 s and turns a
    /// person's taps, swipes, keys and the physics contacts into what the scripts receive.
    /// </summary>
    public static class Player
    {
        public const float FrameTime = 1f / 60f;
        internal static readonly List<(Object target, float time)> pendingDestroys = new List<(Object, float)>();

        /// <summary>Registers a prefab for Resources.Load; it stays out of the scene and is only copied.</summary>
        public static void RegisterResource(string path, GameObject prefab)
        {
            prefab.asset = true;
            prefab.activeSelf = true;
            Resources.assets[path] = prefab;
        }

        /// <summary>One frame: Start for new scripts, FixedUpdate, Update, then the destroys that are due.</summary>
        public static void Frame()
        {
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Behaviour[] scripts = GameObject.all.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
            foreach (Behaviour script in scripts)
            {
                if (script.running && !script.started)
                {
                    script.started = true;
                    script.SendMessage("Start");
                }
            }
            foreach (string message in new[] { "FixedUpdate", "Update" })
                foreach (Behaviour script in scripts)
                    if (script.running && script.started) script.SendMessage(message);
            Input.mouseDown = Input.mouseUp = false;
            Input.keysDown.Clear();
            foreach (var due in pendingDestroys.Where(d => d.time <= Time.time + 1e-4f).ToArray())
            {
                pendingDestroys.Remove(due);
                Object.DestroyImmediate(due.target);
            }
        }

        public static void Wait(float seconds)
        {
            for (int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-3); frames > 0; frames--) Frame();
        }

        /// <summary>Clicks the named button if it is active in the hierarchy; false if there is none.</summary>
        public static bool Click(string name)
        {
            var button = GameObject.all.FirstOrDefault(go => go.name == name && go.activeInHierarchy && go.GetComponent<UI.Button>() != null);
            button?.GetComponent<UI.Button>().onClick.Invoke();
            Frame();
            return button != null;
        }

        /// <summary>A finger put down mid-screen, dragged by the given pixels over a few frames, and lifted.</summary>
        public static void Swipe(Vector2 drag)
        {
            Vector3 start = new Vector3(Screen.width / 2f, Screen.height / 2f);
            Input.mousePosition = start;
            Input.mouseDown = Input.mouseHeld = true;
            Frame();
            Input.mousePosition = start + (Vector3)(drag / 2f);
            Frame();
            Input.mousePosition = start + (Vector3)drag;
            Input.mouseHeld = false;
            Input.mouseUp = true;
            Frame();
        }

        /// <summary>A key held down for one frame.</summary>
        public static void Key(KeyCode key)
        {
            Input.keysDown.Add(key);
            Frame();
        }

        /// <summary>A physics contact: each object's scripts get OnCollisionEnter2D naming the other, with the first one's velocity.</summary>
        public static void Contact(GameObject first, GameObject second)
        {
            Rigidbody2D body = first.GetComponent<Rigidbody2D>();
            Vector2 velocity = body != null ? body.velocity : Vector2.zero;
            foreach (var (self, other) in new[] { (first, second), (second, first) })
                foreach (MonoBehaviour script in self.GetComponents<MonoBehaviour>())
                    script.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = other, relativeVelocity = velocity });
            Frame();
        }

        /// <summary>For tests: every object goes, and the clock, input, resources and PlayerPrefs start anew.</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                go.destroyed = true;
                foreach (Component component in go.components) component.destroyed = true;
            }
            GameObject.all = new List<GameObject>();
            pendingDestroys.Clear();
            Resources.assets.Clear();
            Time.time = 0f;
            Time.timeScale = 1f;
            Input.keysDown.Clear();
            Input.mouseDown = Input.mouseHeld = Input.mouseUp = false;
            PlayerPrefs.Forget();
            File.Delete(PlayerPrefs.FilePath);
        }
    }
}
