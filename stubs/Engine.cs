// Stand-in for Unity (the engine itself): the Engine class that runs the scene frame by frame (lifecycle
// messages, coroutines, Invoke, Instantiate/Destroy, pointer messages, 2D physics, animators), plus Time,
// Input, KeyCode, Rigidbody2D, Collider2D, BoxCollider2D, Application, Screen, Camera, Cursor and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly 1/30 s of game time, scaled by Time.timeScale; Unity instead
        /// measures deltaTime from real elapsed time, so frame lengths vary there.
        /// </summary>
        const double FrameTime = 1.0 / 30;
        const double Epsilon = 1e-6;

        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<Component> live = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, double due)> pendingDestroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static bool booted;
        static int suspend;
        static GameObject pointer, lastPointer;

        internal static int frame;
        internal static double now;

        class Invocation { public MonoBehaviour owner; public string method; public double due; public float rate; }

        /// <summary>Forgets (destroys) every object; time, input, pointer and quit flag back to the start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in all)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            all.Clear(); live.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear(); touching.Clear();
            booted = false; suspend = 0; pointer = lastPointer = null; frame = 0; now = 0;
            Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1;
            Input.Clear();
            QuitRequested = false;
            Resources.ClearCache();
            Random.InitState(Environment.TickCount);
        }

        /// <summary>The scene is built: Awake, then OnEnable, for every component on active objects.</summary>
        public static void Boot()
        {
            booted = true;
            var scene = all.ToArray();
            foreach (GameObject go in scene)
                foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
                    if (!b.awoken && go.activeInHierarchy && !b.destroyed) { b.awoken = true; Send(b, "Awake"); }
            foreach (GameObject go in scene)
                foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
                    if (b.enabled && !b.enableCalled && go.activeInHierarchy && !b.destroyed) { b.enableCalled = true; Send(b, "OnEnable"); }
        }

        public static IReadOnlyList<GameObject> Roots => all.Where(g => g.transform.parentT == null).ToList();
        internal static IEnumerable<GameObject> AllObjects => all.ToArray();

        /// <summary>The object under the pointer, or null; setting it moves Input.mousePosition onto it.</summary>
        public static GameObject Pointer
        {
            get => pointer ? pointer : null;
            set { pointer = value; if (value) Input.mousePosition = value.transform.position; }
        }

        public static bool QuitRequested { get; internal set; }

        /// <summary>Frames for that much game time.</summary>
        public static void RunFor(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 30 - Epsilon);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void Frame()
        {
            frame++;
            Time.deltaTime = (float)(FrameTime * Time.timeScale);
            now += Time.deltaTime;
            Time.time = (float)now;
            var snap = live.ToArray();

            foreach (Component c in snap)
                if (c is Behaviour b && !b.started && b.bornFrame < frame && Runs(b)) { b.started = true; Send(b, "Start"); }
            PointerMessages();
            foreach (Component c in snap)
                if (c is Behaviour b && b.started && Runs(b)) Send(b, "Update");
            RunCoroutines();
            RunInvokes();
            // Physics moves and checks triggers once per frame, after Update, coroutines and
            // Invoke; Unity runs its physics steps on a fixed timestep before Update.
            Physics(snap);
            foreach (Component c in snap)
                if (c is Animator a && Runs(a)) a.Step(Time.deltaTime);
            foreach (Component c in snap)
                if (c is Behaviour b && b.started && Runs(b)) Send(b, "LateUpdate");
            RunDestroys();
            Input.EndFrame();
        }

        static bool Runs(Behaviour b) => !b.destroyed && b.enableCalled && b.go.activeInHierarchy;

        // ---- messages (methods found by name, private too) ----

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out var found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            return methods[(type, name, argCount)] = found;
        }

        /// <summary>Calls the method, throwing the method's own exception rather than a wrapper.</summary>
        internal static object Call(MethodInfo method, object target, object[] args)
        {
            try { return method.Invoke(target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        /// <summary>Calls the named method on the component if it declares one taking these arguments.</summary>
        internal static bool Send(Component c, string name, params object[] args)
        {
            var m = FindMethod(c.GetType(), name, args.Length);
            if (m == null) return false;
            Call(m, c, args);
            return true;
        }

        /// <summary>Sends the message to every script on the object.</summary>
        internal static void SendToAll(GameObject go, string name, params object[] args)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
                if (!b.destroyed) Send(b, name, args);
        }

        // ---- objects and lifecycle ----

        internal static void Register(GameObject go) => all.Add(go);

        internal static void ComponentAdded(Component c)
        {
            live.Add(c);
            if (c is Behaviour b)
            {
                b.bornFrame = frame;
                if (booted && suspend == 0 && c.go.activeInHierarchy) Wake(b);
            }
        }

        static void Wake(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.go.activeInHierarchy) { b.enableCalled = true; Send(b, "OnEnable"); }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!booted || b.destroyed || !b.go.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else if (b.enableCalled) { b.enableCalled = false; Send(b, "OnDisable"); }
        }

        /// <summary>After SetActive/SetParent: OnEnable (and a first Awake) or OnDisable down the hierarchy.</summary>
        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (!booted || suspend > 0 || go.destroyed) return;
            bool isActive = go.activeInHierarchy;
            if (isActive && !wasActive) Activate(go);
            else if (!isActive && wasActive) Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
                if (!b.destroyed && go.activeInHierarchy) Wake(b);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.go.activeInHierarchy) Activate(child.go);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
            {
                if (b.enableCalled) { b.enableCalled = false; Send(b, "OnDisable"); }
                if (b is MonoBehaviour mb) StopCoroutines(mb);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.go.activeSelf) Deactivate(child.go);
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj) pendingDestroys.Add((obj, now + delay));
        }

        static void RunDestroys()
        {
            var due = pendingDestroys.Where(d => d.due <= now + Epsilon).ToList();
            pendingDestroys.RemoveAll(d => d.due <= now + Epsilon);
            foreach (var (obj, _) in due)
            {
                if (obj is GameObject go) DestroyObject(go);
                else if (obj is Component c && !(c is Transform)) DestroyComponent(c);
            }
        }

        static void DestroyObject(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) DestroyObject(child.go);
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            go.transform.destroyed = true;
            go.transform.parentT?.children.Remove(go.transform);
            go.transform.parentT = null;
            all.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                if (b.enableCalled) { b.enableCalled = false; Send(b, "OnDisable"); }
                if (b.awoken) Send(b, "OnDestroy");
            }
            c.destroyed = true;
            c.go.components.Remove(c);
            live.Remove(c);
        }

        // ---- Instantiate: the Unity way of copying a hierarchy ----

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component oc ? oc.go : original as GameObject;
            if (!source) throw new ArgumentException("Instantiate takes a live GameObject or Component.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            suspend++;
            try
            {
                clone = CloneObject(source, map);
                clone.name = source.name + "(Clone)";
                foreach (var pair in map.ToArray()) CopyFields(pair.Key, pair.Value, map, 0);
                if (parent != null) clone.transform.SetParent(parent, false);
            }
            finally { suspend--; }
            if (booted && clone.activeInHierarchy) Activate(clone);
            return (T)map[original];
        }

        static GameObject CloneObject(GameObject source, Dictionary<object, object> map)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            clone.tag = source.tag;
            clone.SetActive(source.activeSelf);
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components.Skip(1))
                map[c] = clone.AddComponent(c.GetType());
            foreach (Transform child in source.transform.children)
            {
                var childClone = CloneObject(child.go, map);
                childClone.transform.parentT = clone.transform;
                clone.transform.children.Add(childClone.transform);
            }
            return clone;
        }

        static readonly object Skip = new object();

        /// <summary>Copies the fields Unity serializes: public or [SerializeField] (every field of stand-in types),
        /// not static, readonly, const or [NonSerialized].</summary>
        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            if (from is GameObject) return;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) && t.Assembly != typeof(Engine).Assembly) continue;
                    object v = CopyValue(f.GetValue(from), map, depth);
                    if (v != Skip) f.SetValue(to, v);
                }
        }

        /// <summary>References into the copied hierarchy are re-pointed, lists, arrays and [Serializable] classes
        /// deep-copied; anything else Unity does not serialize is skipped.</summary>
        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var counterpart) ? counterpart : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), map, depth); copy.SetValue(e == Skip ? null : e, i); }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) { var e = CopyValue(item, map, depth); list.Add(e == Skip ? null : e); }
                return list;
            }
            if (depth >= 10 || !t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace?.StartsWith("System") == true) return Skip;
            object fresh = NewInstance(t);
            CopyFields(v, fresh, map, depth + 1);
            return fresh;
        }

        /// <summary>An instance made with its parameterless constructor (field initialisers run), or without one.</summary>
        internal static object NewInstance(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.go.activeInHierarchy)
            {
                Console.Error.WriteLine("[error] Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        /// <summary>Runs the coroutine to its next yield and notes when it may resume.</summary>
        static void Step(Coroutine c)
        {
            if (!c.routine.MoveNext()) { c.done = true; return; }
            object y = c.routine.Current;
            c.resumeFrame = frame + 1;
            c.resumeTime = y is WaitForSeconds w ? now + w.seconds : 0;
            c.waitFor = y as Coroutine;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || !c.owner) { c.done = true; continue; }
                if (frame >= c.resumeFrame && now + Epsilon >= c.resumeTime && (c.waitFor == null || c.waitFor.done)) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == owner) c.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate) =>
            invokes.Add(new Invocation { owner = owner, method = method, due = now + time, rate = rate });

        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            invokes.RemoveAll(inv => inv.owner == owner && inv.method == method);

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (!inv.owner) { invokes.Remove(inv); continue; }
                if (inv.due > now + Epsilon || !invokes.Contains(inv)) continue;
                if (inv.rate > 0) inv.due += inv.rate; else invokes.Remove(inv);
                if (!Send(inv.owner, inv.method))
                    Console.Error.WriteLine("[error] Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
            }
        }

        // ---- pointer, physics ----

        static void PointerMessages()
        {
            // The object under the pointer is whatever was assigned to Engine.Pointer, with no
            // raycast; Unity picks the target for OnMouse and EventTrigger messages by casting
            // against colliders and UI.
            if (!pointer) pointer = null;
            if (!ReferenceEquals(pointer, lastPointer))
            {
                if (lastPointer && lastPointer.activeInHierarchy)
                {
                    SendToAll(lastPointer, "OnMouseExit");
                    foreach (EventTrigger et in lastPointer.GetComponents<EventTrigger>()) if (et.enabled) et.OnPointerExit(new PointerEventData(null));
                }
                if (pointer && pointer.activeInHierarchy)
                {
                    SendToAll(pointer, "OnMouseEnter");
                    foreach (EventTrigger et in pointer.GetComponents<EventTrigger>()) if (et.enabled) et.OnPointerEnter(new PointerEventData(null));
                }
                lastPointer = pointer;
            }
            if (pointer && pointer.activeInHierarchy) SendToAll(pointer, "OnMouseOver");
        }

        /// <summary>Bodies move by velocity; box colliders that start to overlap get OnTriggerEnter2D on both sides.</summary>
        static void Physics(Component[] snap)
        {
            // Bodies move by velocity times deltaTime with no gravity, mass or collision response.
            // Only BoxCollider2D pairs are checked, only OnTriggerEnter2D is sent, and no
            // Rigidbody2D is needed on either side; Unity also sends stay and exit messages and
            // needs a Rigidbody2D on at least one collider.
            foreach (Component c in snap)
                if (c is Rigidbody2D rb && !rb.destroyed && rb.go.activeInHierarchy)
                    rb.transform.position += (Vector3)(rb.velocity * Time.deltaTime);

            var boxes = snap.OfType<BoxCollider2D>().Where(b => !b.destroyed && b.enabled && b.go.activeInHierarchy)
                .Select(b => (collider: b, rect: b.WorldRect())).ToList();
            var nowTouching = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var (a, ra) = boxes[i];
                    var (b, rb) = boxes[j];
                    if (a.go == b.go || !Overlap(ra, rb)) continue;
                    var pair = a.GetInstanceID() < b.GetInstanceID() ? ((Collider2D)a, (Collider2D)b) : (b, a);
                    nowTouching.Add(pair);
                    if (!touching.Contains(pair)) entered.Add(pair);
                }
            touching = nowTouching;
            foreach (var (a, b) in entered)
            {
                if (a && b) SendToAll(a.go, "OnTriggerEnter2D", b);
                if (a && b) SendToAll(b.go, "OnTriggerEnter2D", a);
            }
        }

        static bool Overlap(Rect a, Rect b) =>
            a.x < b.x + b.width && b.x < a.x + a.width && a.y < b.y + b.height && b.y < a.y + a.height;

        // ---- quitting ----

        internal static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (GameObject go in all.ToArray())
                if (go.activeInHierarchy) SendToAll(go, "OnApplicationQuit");
        }
    }

    public static class Time
    {
        /// <summary>Game time of this frame, in seconds (scaled).</summary>
        public static float time { get; internal set; }
        /// <summary>1/30 s times timeScale.</summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    /// <summary>
    /// Only six keys exist here, unlike Unity's full KeyCode set, so code that uses other keys
    /// cannot be driven through this Input.
    /// </summary>
    public enum KeyCode { A, S, LeftShift, RightShift, LeftAlt, RightAlt }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly bool[] mouseDown = new bool[3];

        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key) => held.Contains(key) || down.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => mouseDown[button];

        /// <summary>Down for the next frame (and held during it).</summary>
        public static void SetKeyDown(KeyCode key) => down.Add(key);
        public static void SetMouseButtonDown(int button) => mouseDown[button] = true;
        public static void Hold(KeyCode key) { held.Add(key); down.Add(key); }
        public static void Release(KeyCode key) => held.Remove(key);

        internal static void EndFrame() { down.Clear(); Array.Clear(mouseDown); }
        internal static void Clear() { EndFrame(); held.Clear(); mousePosition = Vector3.zero; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>World box: centre at position + offset, size scaled by |lossyScale|.</summary>
        internal Rect WorldRect()
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            float w = size.x * Math.Abs(s.x), h = size.y * Math.Abs(s.y);
            return new Rect(p.x + offset.x - w / 2, p.y + offset.y - h / 2, w, h);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Stored but not read: frame length stays 1/30 s whatever this is set to, whereas Unity
        /// uses it to limit the frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>OnApplicationQuit runs on every script, then the player ends.</summary>
        public static void Quit() => Engine.Quit();

        /// <summary>GAME_DATA_PATH if set, else LocalApplicationData/IdleClickerRPG; created if missing.</summary>
        public static string persistentDataPath
        {
            // Unity derives this path from the company and product names; here an environment
            // variable or a fixed folder under local application data decides it.
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IdleClickerRPG");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
        }
    }

    public class Camera : Behaviour
    {
        float? aspectSet;

        /// <summary>The first active object tagged "MainCamera" that has a Camera.</summary>
        public static Camera main =>
            Engine.AllObjects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>Width over height: the screen's until set.</summary>
        public float aspect { get => aspectSet ?? (float)Screen.width / Screen.height; set => aspectSet = value; }

        /// <summary>Screen and world coordinates are the same in the stand-in.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        /// <summary>The texture last set (null = the system cursor).</summary>
        public static Texture2D Current { get; private set; }

        /// <summary>
        /// Only the texture is recorded; hotspot and cursorMode are ignored, and nothing changes on
        /// screen as Unity's cursor would.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Current = texture;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine("[log] " + message);
    }
}
