// Stand-in for the Unity player loop: the one static world of objects, the messages it sends
// (Awake, OnEnable, Start, FixedUpdate, Update, OnDisable), coroutines, Invoke, Destroy, copying
// of objects, and the host's entries (Host) that player/ and the tests drive it with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static bool loading;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(type, name, args)] = m;
        }

        internal static object Convert(object value, Type type) =>
            value == null || type.IsInstanceOfType(value) ? value : System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>Calls a message on a script if it has one; an IEnumerator result runs as a coroutine.</summary>
        internal static bool Call(Component c, string name, params object[] args)
        {
            var m = FindMethod(c.GetType(), name, args.Length);
            if (m == null)
            {
                if (args.Length == 1) m = FindMethod(c.GetType(), name, 0);
                if (m == null) return false;
                args = new object[0];
            }
            var p = m.GetParameters();
            object result;
            try { result = m.Invoke(c, args.Select((a, i) => Convert(a, p[i].ParameterType)).ToArray()); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return true; }
            if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            return true;
        }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b) || b.awoken || b.destroyed) return;
            b.awoken = true;
            Call(b, "Awake");
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void Activate(GameObject g)
        {
            foreach (var o in g.Subtree(false).ToList())
                foreach (var c in o.components.ToList())
                {
                    if (!(c is Behaviour b) || !o.activeInHierarchy) continue;
                    if (!b.awoken) Wake(b);
                    else if (b.enabled) Call(b, "OnEnable");
                }
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (var o in g.Subtree(true).Where(o => WasActive(o, g)).ToList())
            {
                foreach (var c in o.components.OfType<Behaviour>().ToList())
                {
                    if (c.awoken && c.enabled) Call(c, "OnDisable");
                    if (c is MonoBehaviour mb) mb.coroutines.Clear();
                }
            }
        }

        // whether o, below g, was active in the hierarchy before g was switched off
        static bool WasActive(GameObject o, GameObject g)
        {
            for (Transform t = o.transform; t != g.transform; t = t.parent)
                if (!t.gameObject.activeSelf) return false;
            return true;
        }

        /// <summary>
        /// Destroying a Transform does nothing in this stub, with no message, while Unity refuses
        /// it and logs an error.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                if (g.activeInHierarchy) Deactivate(g);
                foreach (var o in g.Subtree(true).ToList())
                {
                    foreach (var b in o.components.OfType<Behaviour>().Where(b => b.awoken).ToList()) Call(b, "OnDestroy");
                    o.destroyed = true;
                    foreach (var c in o.components) c.destroyed = true;
                    objects.Remove(o);
                }
                g.transform.parent?.children.Remove(g.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b && b.awoken && b.enabled && c.gameObject.activeInHierarchy) Call(b, "OnDisable");
                if (c is Behaviour d && d.awoken) Call(d, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        /// <summary>As Unity does, an exception in a script is logged and the frame goes on.</summary>
        static void LogException(Exception e) => Debug.Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);

        internal static void Advance(Coroutine co)
        {
            co.frame = Time.frameCount;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more) { co.owner.coroutines.Remove(co); return; }
            // Unlike Unity, this stub delays only WaitForSeconds; any other yielded value,
            // including a Coroutine, WaitForEndOfFrame or WaitForFixedUpdate, resumes the routine
            // on the next frame.
            co.resumeAt = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
        }

        /// <summary>The components of type T on objects active in the hierarchy.</summary>
        internal static List<T> Active<T>() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        internal static List<T> Live<T>() where T : Behaviour => Active<T>().Where(b => b.enabled).ToList();

        // Each pair of colliders that overlapped in the last physics step.
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Frame()
        {
            Input.NextFrame();
            Time.frameCount++;
            // Unlike Unity, where deltaTime varies and FixedUpdate can run zero or several times
            // per frame, this stub makes every frame exactly one fixed step scaled by timeScale.
            // When timeScale is zero, FixedUpdate and physics are skipped.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var b in Live<MonoBehaviour>())
                if (!b.started && !b.destroyed && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
            if (Time.timeScale > 0)
            {
                foreach (var b in Live<MonoBehaviour>()) if (!b.destroyed && b.isActiveAndEnabled) Call(b, "FixedUpdate");
                PhysicsStep();
            }
            foreach (var b in Live<MonoBehaviour>()) if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, "Update");
            foreach (var b in Active<MonoBehaviour>())
                foreach (var co in b.coroutines.ToList())
                    if (b.coroutines.Contains(co) && co.frame < Time.frameCount && Time.time >= co.resumeAt && !b.destroyed && b.gameObject.activeInHierarchy)
                        Advance(co);
            foreach (var inv in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (!inv.owner.destroyed) Call(inv.owner, inv.method);
            }
            foreach (var d in destroyQueue.Where(d => d.time <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            if (Host.pendingScene != null) Host.LoadScene(Host.pendingScene);
        }

        static void PhysicsStep()
        {
            float dt = Time.deltaTime;
            foreach (var g in objects.Where(g => g.activeInHierarchy).ToList())
                foreach (var rb in g.components.OfType<Rigidbody>())
                {
                    if (rb.isKinematic) continue;
                    if (rb.useGravity) rb.velocity += Physics.gravity * dt;
                    rb.velocity *= Math.Max(0, 1 - rb.drag * dt);
                    g.transform.position += rb.velocity * dt;
                }
            var all = Physics.Colliders().Select(c => (c, bounds: c.bounds, body: c.attachedRigidbody)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            // This stub has no collision response, so bodies pass through each other. Overlap is
            // judged on world axis-aligned bounds, and only the Enter messages are sent, whereas
            // Unity also sends Stay and Exit.
            foreach (var (a, ba, ra) in all)
            {
                if (ra == null || !ra.detectCollisions) continue;
                foreach (var (b, bb, rb) in all)
                {
                    if (a == b || rb == ra || !ba.Intersects(bb)) continue;
                    var key = a.id < b.id ? (a, b) : (b, a);
                    if (now.Add(key) && !touching.Contains(key)) Touch(key.Item1, key.Item2);
                }
            }
            touching = now;
        }

        static void Touch(Collider a, Collider b)
        {
            Bounds ba = a.bounds, bb = b.bounds;
            Vector3 point = (Vector3.Max(ba.min, bb.min) + Vector3.Min(ba.max, bb.max)) * 0.5f;
            bool trigger = a.isTrigger || b.isTrigger;
            Send(a, b, trigger, point);
            Send(b, a, trigger, point);
        }

        static void Send(Collider self, Collider other, bool trigger, Vector3 point)
        {
            if (self.destroyed || other.destroyed) return;
            var targets = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (var g in targets)
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                    if (trigger) Call(mb, "OnTriggerEnter", other);
                    else Call(mb, "OnCollisionEnter", new Collision(other, point));
        }

        /// <summary>Copies a GameObject (or a component's GameObject) with its children and components.</summary>
        internal static Object Copy(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject src = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy = CopyTree(src, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            loading = wasLoading;
            copy.transform.localPosition = position ?? src.transform.position;
            copy.transform.localRotation = rotation ?? src.transform.rotation;
            copy.transform.localScale = src.transform.lossyScale;
            if (!loading && copy.activeInHierarchy) Activate(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            g.active = src.active;
            map[src] = g;
            map[src.transform] = g.transform;
            if (parent != null)
            {
                g.transform.SetParent(parent, false);
                g.transform.localPosition = src.transform.localPosition;
                g.transform.localRotation = src.transform.localRotation;
                g.transform.localScale = src.transform.localScale;
            }
            foreach (var c in src.components.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform) CopyTree(child.gameObject, g.transform, map);
            return g;
        }

        /// <summary>
        /// Unity copies only serialized fields: public or marked SerializeField, of types it can
        /// serialize. This stub copies every public non-readonly field of a script whatever its
        /// type and no private one, and values other than objects, arrays and generic lists keep
        /// the same reference in the copy.
        /// </summary>
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool engine = src.GetType().Assembly == typeof(World).Assembly;
            for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && !f.IsPublic) continue;
                    if (f.IsInitOnly) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map), i);
                    return na;
                case IList l when value.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var x in l) nl.Add(Remap(x, map));
                    return nl;
                default: return value;
            }
        }
    }

    /// <summary>The host's entries: not Unity's API, for player/ and the tests alone.</summary>
    public static class Host
    {
        internal static string pendingScene;
        /// <summary>Builds the named scene's objects; set by the program that hosts the scripts.</summary>
        public static Action<string> SceneBuilder;
        public static bool QuitRequested;
        public static string CurrentScene { get; private set; }

        /// <summary>Ends the current scene and builds the named one; Awake and OnEnable run once all its objects are built.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (var g in World.objects.Where(g => g.transform.parent == null).ToList()) World.DestroyNow(g);
            World.destroyQueue.Clear();
            World.invokes.Clear();
            CurrentScene = name;
            World.loading = true;
            try { SceneBuilder(name); }
            finally { World.loading = false; }
            foreach (var g in World.objects.Where(g => g.transform.parent == null && g.activeInHierarchy).ToList()) World.Activate(g);
        }

        /// <summary>Runs the game for the given time in frames of Time.fixedDeltaTime.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / Time.fixedDeltaTime); i < n && !QuitRequested; i++) World.Frame();
        }

        public static void PressKey(KeyCode key) => Input.Press(key, true);
        public static void ReleaseKey(KeyCode key) => Input.Press(key, false);
        public static void MoveMouse(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);

        static GameObject mouseTarget;
        /// <summary>Presses the mouse button: the object under the mouse, seen through the main camera, gets OnMouseDown.</summary>
        public static void MouseDown()
        {
            Camera cam = Camera.main;
            Vector3 near = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, cam.nearClipPlane));
            mouseTarget = Physics.Raycast(new Ray(cam.transform.position, near - cam.transform.position), out RaycastHit hit) ? hit.collider.gameObject : null;
            mouseTarget?.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
        }
        /// <summary>Releases the mouse button: the object that got OnMouseDown gets OnMouseUp.</summary>
        public static void MouseUp()
        {
            if (mouseTarget != null) mouseTarget.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
            mouseTarget = null;
        }

        /// <summary>The object of that name in the scene, active or not.</summary>
        public static GameObject Find(string name) => World.objects.FirstOrDefault(g => g.name == name);
        /// <summary>Keeps PlayerPrefs in the named file, reading what it holds.</summary>
        public static void SetPrefsFile(string path) => PlayerPrefs.Open(path);
        /// <summary>Every line Debug.Log has printed.</summary>
        public static readonly List<string> Log = new List<string>();
    }
}
