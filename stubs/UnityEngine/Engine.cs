// Stand-in for Unity's engine loop (not Unity): frames, coroutines, plain physics and sphere collisions, scenes, prefabs; the host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        public static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<(GameObject obj, float at)> destroys = new List<(GameObject, float)>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float at)> coroutines = new List<(MonoBehaviour, IEnumerator, float)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // 预制体：不在场景里，不更新，只供 Instantiate 复制
        public static GameObject Prefab(GameObject obj)
        {
            live.Remove(obj);
            return obj;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Frame();
        }

        public static void Frame()
        {
            SceneManager.LoadPending();
            // Each frame advances a fixed 0.02 s scaled by timeScale, while Unity's deltaTime is
            // the measured frame time.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> scripts = Live<MonoBehaviour>();
            foreach (MonoBehaviour m in scripts)
                if (!m.started)
                {
                    m.started = true;
                    Call(m, "Start");
                }
            if (Time.timeScale > 0)
            {
                foreach (MonoBehaviour m in scripts) Call(m, "FixedUpdate");
                Physics(Time.deltaTime);
            }
            foreach (MonoBehaviour m in scripts) Call(m, "Update");
            foreach (var co in coroutines.ToArray())
            {
                // A coroutine on an inactive object waits and resumes once the object is active
                // again, unlike Unity, where deactivating the object stops its coroutines.
                if (co.at > Time.time || !co.owner.gameObject.activeInHierarchy) continue;
                coroutines.Remove(co);
                Resume(co.owner, co.routine);
            }
            GUI.drawn.Clear();
            // OnGUI runs once a frame here, while Unity can call it several times a frame for
            // layout and repaint.
            foreach (MonoBehaviour m in scripts) Call(m, "OnGUI");
            Input.keysDown.Clear();
            foreach (var d in destroys.ToArray())
                if (d.at <= Time.time)
                {
                    destroys.Remove(d);
                    d.obj.destroyed = true;
                    live.Remove(d.obj);
                    coroutines.RemoveAll(co => co.owner.gameObject == d.obj);
                }
            SceneManager.LoadPending();
        }

        internal static void Clear()
        {
            foreach (GameObject g in live) g.destroyed = true;
            live.Clear();
            destroys.Clear();
            coroutines.Clear();
            touching.Clear();
            GUI.drawn.Clear();
        }

        // 协程立即执行到第一个 yield
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine) => Resume(owner, routine);

        static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            // Only WaitForSeconds can be yielded here: yield return null throws a
            // NullReferenceException, while Unity resumes the coroutine next frame.
            if (routine.MoveNext())
                coroutines.Add((owner, routine, Time.time + ((WaitForSeconds)routine.Current).seconds));
        }

        static void Call(MonoBehaviour m, string method, params object[] args)
        {
            if (m.gameObject.destroyed || !m.gameObject.activeInHierarchy) return;
            m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(m, args);
        }

        static void Send(GameObject g, string method, object arg)
        {
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour m) Call(m, method, arg);
        }

        static List<T> Live<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject g in live)
                if (g.activeInHierarchy) found.AddRange(g.components.FindAll(c => c is T).ConvertAll(c => (T)c));
            return found;
        }

        static void Physics(float dt)
        {
            foreach (Rigidbody r in Live<Rigidbody>())
            {
                Vector3 gravity = r.useGravity ? new Vector3(0, -9.81f, 0) : Vector3.zero;
                r.velocity = (r.velocity + (r.force / r.mass + gravity) * dt) * Math.Max(0, 1 - r.drag * dt);
                r.force = Vector3.zero;
                r.transform.position += r.velocity * dt;
            }
            // 铰链：跟随连接的刚体
            foreach (HingeJoint h in Live<HingeJoint>())
            {
                Rigidbody body = h.GetComponent<Rigidbody>();
                body.transform.position = h.connectedBody.transform.position;
                body.velocity = h.connectedBody.velocity;
            }
            List<Collider> colliders = Live<Collider>();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Colliders are spheres, and nothing pushes overlapping bodies apart, unlike
                    // Unity's contact response.
                    if (Vector3.Distance(a.worldCenter, b.worldCenter) >= a.radius + b.radius) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    // Any overlapping pair gets events here, with no Rigidbody needed, and only
                    // Enter is sent, never Stay or Exit.
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a.gameObject, "OnTriggerEnter", b);
                        Send(b.gameObject, "OnTriggerEnter", a);
                    }
                    else
                    {
                        ContactPoint[] contacts = { new ContactPoint { point = (a.worldCenter + b.worldCenter) / 2 } };
                        Send(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject, contacts = contacts });
                        Send(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject, contacts = contacts });
                    }
                }
            touching = now;
        }
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1;
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static int Range(int min, int max) => rng.Next(min, max);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
        /// <summary>
        /// Values are kept only in memory, and Save writes nothing, unlike Unity, which persists
        /// them.
        /// </summary>
        public static void Save() { }
    }

    public enum KeyCode { Delete, Insert, Escape }

    public static class Input
    {
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool mouseHeld;
        public static Vector3 mousePosition;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static bool quit;
        public static void Quit() => quit = true;
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    public static class GUI
    {
        public static readonly List<(Rect rect, Texture texture)> drawn = new List<(Rect, Texture)>();
        public static void DrawTexture(Rect rect, Texture texture) => drawn.Add((rect, texture));
    }

    public static class Resources
    {
        public static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        /// <summary>
        /// An unknown path throws KeyNotFoundException here, while Unity returns null.
        /// </summary>
        public static Object Load(string path) => prefabs[path];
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
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active, pending;

        public static void LoadScene(string name) => pending = name;
        public static Scene GetActiveScene() => new Scene { name = active };

        internal static void LoadPending()
        {
            if (pending == null) return;
            active = pending;
            pending = null;
            Engine.Clear();
            builders[active]();
        }
    }
}
