// Stand-in for the engine's object model (UnityEngine): Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject and the inspector attributes. The lifecycle calls are made by
// the player loop in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextId = 1;
        private readonly int m_InstanceId = s_NextId++;
        internal bool m_Destroyed;
        internal bool m_DestroyPending;
        private string m_Name;

        public virtual string name { get => m_Name ?? ""; set => m_Name = value; }
        public int GetInstanceID() => m_InstanceId;

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) && IsNull(b) || !IsNull(a) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
        public override int GetHashCode() => m_InstanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0) Host.Schedule(t, () => Destroy(obj));
            else Host.QueueDestroy(obj);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj)) Host.DestroyNow(obj);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            // An object that is not a root brings its whole root hierarchy along here, whereas
            // Unity applies DontDestroyOnLoad only to root objects and warns for any other.
            if (go != null) go.transform.root.gameObject.MoveToScene(SceneManager.DontDestroyOnLoadScene);
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        /// <summary>
        /// Only GameObjects and components on active objects are searched, so a ScriptableObject
        /// instance is never returned here, whereas Unity's search also returns loaded objects of
        /// that kind.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
                return Host.Objects.Where(g => g.activeInHierarchy).ToArray();
            return Host.Objects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).Where(c => !IsNull(c) && type.IsInstanceOfType(c)).ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Host.Clone(original, null);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool m_Active = true;
        public string tag = "Untagged";
        public int layer;
        internal Scene m_Scene;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            m_Scene = SceneManager.SceneForNewObjects;
            Host.Register(this);
            AddComponent<Transform>();
            foreach (Type t in types) AddComponent(t);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public Scene scene => m_Scene;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => !m_Destroyed && m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// An undefined tag just gives false here, whereas Unity reports an error for a tag that is
        /// not defined in the project.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        internal void MoveToScene(Scene s)
        {
            m_Scene = s;
            foreach (Transform child in transform) child.gameObject.MoveToScene(s);
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool before = activeInHierarchy;
            m_Active = value;
            bool after = activeInHierarchy;
            if (before != after) Host.HierarchyActiveChanged(this, after);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes<RequireComponent>(true))
                foreach (Type needed in r.types)
                    if (GetComponent(needed) == null) AddComponent(needed);
            Component c = (Component)Activator.CreateInstance(type, true);
            Host.FillSerializedFields(c);
            c.m_GameObject = this;
            components.Add(c);
            Host.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !IsNull(c) && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !IsNull(c) && c is T).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        /// <summary>
        /// The name is matched exactly against every active object, so a path such as
        /// "Parent/Child" matches nothing here, whereas Unity's Find resolves a slash-separated
        /// hierarchy path.
        /// </summary>
        public static GameObject Find(string name) =>
            Host.Objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        /// <summary>
        /// An undefined tag just gives null here, whereas Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) =>
            Host.Objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Host.Objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public bool CompareTag(string t) => gameObject.tag == t;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) =>
            GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }
        private static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t) Collect(child, includeInactive, found);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && t.gameObject.activeInHierarchy) return c;
            }
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Host.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_OnEnabled, m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Host.StartCoroutine(this, routine, null);
        }
        public void StopCoroutine(Coroutine routine) => Host.StopCoroutine(this, routine, null);
        public void StopCoroutine(IEnumerator routine) => Host.StopCoroutine(this, null, routine);
        public void StopAllCoroutines() => Host.StopCoroutines(this);

        public void Invoke(string methodName, float time) => Host.Invoke(this, methodName, time, -1);
        public void CancelInvoke() => Host.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Host.CancelInvoke(this, methodName);
        public bool IsInvoking(string methodName) => Host.IsInvoking(this, methodName);

    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T o = (T)Activator.CreateInstance(typeof(T), true);
            Host.FillSerializedFields(o);
            return o;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    /// <summary>
    /// The stub throws away its arguments, so nothing reading this attribute can get the limits,
    /// whereas Unity's RangeAttribute keeps them as min and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type[] types;
        public RequireComponent(Type type) { types = new[] { type }; }
        public RequireComponent(Type type, Type type2) { types = new[] { type, type2 }; }
    }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName;
    }
}
