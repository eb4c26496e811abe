// Plain stand-in for the Unity engine: the frame loop, coroutines, scenes and the engine's services
// (time, input, screen, saved settings, resources, log), as far as the game's scripts call them.
// The host program (the example, the tests) sets up each scene and calls Step once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Every object of the current scene, children included, in the order they were made.</summary>
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> coroutines = new List<Routine>();
        internal static readonly List<(GameObject obj, float left)> doomed = new List<(GameObject, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int? pendingScene;
        static int frame;

        /// <summary>The host's set-up of a scene by its build index.</summary>
        public static Action<int> setUp;
        public static int scene;

        /// <summary>Drops the current scene's objects and sets up the scene of that build index.</summary>
        public static void Open(int index)
        {
            objects.Clear();
            coroutines.Clear();
            doomed.Clear();
            Physics.touching.Clear();
            scene = index;
            setUp(index);
        }

        /// <summary>
        /// Takes an object and its children out of the scene: a destroyed object, or a prefab, which
        /// stays as it is while only its copies run.
        /// </summary>
        public static void Remove(GameObject obj)
        {
            objects.Remove(obj);
            foreach (Transform child in obj.transform.children) Remove(child.gameObject);
        }

        /// <summary>Advances the world by one frame of dt seconds.</summary>
        public static void Step(float dt)
        {
            frame++;
            Time.deltaTime = dt * Time.timeScale;
            foreach (MonoBehaviour script in Scripts().Where(s => !s.started))
            {
                script.started = true;
                Call(script, "Start", null);
            }
            Physics.Step();
            foreach (MonoBehaviour script in Scripts().Where(s => s.started))
            {
                if (script.enabled && script.gameObject.activeInHierarchy) Call(script, "Update", null);
            }
            foreach (Routine routine in coroutines.ToList())
            {
                if (routine.frame < frame && coroutines.Contains(routine) && (routine.wait -= Time.deltaTime) <= 0) Resume(routine);
            }
            foreach (NavMeshAgent agent in Active().SelectMany(o => o.components.OfType<NavMeshAgent>()).ToList())
            {
                agent.Move(Time.deltaTime);
            }
            for (int i = doomed.Count - 1; i >= 0; i--)
            {
                doomed[i] = (doomed[i].obj, doomed[i].left - Time.deltaTime);
                if (doomed[i].left <= 0)
                {
                    Remove(doomed[i].obj);
                    doomed.RemoveAt(i);
                }
            }
            Input.pressed = KeyCode.None;
            if (pendingScene != null)
            {
                int index = pendingScene.Value;
                pendingScene = null;
                Console.WriteLine("scene: " + index);
                Open(index);
            }
        }

        internal static IEnumerable<GameObject> Active() => objects.Where(o => o.activeInHierarchy);

        static List<MonoBehaviour> Scripts() => Active().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(s => s.enabled).ToList();

        internal static object Call(Component target, string name, object value)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                methods[(type, name)] = method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            object[] args = method == null || method.GetParameters().Length == 0 ? null : new[] { value };
            return method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void Run(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var started = new Routine { owner = owner, routine = routine, name = name };
            coroutines.Add(started);
            Resume(started);
        }

        static void Resume(Routine routine)
        {
            routine.frame = frame;
            if (!routine.routine.MoveNext())
            {
                coroutines.Remove(routine);
                return;
            }
            routine.wait = routine.routine.Current is WaitForSeconds w ? w.seconds : 0;
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public string name;
            public float wait;
            public int frame;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        /// <summary>The frame's seconds times timeScale.</summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        /// <summary>Set by the host: where the finger or mouse is, and the key pressed in this frame.</summary>
        public static Vector3 mousePosition;
        public static KeyCode pressed;

        public static bool GetKeyDown(KeyCode key) => pressed == key;
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 2340;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        public static bool hasQuit;

        public static void Quit()
        {
            hasQuit = true;
            Console.WriteLine("application quit");
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Saved settings, kept for the life of the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> saved = new Dictionary<string, object>();

        public static bool HasKey(string key) => saved.ContainsKey(key);
        public static string GetString(string key) => saved.TryGetValue(key, out object value) ? (string)value : "";
        public static void SetString(string key, string value) => saved[key] = value;
        public static int GetInt(string key) => saved.TryGetValue(key, out object value) ? (int)value : 0;
        public static void SetInt(string key, int value) => saved[key] = value;
        public static void DeleteAll() => saved.Clear();
    }

    /// <summary>The game's material assets are blank placeholders: one material per name, the same on every load.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Material> loaded = new Dictionary<string, Material>();

        public static T Load<T>(string path) where T : Object
        {
            if (!loaded.TryGetValue(path, out Material material))
            {
                loaded[path] = material = new Material(Shader.Find("Standard")) { name = path };
            }
            return (T)(Object)material;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene changes at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Host.pendingScene = sceneBuildIndex;
    }
}
