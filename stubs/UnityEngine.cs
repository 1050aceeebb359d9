// Stand-in for the Unity engine: only the members that the game's scripts and the start program
// call. Engine does the player's part (frames, coroutines, messages, scene loads); Social stands in
// for the leaderboard sign-in. Nothing is drawn: objects are names, flags and positions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using UnityEngine.Advertisements;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Only a GameObject can be passed here, since a component fails the cast, whereas Unity's
        /// Destroy also removes a single component; in both, removal waits for the end of the
        /// frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.destroyed.Add((GameObject)obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).keep = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        internal bool destroyed;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.Objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        // Objects here have no parents, so an object is in the hierarchy exactly when it is active.
        public bool activeInHierarchy { get { return active; } }

        public void SetActive(bool value)
        {
            // Only the flag changes here: Unity would also call OnEnable or OnDisable, and it
            // stops the object's coroutines when the object is deactivated.
            active = value;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake runs here even on an inactive object, whereas Unity holds Awake back until the
            // object is active; no OnEnable is called.
            var component = new T { gameObject = this };
            components.Add(component);
            Engine.Call(component, "Awake");
            return component;
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var script in components.OfType<MonoBehaviour>().ToList())
            {
                received |= Engine.Call(script, methodName, value);
            }
            if (received == false)
            {
                // Unity logs a missing receiver as an error and carries on; here it throws, and a
                // surrounding Guard prints it.
                throw new MissingMethodException("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Engine.Routine { owner = this, body = routine };
            Engine.Resume(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.routines.Remove((Engine.Routine)routine);
        }
    }

    public class Coroutine
    {
    }

    public class Transform : Component
    {
        public Vector3 position;

        public void Translate(Vector3 translation)
        {
            position += translation;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }

        public static Vector3 operator *(Vector3 v, float f)
        {
            return new Vector3(v.x * f, v.y * f, v.z * f);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // Both ends can come out.
        public static float Range(float min, float max)
        {
            return min + (max - min) * random.Next(0x1000001) / 0x1000000;
        }

        // The upper end never comes out.
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Sin(float f)
        {
            return (float)Math.Sin(f);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    // Kept in memory for the program's life.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            return ints.GetValueOrDefault(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }

        public static void DeleteAll()
        {
            ints.Clear();
        }
    }

    public static class Application
    {
        public static void OpenURL(string url)
        {
            Console.WriteLine("opens " + url);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }

        public static void LoadLevel(string name)
        {
            Engine.levelToLoad = name;
        }
    }

    public static class Input
    {
        /// <summary>
        /// A key counts as held only in the one frame after it is added, because Step clears Keys;
        /// in Unity, GetKey stays true for as long as the key is down.
        /// </summary>
        public static bool GetKey(string name)
        {
            return Engine.Keys.Contains(name);
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;

        public void Play()
        {
            if (enabled)
            {
                Console.WriteLine("plays " + (clip == null ? "nothing" : clip.name));
            }
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public float speed = 1f;

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.GetValueOrDefault(name);
        }
    }

    public class Collider : Component { }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class HideInInspector : Attribute { }

    // The leaderboard sign-in: signing in always succeeds; reported scores are kept and printed
    // when the leaderboard is shown.
    public static class Social
    {
        public static readonly LocalUser localUser = new LocalUser();
        internal static readonly List<string> scores = new List<string>();

        public class LocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                Console.WriteLine("signed in to the leaderboard");
                callback(true);
            }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            scores.Add(board + " " + score);
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("leaderboard: " + string.Join(", ", scores));
        }
    }

    // The player's part: the start program and the tests step frames through it.
    public static class Engine
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        // Keys held down for the next frame.
        public static readonly HashSet<string> Keys = new HashSet<string>();
        public static bool QuitRequested;

        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static string levelToLoad;
        internal static readonly List<Routine> routines = new List<Routine>();

        internal class Routine : Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float until;
        }

        public static void Step(float seconds)
        {
            Time.deltaTime = seconds;
            Time.time += seconds;

            var scripts = Objects.Where(o => o.activeSelf).SelectMany(o => o.components)
                .OfType<MonoBehaviour>().Where(s => s.enabled).ToList();
            foreach (var script in scripts.Where(s => s.started == false))
            {
                script.started = true;
                Guard(() => Call(script, "Start"));
            }
            foreach (var script in scripts.Where(s => s.enabled && s.gameObject.activeSelf))
            {
                Guard(() => Call(script, "Update"));
            }
            foreach (var routine in routines.Where(r => Time.time >= r.until).ToList())
            {
                Guard(() => Resume(routine));
            }
            Keys.Clear();

            if (levelToLoad != null)
            {
                destroyed.AddRange(Objects.Where(o => o.keep == false));
            }
            foreach (var obj in destroyed)
            {
                obj.destroyed = true;
                Objects.Remove(obj);
            }
            destroyed.Clear();
            if (levelToLoad != null)
            {
                var level = levelToLoad;
                levelToLoad = null;
                Scenes[level]();
            }
        }

        // Forgets every object, coroutine, saved value and sign-in, as a new run of the program.
        public static void Reset()
        {
            Objects.Clear();
            destroyed.Clear();
            routines.Clear();
            Keys.Clear();
            levelToLoad = null;
            QuitRequested = false;
            Time.time = 0;
            PlayerPrefs.DeleteAll();
            Social.scores.Clear();
            FB.IsLoggedIn = false;
            Advertisement.Result = ShowResult.Finished;
        }

        // Runs the coroutine up to its next yield; one that ends or whose object is destroyed
        // is dropped.
        internal static void Resume(Routine routine)
        {
            routines.Remove(routine);
            // Only destruction drops a coroutine here; deactivating its object does not stop it,
            // unlike in Unity.
            if (routine.owner.gameObject.destroyed == false && routine.body.MoveNext())
            {
                var wait = routine.body.Current as WaitForSeconds;
                routine.until = Time.time + (wait == null ? 0 : wait.seconds);
                routines.Add(routine);
            }
        }

        // Calls the script's method of that name, private ones too; false when it has none.
        internal static bool Call(object script, string methodName, object value = null)
        {
            var method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
            {
                return false;
            }
            var args = method.GetParameters().Length == 0 ? null : new[] { value };
            method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
            return true;
        }

        // As Unity's console does, an error in one script is printed and the frame goes on.
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }
    }
}
