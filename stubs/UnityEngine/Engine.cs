// Stand-in for the Unity engine: the frame loop, scenes, prefabs, time, input and quitting, written
// from the calls that src/ makes. It is not the engine; the example program drives it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Networking;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 0.02f;

        // The live objects of the scene, in the order they were made; prefabs are not among them.
        public static List<GameObject> objects = new List<GameObject>();
        public static bool quit;
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static string activeScene, pendingScene;
        internal static Action onLoad;
        internal static int frames;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(object, FieldInfo), object> synced = new Dictionary<(object, FieldInfo), object>();

        // A fresh world: no objects, scenes, prefabs, input or network.
        public static void Reset()
        {
            objects = new List<GameObject>();
            quit = false;
            doomed.Clear();
            prefabs.Clear();
            scenes.Clear();
            synced.Clear();
            activeScene = pendingScene = null;
            onLoad = null;
            frames = 0;
            Input.held.Clear();
            Input.Clear();
            Input.mousePosition = Vector3.zero;
            Physics.touching.Clear();
            NetworkServer.Reset();
        }

        public static void AddScene(string name, Action build) => scenes[name] = build;

        // Takes the object and its children out of the scene: a prefab gets no frames and no Find sees it.
        public static void AddPrefab(string name, GameObject prefab)
        {
            Remove(prefab);
            prefabs[name] = prefab;
        }

        static void Remove(GameObject go)
        {
            objects.Remove(go);
            foreach (Transform child in go.transform) Remove(child.gameObject);
        }

        // Destroys every root object that is not kept, builds the named scene and wakes it.
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.kept).ToList()) Kill(go);
            activeScene = name;
            scenes[name]();
            foreach (GameObject go in objects.ToList()) Wake(go);
            Action loaded = onLoad;
            onLoad = null;
            loaded?.Invoke();
        }

        internal static void Wake(GameObject go)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => !b.awake).ToList())
            {
                b.awake = true;
                b.Call("Awake");
            }
            foreach (Transform child in go.transform) Wake(child.gameObject);
        }

        static void Kill(GameObject go)
        {
            go.gone = true;
            foreach (Component c in go.components) c.gone = true;
            objects.Remove(go);
            foreach (Transform child in go.transform) Kill(child.gameObject);
            go.transform.parent = null;
        }

        static MonoBehaviour[] Scripts() => Object.FindObjectsOfType<MonoBehaviour>();

        // One frame of 0.02 s.
        public static void Frame()
        {
            frames++;
            foreach (MonoBehaviour b in Scripts().Where(b => b.enabled && !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (MonoBehaviour b in Scripts()) if (b.enabled && b.started) b.Call("FixedUpdate");
            Physics.Simulate();
            foreach (MonoBehaviour b in Scripts()) if (b.enabled && b.started) b.Call("Update");
            CallHooks();
            foreach (GameObject go in doomed) Kill(go);
            doomed.Clear();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
            Input.Clear();
        }

        // A SyncVar whose value changed since the last frame has its hook called with the new value.
        static void CallHooks()
        {
            foreach (NetworkBehaviour b in Object.FindObjectsOfType<NetworkBehaviour>())
            {
                foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    string hook = f.GetCustomAttribute<SyncVarAttribute>()?.hook;
                    if (hook == null) continue;
                    object now = f.GetValue(b);
                    if (synced.TryGetValue((b, f), out object last) && !Equals(last, now)) b.Call(hook, now);
                    synced[(b, f)] = now;
                }
            }
        }
    }

    public enum KeyCode { W, A, S, D, UpArrow, DownArrow, LeftArrow, RightArrow, Q, E, N, H, Return, Escape }

    public static class Input
    {
        // Set by the example: keys held through a line, keys and mouse buttons of its first frame.
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        public static readonly HashSet<int> clicked = new HashSet<int>();
        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetMouseButtonDown(int button) => clicked.Contains(button);
        public static bool GetMouseButtonUp(int button) => clicked.Contains(button);

        internal static void Clear()
        {
            pressed.Clear();
            clicked.Clear();
        }
    }

    public static class Time
    {
        public static float time => Engine.frames * Engine.Step;
        public static float deltaTime => Engine.Step;
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.prefabs[path];
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        // The scene is loaded at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
