// Stand-in for the engine's player loop (UnityEngine). Not an engine API: the host (the start
// example, the tests) calls Host.Frame(deltaTime) to run one frame: scene loads, Start,
// FixedUpdate, Update, Invoke, coroutines, the engine's own components, LateUpdate, end-of-frame
// coroutines, destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal interface IEngineTick { void Tick(float deltaTime); }

    public static class Host
    {
        private static List<GameObject> s_Objects = new List<GameObject>();
        private static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static List<Routine> s_Routines = new List<Routine>();
        private static List<Timed> s_Timed = new List<Timed>();
        private static List<Object> s_DestroyQueue = new List<Object>();
        private static float s_FixedTime;
        private static List<Component> s_Deferred;
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>True once Application.Quit has been called.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The language Application.systemLanguage reports.</summary>
        public static SystemLanguage SystemLanguage = SystemLanguage.English;

        internal static IEnumerable<GameObject> Objects => s_Objects.Where(g => !g.m_Destroyed).ToList();

        /// <summary>Empties the world: every object, coroutine, scene and input state.</summary>
        public static void Reset()
        {
            foreach (GameObject g in s_Objects)
            {
                foreach (Component c in g.components) c.m_Destroyed = true;
                g.m_Destroyed = true;
            }
            s_Objects = new List<GameObject>();
            s_Behaviours = new List<MonoBehaviour>();
            s_Routines = new List<Routine>();
            s_Timed = new List<Timed>();
            s_DestroyQueue = new List<Object>();
            s_Deferred = null;
            s_FixedTime = 0;
            QuitRequested = false;
            SystemLanguage = SystemLanguage.English;
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            Shader.Reset();
            GvrController.Reset();
        }

        /// <summary>Runs the world for the given number of seconds, in frames of the given length.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = Mathf.CeilToInt(seconds / deltaTime - 1e-4f);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame(deltaTime);
        }

        /// <summary>Advances the world by one frame of the given length.</summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            SceneManager.ProcessLoads();
            for (int pass = 0; pass < 4; pass++)
            {
                List<MonoBehaviour> toStart = s_Behaviours.Where(b => !b.m_Started && b.m_Awoken && b.isActiveAndEnabled).ToList();
                if (toStart.Count == 0) break;
                foreach (MonoBehaviour b in toStart)
                {
                    if (b.m_Started || !b.isActiveAndEnabled) continue;
                    b.m_Started = true;
                    Send(b, "Start");
                }
            }
            // Every whole fixed step of accumulated scaled time runs, with no upper bound on steps
            // per frame; Unity caps the time one frame may feed to FixedUpdate with
            // Time.maximumDeltaTime, so a single long frame here can run many more FixedUpdate
            // calls than it would there.
            for (s_FixedTime += Time.deltaTime; s_FixedTime >= Time.fixedDeltaTime - 1e-6f; s_FixedTime -= Time.fixedDeltaTime)
            {
                Time.InFixedStep = true;
                foreach (MonoBehaviour b in Live()) Send(b, "FixedUpdate");
                Time.InFixedStep = false;
            }
            foreach (MonoBehaviour b in Live()) Send(b, "Update");
            RunTimed();
            ResumeRoutines(false);
            foreach (GameObject go in Objects.Where(g => g.activeInHierarchy).ToList())
                foreach (Component c in go.components.ToList())
                    if (c is IEngineTick t && !c.m_Destroyed && (!(c is Behaviour be) || be.enabled)) t.Tick(Time.deltaTime);
            foreach (MonoBehaviour b in Live()) Send(b, "LateUpdate");
            // Nothing is rendered here, so end-of-frame coroutines resume right after LateUpdate
            // and before queued destroys, whereas Unity resumes WaitForEndOfFrame after the frame
            // has been rendered.
            ResumeRoutines(true);
            FlushDestroys();
            Input.EndFrame();
            GvrController.EndFrame();
        }

        private static List<MonoBehaviour> Live() =>
            s_Behaviours.Where(b => b.m_Started && !b.m_Destroyed && b.isActiveAndEnabled).ToList();

        // ----- messages -----

        internal static object Send(Object target, string message, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), message, args.Length);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int args = 0)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= args);
                if (found != null) break;
            }
            s_Methods[(type, name)] = found;
            return found;
        }

        // ----- lifecycle -----

        internal static void Register(GameObject go) => s_Objects.Add(go);

        internal static void BeginDeferredAwake() => s_Deferred = new List<Component>();
        internal static void EndDeferredAwake()
        {
            List<Component> pending = s_Deferred;
            s_Deferred = null;
            foreach (Component c in pending)
                if (!c.m_Destroyed && c.gameObject.activeInHierarchy) Activate(c);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
            if (!c.gameObject.activeInHierarchy) return;
            if (s_Deferred != null) s_Deferred.Add(c);
            else Activate(c);
        }

        private static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb))
            {
                if (c is IEngineActivation e) e.OnActivated();
                return;
            }
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.m_OnEnabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_OnEnabled = true;
                Send(mb, "OnEnable");
            }
        }

        private static void Deactivate(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                if (mb.m_OnEnabled)
                {
                    mb.m_OnEnabled = false;
                    Send(mb, "OnDisable");
                }
            }
            else if (c is IEngineActivation e) e.OnDeactivated();
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            List<Component> all = new List<Component>();
            CollectForActivation(go.transform, all);
            foreach (Component c in all)
            {
                if (c.m_Destroyed) continue;
                if (active)
                {
                    if (s_Deferred != null) s_Deferred.Add(c);
                    else Activate(c);
                }
                else Deactivate(c);
            }
        }

        private static void CollectForActivation(Transform t, List<Component> all)
        {
            if (!t.gameObject.activeSelf) return;
            all.AddRange(t.gameObject.components);
            foreach (Transform child in t) CollectForActivation(child, all);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.m_Awoken || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled && !mb.m_OnEnabled) { mb.m_OnEnabled = true; Send(mb, "OnEnable"); }
            else if (!mb.enabled && mb.m_OnEnabled) { mb.m_OnEnabled = false; Send(mb, "OnDisable"); }
        }

        // ----- destruction -----

        internal static void QueueDestroy(Object o)
        {
            if (o.m_DestroyPending) return;
            o.m_DestroyPending = true;
            s_DestroyQueue.Add(o);
        }

        private static void FlushDestroys()
        {
            while (s_DestroyQueue.Count > 0)
            {
                List<Object> queue = s_DestroyQueue;
                s_DestroyQueue = new List<Object>();
                foreach (Object o in queue) if (!o.m_Destroyed) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyComponent(c, go.activeInHierarchy);
                go.transform.parent?.children.Remove(go.transform);
                o.m_Destroyed = true;
            }
            else if (o is Transform t) DestroyNow(t.gameObject);
            else if (o is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else o.m_Destroyed = true;
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c.m_Destroyed) return;
            if (active) Deactivate(c);
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                CancelInvoke(mb, null);
                if (mb.m_Awoken) Send(mb, "OnDestroy");
                s_Behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
        }

        // ----- timed calls: Invoke and delayed Destroy -----

        private class Timed
        {
            public MonoBehaviour owner;
            public string method;
            public Action action;
            public float due, rate;
        }

        internal static void Schedule(float delay, Action action) =>
            s_Timed.Add(new Timed { action = action, due = Time.time + delay, rate = -1 });

        internal static void Invoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            if (FindMethod(owner.GetType(), method) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            s_Timed.Add(new Timed { owner = owner, method = method, due = Time.time + delay, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            s_Timed.RemoveAll(t => t.owner == (object)owner && (method == null || t.method == method));

        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            s_Timed.Any(t => t.owner == (object)owner && t.method == method);

        private static void RunTimed()
        {
            foreach (Timed t in s_Timed.OrderBy(t => t.due).ToList())
            {
                if (t.due > Time.time + 1e-5f || !s_Timed.Contains(t)) continue;
                if (t.rate > 0) t.due += t.rate; else s_Timed.Remove(t);
                if (t.action != null) t.action();
                else if (!t.owner.m_Destroyed) Send(t.owner, t.method);
            }
        }

        // ----- coroutines -----

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public Coroutine handle;
            public object wait;
            public int frame;
            public float resumeAt;
            public Routine child, parent;
            public bool done;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body, Routine parent)
        {
            Routine r = new Routine { owner = owner, body = body, handle = new Coroutine(), parent = parent };
            r.handle.routine = r;
            s_Routines.Add(r);
            Step(r);
            return r.handle;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine handle, IEnumerator body)
        {
            foreach (Routine r in s_Routines.Where(r => r.owner == (object)owner && (handle != null && r.handle == handle || body != null && r.body == body)).ToList())
                End(r, false);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Routine r in s_Routines.Where(r => r.owner == (object)owner).ToList()) End(r, false);
        }

        private static void End(Routine r, bool resumeParent)
        {
            r.done = true;
            s_Routines.Remove(r);
            if (r.child != null && !r.child.done) End(r.child, false);
            if (resumeParent && r.parent != null && !r.parent.done && r.parent.wait == r.handle) Step(r.parent);
        }

        private static void Step(Routine r)
        {
            if (r.done) return;
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                End(r, true);
                return;
            }
            object y = r.body.Current;
            r.frame = Time.frameCount;
            r.child = null;
            if (y is IEnumerator nested && !(y is CustomYieldInstruction))
            {
                Coroutine c = StartCoroutine(r.owner, nested, r);
                r.child = (Routine)c.routine;
                y = c;
                if (r.child.done) { r.wait = null; Step(r); return; }
            }
            else if (y is Coroutine co && co.routine is Routine cr && cr.done)
            {
                r.wait = null;
                Step(r);
                return;
            }
            r.wait = y;
            if (y is WaitForSeconds w) r.resumeAt = Time.time + w.seconds;
        }

        private static bool Ready(Routine r, bool endOfFrame)
        {
            object w = r.wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is Coroutine c) return c.routine is Routine cr ? cr.done : true;
            if (r.frame >= Time.frameCount && !(w is AsyncOperation)) return false;
            switch (w)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= r.resumeAt - 1e-5f;
                case WaitUntil u: return u.predicate();
                case WaitWhile ww: return !ww.predicate();
                case AsyncOperation op: return op.isDone && r.frame < Time.frameCount;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return true;
            }
        }

        private static void ResumeRoutines(bool endOfFrame)
        {
            foreach (Routine r in s_Routines.ToList())
            {
                if (r.done || r.wait is Coroutine) continue;
                if (Ready(r, endOfFrame)) Step(r);
            }
        }

        // ----- serialization as the engine's loader does it -----

        internal static void FillSerializedFields(object o, int depth = 0)
        {
            if (depth > 6) return;
            for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.GetCustomAttribute<NonSerializedAttribute>() != null || f.GetValue(o) != null) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object value = NewSerialized(f.FieldType, depth);
                    if (value != null) f.SetValue(o, value);
                }
            }
        }

        private static object NewSerialized(Type type, int depth)
        {
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type == typeof(string)) return null;
            if (type.IsClass && (type.GetCustomAttribute<SerializableAttribute>() != null || typeof(Events.UnityEventBase).IsAssignableFrom(type)) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object value = Activator.CreateInstance(type);
                FillSerializedFields(value, depth + 1);
                return value;
            }
            return null;
        }

        // ----- Instantiate -----

        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            // An original that is neither a GameObject nor a Component comes back as a new
            // instance made by its parameterless constructor, with none of the original's field
            // values; Unity's Instantiate copies the original's data into the clone.
            if (source == null) return (Object)Activator.CreateInstance(original.GetType(), true);
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            BeginDeferredAwake();
            GameObject copy = CloneTree(source, parent, map);
            foreach (Object made in map.Values.ToList())
                if (made is Component mc) Remap(mc, map);
            EndDeferredAwake();
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // Only a root cloned without a parent gets the "(Clone)" suffix here; Unity adds it to
            // the root also when Instantiate is given a parent.
            GameObject copy = new GameObject(parent == null && map.Count == 0 ? source.name + "(Clone)" : source.name);
            copy.tag = source.tag; copy.layer = source.layer;
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            Transform st = source.transform, ct = copy.transform;
            map[st] = ct;
            ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
            if (parent != null) ct.SetParent(parent, false);
            foreach (Component sc in source.components.Skip(1))
            {
                // MemberwiseClone is a shallow copy, so fields holding lists, arrays whose
                // elements are not engine objects, or instances of serializable classes stay
                // shared with the original, while Unity's Instantiate gives the clone its own
                // copies of such serialized data.
                Component cc = (Component)CloneObject(sc);
                cc.m_GameObject = copy;
                if (cc is MonoBehaviour mb) { mb.m_Awoken = mb.m_OnEnabled = mb.m_Started = false; }
                copy.components.Add(cc);
                map[sc] = cc;
                ComponentAdded(cc);
            }
            foreach (Transform child in st) CloneTree(child.gameObject, ct, map);
            return copy;
        }

        private static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        private static object CloneObject(object o) => s_MemberwiseClone.Invoke(o, null);

        private static void Remap(object o, Dictionary<Object, Object> map)
        {
            for (Type t = o.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(o);
                    // Only fields holding an engine object, or an array of them, are pointed at
                    // the clones; references inside a List field keep pointing into the original
                    // hierarchy, unlike Unity, which remaps those too.
                    if (v is Object uo && map.TryGetValue(uo, out Object mapped)) f.SetValue(o, mapped);
                    else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    {
                        Array na = (Array)a.Clone();
                        for (int i = 0; i < na.Length; i++)
                            if (na.GetValue(i) is Object e && map.TryGetValue(e, out Object me)) na.SetValue(me, i);
                        f.SetValue(o, na);
                    }
                }
            }
        }
    }

    internal interface IEngineActivation
    {
        void OnActivated();
        void OnDeactivated();
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal object routine;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress jumps straight from 0 to 1 here; Unity reports intermediate progress while the
        /// operation runs.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
    }
}
