// Stand-in for Unity: the engine's frame loop, scenes, physics 2D, input, time, animation, audio and
// PlayerPrefs, with only the members the game's scripts call. Host is the small API that plays it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    /// <summary>
    /// Simulates the runtime in discrete frames: Host keeps every object, coroutine, pending
    /// destroy, pressed key and trigger contact, and Frame runs lifecycle messages, physics,
    /// coroutines, destroys and scene switches in a fixed order. Time moves only as frames pass,
    /// and a requested scene is loaded only when a frame ends.
    /// </summary>
    public static class Host {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        internal static string pendingScene;
        internal static AsyncOperation pendingLoad;
        public static int frameCount;
        public static string scene = "";
        /// <summary>The scene names in build order, for Application.LoadLevel(int).</summary>
        public static readonly List<string> buildScenes = new List<string>();

        static List<MonoBehaviour> ActiveBehaviours() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void Send(string message) {
            foreach (MonoBehaviour behaviour in ActiveBehaviours()) {
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy) {
                    behaviour.Call(message);
                }
            }
        }

        /// <summary>One frame: Awake for what the host built, Start, FixedUpdate, physics, Update, coroutines, destroys, scene loads.</summary>
        public static void Frame() {
            frameCount++;
            ActiveBehaviours().ForEach(b => b.AwakeOnce());
            foreach (MonoBehaviour behaviour in ActiveBehaviours().Where(b => b.enabled && !b.started)) {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            // Exactly one FixedUpdate and one physics step run per frame, whereas Unity runs as
            // many as its fixed timestep calls for, which may be none or several.
            Send("FixedUpdate");
            PhysicsStep();
            Send("Update");
            foreach (Coroutine coroutine in coroutines.ToList()) {
                if (coroutine.Stopped) {
                    coroutine.done = true;
                } else if (!coroutine.done && coroutine.Ready) {
                    try {
                        coroutine.Step();
                    } catch (Exception e) {
                        coroutine.done = true;
                        Console.WriteLine("Exception in a coroutine: " + e);
                    }
                }
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Object obj in toDestroy.ToList()) {
                if (obj is GameObject gameObject) {
                    gameObject.DestroyNow();
                } else {
                    obj.destroyed = true;
                    ((Component)obj).gameObject.components.Remove((Component)obj);
                }
            }
            toDestroy.Clear();
            if (pendingLoad != null && pendingLoad.allowSceneActivation) {
                pendingLoad.isDone = true;
                pendingScene = pendingLoad.sceneName;
                pendingLoad = null;
            }
            if (pendingScene != null) {
                LoadScene(pendingScene);
            }
            keysDown.Clear();
        }

        public static void Frames(int count) {
            for (int i = 0; i < count; i++) {
                Frame();
            }
        }

        public static void Wait(float seconds) => Frames((int)Math.Ceiling(seconds / Time.deltaTime - 0.001));

        static void PhysicsStep() {
            List<Collider2D> colliders = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>()).ToList();
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    // Any two overlapping active colliders raise trigger messages here, with no
                    // check for isTrigger or a Rigidbody2D, both of which Unity requires.
                    if (colliders[i].IsTouching(colliders[j])) {
                        touching.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in contacts.Where(p => !touching.Contains(p))) {
                Trigger("OnTriggerExit2D", a, b);
            }
            foreach ((Collider2D a, Collider2D b) in touching) {
                Trigger(contacts.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D", a, b);
            }
            contacts = touching;
        }

        static void Trigger(string message, Collider2D a, Collider2D b) {
            if (a.gameObject.activeInHierarchy) {
                a.gameObject.SendMessage(message, b);
            }
            if (b.gameObject.activeInHierarchy) {
                b.gameObject.SendMessage(message, a);
            }
        }

        /// <summary>Loads a scene now: each object that DontDestroyOnLoad did not keep is destroyed.</summary>
        public static void LoadScene(string name) {
            pendingScene = null;
            objects.Where(o => o.transform.parent == null && !o.kept).ToList().ForEach(o => o.DestroyNow());
            scene = name;
            Console.WriteLine("scene " + name);
        }

        public static void PressKey(KeyCode key) {
            keysDown.Add(key);
            Frame();
        }

        /// <summary>A Button's onClick when it is interactable and enabled, else OnMouseDown and OnMouseUp.</summary>
        public static void Click(GameObject target) {
            if (!target.activeInHierarchy) {
                return;
            }
            UI.Button button = target.GetComponent<UI.Button>();
            if (button != null && button.interactable && button.enabled) {
                button.onClick.Invoke();
            } else {
                Input.mousePosition = target.transform.position;
                // OnMouseDown and OnMouseUp are sent whether or not the object has a collider;
                // Unity sends them only to an object whose collider is under the pointer.
                target.SendMessage("OnMouseDown");
                target.SendMessage("OnMouseUp");
            }
        }

        public static void Drag(GameObject item, GameObject target) {
            Input.mousePosition = item.transform.position;
            item.SendMessage("OnMouseDown");
            Input.mousePosition = target.transform.position;
            item.SendMessage("OnMouseDrag");
            Frame();
            item.SendMessage("OnMouseUp");
            Frame();
        }

        /// <summary>Empties the engine: every object, coroutine, pending load and key; the clock starts again.</summary>
        public static void Reset() {
            objects.ToList().ForEach(o => o.DestroyNow());
            coroutines.Clear();
            toDestroy.Clear();
            keysDown.Clear();
            contacts.Clear();
            pendingScene = null;
            pendingLoad = null;
            frameCount = 0;
            scene = "";
        }
    }

    public static class Time {
        /// <summary>
        /// deltaTime is fixed, so Time.time is frameCount times 0.02 (50 frames give 1.0 second),
        /// whereas Unity measures real frame time.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float time => Host.frameCount * deltaTime;
    }

    public enum KeyCode { None, Escape }

    public static class Input {
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) => Host.keysDown.Contains(key);
    }

    /// <summary>Screen and world coordinates are the same.</summary>
    public class Camera : Behaviour {
        public static Camera main = new Camera();

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public static class Screen {
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class SystemInfo {
        public static string deviceUniqueIdentifier => File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
    }

    /// <summary>Kept in PlayerPrefs.txt in the working directory and read back at the next start.</summary>
    public static class PlayerPrefs {
        const string File = "PlayerPrefs.txt";
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs => prefs ??= System.IO.File.Exists(File)
            ? System.IO.File.ReadAllLines(File).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static string GetString(string key) => Prefs.TryGetValue(key, out string value) ? value : "";
        public static void SetString(string key, string value) => Prefs[key] = value;
        /// <summary>
        /// Ints are stored as text, so GetInt also reads a value set with SetString if it parses;
        /// Unity keeps the types apart and gives 0 in that case.
        /// </summary>
        public static int GetInt(string key) => int.TryParse(GetString(key), out int value) ? value : 0;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static IEnumerable<KeyValuePair<string, string>> All => Prefs;
        public static void Save() => System.IO.File.WriteAllLines(File, Prefs.Select(p => p.Key + "\t" + p.Value));

        public static void DeleteAll() {
            Prefs.Clear();
            Save();
        }
    }

    public class Sprite : Object { }

    /// <summary>Art is not shipped: a blank placeholder named by its path.</summary>
    public static class Resources {
        /// <summary>
        /// Never returns null, whereas Unity's Resources.Load gives null for a path that holds no
        /// asset.
        /// </summary>
        public static T Load<T>(string path) where T : Object, new() => new T { name = path };
    }

    public class AsyncOperation : YieldInstruction {
        internal string sceneName;
        public bool allowSceneActivation = true;
        public bool isDone;
    }

    public static class Application {
        public static int loadedLevel => Host.buildScenes.IndexOf(Host.scene);

        public static void LoadLevel(string name) => Host.pendingScene = name;
        public static void LoadLevel(int index) => Host.pendingScene = Host.buildScenes[index];
    }

    public class Collider2D : Behaviour {
        public Vector2 offset;

        internal virtual Bounds Box => new Bounds { center = transform.position, size = transform.lossyScale };

        public bool IsTouching(Collider2D other) {
            Bounds a = Box, b = other.Box;
            // Boxes stay axis-aligned and ignore rotation, and the overlap is tested at the time
            // of the call, whereas Unity's IsTouching reads the contacts from the last physics
            // step.
            return gameObject.activeInHierarchy && other.gameObject.activeInHierarchy
                && Math.Abs(a.center.x - b.center.x) * 2 < Math.Abs(a.size.x) + Math.Abs(b.size.x)
                && Math.Abs(a.center.y - b.center.y) * 2 < Math.Abs(a.size.y) + Math.Abs(b.size.y);
        }
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1, 1);

        internal override Bounds Box {
            get {
                Vector3 scale = transform.lossyScale;
                return new Bounds {
                    center = transform.position + Vector3.Scale(new Vector3(offset.x, offset.y), scale),
                    size = Vector3.Scale(new Vector3(size.x, size.y), scale)
                };
            }
        }
    }

    /// <summary>Bounds follow the object's position and scale.</summary>
    public class Renderer : Component {
        public Bounds bounds => new Bounds { center = transform.position, size = transform.lossyScale };
    }

    public class SpriteRenderer : Renderer {
        public Color color = new Color(1, 1, 1, 1);
    }

    /// <summary>Keeps its parameters, the triggers set in order and the state last played; the clips are not rebuilt.</summary>
    public class Animator : Behaviour {
        public Dictionary<string, int> integers = new Dictionary<string, int>();
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public List<string> triggers = new List<string>();
        public string state;
        public bool stopped;

        /// <summary>
        /// Triggers are never consumed or reset, whereas in Unity a transition that uses a trigger
        /// clears it.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetInteger(string name, int value) => integers[name] = value;
        public int GetInteger(string name) => integers.TryGetValue(name, out int value) ? value : 0;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        public void Play(string stateName) {
            state = stateName;
            stopped = false;
        }

        public void Stop() => stopped = true;

        internal override Component Copy() {
            Animator copy = (Animator)base.Copy();
            copy.integers = new Dictionary<string, int>(integers);
            copy.bools = new Dictionary<string, bool>(bools);
            copy.triggers = new List<string>(triggers);
            return copy;
        }
    }

    /// <summary>Plays for the clip's length in simulated time.</summary>
    public class Animation : Behaviour {
        public float length = 1;
        float startedAt = float.NaN;

        public bool isPlaying => Time.time < startedAt + length;

        public void Play() => startedAt = Time.time;
    }

    /// <summary>Prints audio NAME when it plays; there is no sound.</summary>
    public class AudioSource : Behaviour {
        public void Play() => Console.WriteLine("audio " + name);
        public void Stop() { }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        public static void LoadScene(string sceneName) => Host.pendingScene = sceneName;

        /// <summary>The switch waits until allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) {
            Host.pendingLoad = new AsyncOperation { sceneName = sceneName };
            return Host.pendingLoad;
        }
    }
}
