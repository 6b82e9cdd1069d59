// Stand-in for the Unity engine (UnityEngine): its objects, scenes, frame loop and physics, kept to
// what src/, example/ and tests call. Engine is the host's side: it registers scenes and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }
        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        internal Object Copy() => (Object)MemberwiseClone();

        public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();

        /// <summary>Copies the original's hierarchy and components; references inside it point at the copies.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var root = source.Clone(map);
            root.transform.parent = null;
            root.transform.localPosition = source.transform.position;
            foreach (var c in map.Values.OfType<Component>())
            {
                for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var copy)) f.SetValue(c, copy);
                if (c is Renderer r && r.own != null) r.own = new Material(r.own);
            }
            return (T)map[original];
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> comps = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        bool active = true;
        public Transform transform { get; private set; }

        /// <summary>A RectTransform among the components takes the place of the Transform.</summary>
        public GameObject(string name = "GameObject", params Type[] components)
        {
            this.name = name;
            all.Add(this);
            transform = (Transform)AddComponent(components.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform));
            foreach (var t in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            comps.Add(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Only sets the flag here; Unity would also call OnEnable or OnDisable, which never
        /// happens in this stub.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal GameObject Clone(Dictionary<Object, Object> map)
        {
            var g = (GameObject)Copy();
            map[this] = g;
            all.Add(g);
            g.comps = comps.Select(c =>
            {
                var k = (Component)c.Copy();
                k.gameObject = g;
                if (k is MonoBehaviour b) b.awoken = b.started = false;
                return (Component)(map[c] = k);
            }).ToList();
            g.transform = (Transform)map[transform];
            g.transform.children = transform.children.Select(c => c.gameObject.Clone(map).transform).ToList();
            return g;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        /// <summary>Runs to the first yield now; later steps run after Update, while the object is active.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Engine.Routine { owner = this, body = routine };
            if (r.Next()) Engine.routines.Add(r);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; internal set; }
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 forward = Vector3.forward;

        public Vector3 position
        {
            // Adds only the parent's position and ignores its rotation and scale, which Unity
            // applies.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.GetEnumerator();

        /// <summary>Keeps the world position, as the engine does.</summary>
        public void SetParent(Transform p)
        {
            var world = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            position = world;
        }
        public void LookAt(Vector3 target) => forward = (target - position).normalized;
        /// <summary>Moves along the object's own axes, with up kept to the world's.</summary>
        public void Translate(Vector3 v)
        {
            var right = Vector3.Cross(Vector3.up, forward).normalized;
            position += right * v.x + Vector3.Cross(forward, right) * v.y + forward * v.z;
        }
    }

    public class RectTransform : Transform { }

    public class Collider : Component { }
    public class SphereCollider : Collider { public float radius = 0.5f; }
    public class Rigidbody : Component { }
    public struct RaycastHit { public Collider collider; public float distance; }
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public static class Physics
    {
        /// <summary>The nearest sphere on the mask's layers that the ray enters within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            direction = direction.normalized;
            // Only sphere colliders can be hit here, unlike Unity, which tests every collider
            // type.
            foreach (var c in Engine.Live<SphereCollider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                var toCentre = c.transform.position - origin;
                float along = Vector3.Dot(toCentre, direction);
                float off = (toCentre - direction * along).sqrMagnitude;
                if (off > c.radius * c.radius) continue;
                float enter = along - Mathf.Sqrt(c.radius * c.radius - off);
                if (enter >= 0 && enter <= maxDistance && (hit.collider == null || enter < hit.distance))
                    hit = new RaycastHit { collider = c, distance = enter };
            }
            return hit.collider != null;
        }
    }

    public class ScriptableObject : Object { }
    public class HideInInspector : Attribute { }
    public class Header : Attribute { public Header(string header) { } }
    public class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }

    public static class Time
    {
        public static float deltaTime, time, timeSinceLevelLoad, timeScale = 1;
        public static int frameCount;
    }

    public enum KeyCode { A, B, D, W }

    /// <summary>The host sets keys and mouse buttons for one frame.</summary>
    public static class Input
    {
        public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool mouseDown, mouseUp;
        public static Vector3 mousePosition;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// The button argument is ignored, so every mouse button reads the same flag, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => mouseDown;
        public static bool GetMouseButtonUp(int button) => mouseUp;
        internal static void Clear()
        {
            keysDown.Clear();
            mouseDown = mouseUp = false;
        }
    }

    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Holds only ints, in memory, so nothing persists between runs the way Unity's prefs do.
        /// </summary>
        static Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public static class Application
    {
        public static bool isPlaying = true;
        public static string openedURL;
        public static void OpenURL(string url) => Console.WriteLine("open " + (openedURL = url));
    }

    public static class Engine
    {
        public const float Step = 1f / 60f;
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float resumeAt;
            public int frame;
            public bool Next()
            {
                if (!body.MoveNext()) return false;
                frame = Time.frameCount;
                resumeAt = body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
                return true;
            }
        }
        internal static List<Routine> routines = new List<Routine>();
        static List<(Collider, Collider)> touching = new List<(Collider, Collider)>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        public static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int pendingScene = -1;

        public static IEnumerable<T> Live<T>() => GameObject.all.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>().ToList());

        /// <summary>Calls the most derived declaration of a message, whatever its access.</summary>
        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var m))
            {
                for (var t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
                messages[key] = m;
            }
            try { m?.Invoke(b, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(e.InnerException); }
        }
        static void Phase(string message)
        {
            foreach (var b in Live<MonoBehaviour>()) if (b.started && b.gameObject.activeInHierarchy) Send(b, message);
        }

        /// <summary>One frame of 1/60 s: Awake, Start, FixedUpdate, triggers, Update, coroutines, LateUpdate.</summary>
        public static void Frame()
        {
            Time.deltaTime = Step * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Time.frameCount++;
            // Awake runs at the next frame here, whereas Unity calls it as soon as a component is
            // added or its scene loads.
            foreach (var b in Live<MonoBehaviour>().Where(b => !b.awoken)) { b.awoken = true; Send(b, "Awake"); }
            foreach (var b in Live<MonoBehaviour>().Where(b => !b.started)) { b.started = true; Send(b, "Start"); }
            Phase("FixedUpdate");
            Triggers();
            Phase("Update");
            foreach (var r in routines.ToList())
                if (!r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (Time.frameCount > r.frame && Time.time >= r.resumeAt && !r.Next()) routines.Remove(r);
            Phase("LateUpdate");
            foreach (var a in Live<AudioSource>()) a.Advance(Step);
            Input.Clear();
            if (pendingScene >= 0) Load(pendingScene);
        }

        /// <summary>Two active spheres that start to overlap, one with a Rigidbody, tell both objects.</summary>
        static void Triggers()
        {
            var spheres = Live<SphereCollider>().ToList();
            var now = new List<(Collider, Collider)>();
            // Needs no isTrigger flag and never sends OnTriggerStay or OnTriggerExit, unlike
            // Unity.
            foreach (var a in spheres.Where(s => s.GetComponent<Rigidbody>() != null))
                foreach (var b in spheres)
                    if (a != b && !now.Contains((b, a)) && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius)
                        now.Add((a, b));
            foreach (var (a, b) in now.Where(p => !touching.Contains(p) && !touching.Contains((p.Item2, p.Item1))))
            {
                foreach (var m in a.gameObject.comps.OfType<MonoBehaviour>().ToList()) Send(m, "OnTriggerEnter", b);
                foreach (var m in b.gameObject.comps.OfType<MonoBehaviour>().ToList()) Send(m, "OnTriggerEnter", a);
            }
            touching = now;
        }

        /// <summary>Destroys every object, restarts the level clock and builds the scene registered under index.</summary>
        public static void Load(int index)
        {
            foreach (var g in GameObject.all) { g.destroyed = true; g.comps.ForEach(c => c.destroyed = true); }
            GameObject.all.Clear();
            routines.Clear();
            touching.Clear();
            pendingScene = -1;
            Time.timeSinceLevelLoad = 0;
            if (scenes.TryGetValue(index, out var build)) build();
        }

        /// <summary>A fresh engine: no objects, prefs or input, and the clock at 0.</summary>
        public static void Reset()
        {
            Load(-1);
            PlayerPrefs.DeleteAll();
            Time.time = Time.frameCount = 0;
            Time.timeScale = 1;
            Input.Clear();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Switches at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
    }
}
