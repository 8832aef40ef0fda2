// Stand-in for Unity's player loop and services (UnityEngine, UnityEngine.SceneManagement), written
// for this project: scenes, frames, messages, time, input, and sound and the screen as printed lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    //the host's part: register scenes, load one, run it, mark prefabs, hold keys, point the mouse
    public static class Engine
    {
        class Routine { public MonoBehaviour owner; public IEnumerator steps; public double due; public int frame; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly Dictionary<KeyCode, int> pressed = new Dictionary<KeyCode, int>();
        internal static int frame, level, nextLevel = -1;
        static double time;
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<GameObject> hovered = new HashSet<GameObject>();
        static bool loading;

        public static Vector3 mouse;
        public static bool quit;
        public static readonly List<string> output = new List<string>();

        public static void Register(string name, Action build) => scenes.Add((name, build));

        public static IEnumerable<GameObject> Scene => objects.Where(o => o.InScene);

        public static void Prefab(GameObject root) => root.prefab = true;

        public static void Hold(KeyCode key)
        {
            if (held.Add(key))
                pressed[key] = frame + 1;
        }

        public static void Release(KeyCode key) => held.Remove(key);

        public static void Load(string name) => Load(scenes.FindIndex(s => s.name == name));

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / .02f) && !quit; i++)
                Frame();
        }

        internal static void Print(string line)
        {
            output.Add(line);
            Console.WriteLine(line);
        }

        internal static void Request(string name) => nextLevel = scenes.FindIndex(s => s.name == name);

        //every scene object goes, the scene is built anew and its active behaviours awake
        static void Load(int index)
        {
            foreach (GameObject o in objects)
                o.destroyed = true;
            objects.Clear();
            doomed.Clear();
            routines.Clear();
            hovered.Clear();
            Physics2D.Clear();
            level = index;
            nextLevel = -1;
            Print("scene " + scenes[index].name);
            loading = true;
            scenes[index].build();
            loading = false;
            foreach (GameObject o in objects.ToArray())
                if (o.transform.parent is null)
                    Awaken(o);
        }

        static void Frame()
        {
            frame++;
            // Every frame lasts a fixed .02 seconds times timeScale, where Unity's deltaTime is
            // the measured length of the last frame.
            Time.deltaTime = .02f * Time.timeScale;
            time += Time.deltaTime;
            foreach (MonoBehaviour b in Behaviours())
                if (!b.started && b.gameObject.Live)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            if (Time.timeScale > 0)
            {
                // Here FixedUpdate and the physics step run exactly once in each frame with
                // timeScale above 0, where Unity runs as many fixed steps as the elapsed time
                // holds, which can be none or several.
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.deltaTime);
            }
            Broadcast("Update");
            foreach (Routine r in routines.ToArray())
                if (r.owner.Gone)
                    routines.Remove(r);
                else if (r.frame <= frame && r.due <= time + 1e-6 && r.owner.gameObject.Live)
                    Step(r);
            Hover();
            foreach (GameObject o in doomed.ToArray())
                Kill(o);
            doomed.Clear();
            if (nextLevel >= 0)
                Load(nextLevel);
        }

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.Live).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.gameObject.Live)
                    Call(b, message, null);
        }

        //the mouse enters and leaves the colliders under its point
        static void Hover()
        {
            var now = Physics2D.Colliders().Where(c => c.Touches(mouse, 0)).Select(c => c.gameObject).ToHashSet();
            foreach (GameObject o in now.Except(hovered))
                Send(o, "OnMouseEnter", null);
            foreach (GameObject o in hovered.Except(now))
                if (o.Live)
                    Send(o, "OnMouseExit", null);
            hovered = now;
        }

        static void Kill(GameObject o)
        {
            foreach (Transform child in o.transform.children.ToArray())
                Kill(child.gameObject);
            o.destroyed = true;
            o.transform.parent = null;
            objects.Remove(o);
        }

        //Awake, once, for the active behaviours of an object and its children in the scene
        internal static void Awaken(GameObject o)
        {
            if (loading || !o.Live)
                return;
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToArray())
                if (!b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake", null);
                }
            foreach (Transform child in o.transform.children.ToArray())
                Awaken(child.gameObject);
        }

        internal static void Send(GameObject o, string message, object arg)
        {
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToArray())
                Call(b, message, arg);
        }

        //a message, found by name as Unity does, private or not, with or without its one parameter
        internal static void Call(MonoBehaviour b, string message, object arg)
        {
            if (!messages.TryGetValue((b.GetType(), message), out MethodInfo method))
                messages[(b.GetType(), message)] = method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
                Guard(() => method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { arg }));
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator steps) => Step(new Routine { owner = owner, steps = steps });

        //a coroutine runs to its next yield: a WaitForSeconds counts scaled time, anything else waits a frame
        static void Step(Routine r)
        {
            routines.Remove(r);
            if (!Guard(() => r.steps.MoveNext()))
                return;
            r.due = time + ((r.steps.Current as WaitForSeconds)?.seconds ?? 0);
            r.frame = frame + 1;
            routines.Add(r);
        }

        //a script's exception is printed and the frame goes on, as in Unity's console
        static bool Guard(Func<object> call)
        {
            try
            {
                return call() is true;
            }
            catch (Exception e)
            {
                Exception cause = (e as TargetInvocationException)?.InnerException ?? e;
                Print(cause.GetType().Name + ": " + cause.Message);
                return false;
            }
        }

        //a copy of a prefab's hierarchy whose references inside it point at the copies; it awakes at once
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject root = Copy(original, null, copies);
            root.name = original.name + "(Clone)";
            root.transform.position = position;
            root.transform.rotation = rotation;
            foreach (var pair in copies)
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, (Component)pair.Value, copies);
            Awaken(root);
            return root;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            var o = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
            o.transform.parent = parent;
            o.transform.localPosition = original.transform.localPosition;
            o.transform.localRotation = original.transform.localRotation;
            o.transform.localScale = original.transform.localScale;
            copies[original] = o;
            copies[original.transform] = o.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = o;
                o.components.Add(copy);
                copies[c] = copy;
            }
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, o.transform, copies);
            return o;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    {
                        object value = f.GetValue(from);
                        if (value is Object o && copies.TryGetValue(o, out Object copy))
                            value = copy;
                        else if (value is List<GameObject> list)
                            value = list.Select(g => g is object && copies.TryGetValue(g, out Object c) ? (GameObject)c : g).ToList();
                        // Any other reference value, such as a list of another type or an array,
                        // is assigned as is, so original and clone share it, where Unity's
                        // Instantiate gives the clone its own serialized copy.
                        f.SetValue(to, value);
                    }
        }
    }

    public static class Time
    {
        public static float timeScale = 1;

        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { A, D, S, W, Q, Space, Escape, Mouse0 }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.mouse;

        public static bool GetKey(KeyCode key) => Engine.held.Contains(key);

        //only in the first frame of a hold
        public static bool GetKeyDown(KeyCode key) => GetKey(key) && Engine.pressed[key] == Engine.frame;

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);

        public static float GetAxisRaw(string axisName) =>
            axisName == "Horizontal" ? Axis(KeyCode.D, KeyCode.A) : Axis(KeyCode.W, KeyCode.S);

        static float Axis(KeyCode positive, KeyCode negative) => (GetKey(positive) ? 1 : 0) - (GetKey(negative) ? 1 : 0);
    }

    public static class Application
    {
        public static int loadedLevel => Engine.level;

        public static void Quit()
        {
            Engine.Print("quit");
            Engine.quit = true;
        }

        public static void LoadLevel(int index) => Engine.nextLevel = index;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message.ToString());
    }

    //there is no editor: gizmos draw nothing
    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    //the screen shows the world 1:1
    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns the point unchanged, where Unity maps screen pixels through the camera's
        /// projection and position.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class AudioClip : Object { }

    //the speakers: a line for each sound
    public class AudioSource : Behaviour
    {
        public float volume = 1, pitch = 1;

        /// <summary>
        /// volume and pitch are never read; the clip's name is printed whatever they hold, unlike
        /// Unity, where they shape the sound.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => Engine.Print("sound " + clip.name);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// An unregistered name gives index -1, which leaves nextLevel unset, so nothing loads and
        /// nothing is printed, where Unity logs an error; a registered one loads at the end of the
        /// current frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.Request(sceneName);
    }
}
