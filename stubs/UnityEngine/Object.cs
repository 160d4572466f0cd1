// Stand-in for the Unity engine (not Unity's code): objects, game objects, components and their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }

    public class Object
    {
        internal bool destroyed;
        string m_Name = "";

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.destroyed, yNull = y is null || y.destroyed;
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        /// <summary>
        /// A destroyed object compared with null through Equals gives false here, unlike Unity,
        /// whose Equals treats a destroyed object as equal to null, just as its == operator does.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (!(obj is null))
                Engine.destroyQueue.Add((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null)
                return;
            while (!(go.transform.parent is null))
                go = go.transform.parent.gameObject;
            go.SetScene(SceneManager.dontDestroyOnLoad);
        }

        /// <summary>
        /// Only components on game objects that are active in the hierarchy are searched, so asking
        /// for GameObject gives an empty array here, unlike Unity, which returns the active game
        /// objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            // A null original falls through to MemberwiseClone and throws NullReferenceException
            // here, unlike Unity, which throws ArgumentException.
            var source = original as GameObject ?? (original as Component)?.gameObject;
            // Any object that is neither a game object nor a component gets a shallow member copy
            // whose name keeps no (Clone) suffix, unlike Unity, which copies serialized data and
            // adds that suffix to the copy's name.
            if (source is null)
                return (T)original.MemberwiseClone();
            var map = new Dictionary<object, object>();
            var copy = Engine.CloneHierarchy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c)
                    Engine.CopyFields(c, pair.Value, c.GetType(), map);
            if (!(parent is null))
                copy.transform.SetParent(parent, worldPositionStays);
            foreach (var c in Engine.PreOrder(copy).SelectMany(g => g.components).ToList())
                Engine.Activate(c);
            return (T)map[original];
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData sceneData;
        bool m_Active = true;
        Transform m_Transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components) : this(name, typeof(Transform))
        {
            foreach (var type in components)
                AddComponent(type);
        }

        internal GameObject(string name, Type transformType)
        {
            this.name = name;
            sceneData = SceneManager.building ?? SceneManager.active ?? SceneManager.dontDestroyOnLoad;
            Engine.objects.Add(this);
            m_Transform = (Transform)Engine.Create(this, transformType);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public Scene scene { get { return new Scene(sceneData); } }
        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get { return m_Active && !destroyed && (m_Transform.parent is null || m_Transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value)
                return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (was != activeInHierarchy)
                Engine.Propagate(this, !was);
        }

        internal void SetScene(SceneData data)
        {
            foreach (var g in Engine.PreOrder(this))
                g.sceneData = data;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && GetComponent(t) is null)
                        AddComponent(t);
            if (componentType == typeof(RectTransform))
            {
                if (m_Transform is RectTransform)
                    return m_Transform;
                var old = m_Transform;
                var rect = new RectTransform { gameObject = this };
                components[0] = rect;
                m_Transform = rect;
                old.ReplaceWith(rect);
                old.destroyed = true;
                return rect;
            }
            if (componentType == typeof(Transform))
                return m_Transform;
            var component = Engine.Create(this, componentType);
            Engine.Activate(component);
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Engine.PreOrder(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public class Component : Object
    {
        internal bool awoken, enabledState, started, deferred;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject?.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (destroyed || deferred || !awoken || !gameObject.activeInHierarchy)
                    return;
                if (value)
                    Engine.Activate(this);
                else
                    Engine.Deactivate(this, false);
            }
        }

        public bool isActiveAndEnabled { get { return enabledState; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal List<Transform> children = new List<Transform>();
        [SerializeField]
        Vector3 m_LocalScale = Vector3.one;

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        /// <summary>
        /// worldPositionStays is never read, and only the local scale exists and stays unchanged,
        /// unlike Unity, which by default adjusts local position, rotation and scale so that the
        /// world pose is kept.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            m_Parent?.children.Remove(this);
            m_Parent = parent;
            parent?.children.Add(this);
            gameObject.SetScene(parent is null ? gameObject.sceneData : parent.gameObject.sceneData);
            if (was != gameObject.activeInHierarchy)
                Engine.Propagate(gameObject, !was);
        }

        List<Transform> Siblings
        {
            get { return m_Parent?.children ?? new Scene(gameObject.sceneData).GetRootGameObjects().Select(g => g.transform).ToList(); }
        }

        public int GetSiblingIndex() { return Siblings.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here, unlike Unity, which reorders it among the
            // root objects of its scene.
            if (m_Parent is null)
                return;
            m_Parent.children.Remove(this);
            m_Parent.children.Insert(Math.Max(0, Math.Min(index, m_Parent.children.Count)), this);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Transform Find(string n)
        {
            var current = this;
            foreach (var part in n.Split('/'))
            {
                current = current?.children.FirstOrDefault(c => c.name == part);
            }
            return current;
        }

        internal void ReplaceWith(Transform other)
        {
            other.m_LocalScale = m_LocalScale;
            other.m_Parent = m_Parent;
            if (!(m_Parent is null))
                m_Parent.children[m_Parent.children.IndexOf(this)] = other;
            other.children = children;
            foreach (var child in children)
                child.m_Parent = other;
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField]
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_AnchoredPosition, m_SizeDelta = new Vector2(100f, 100f), m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }

        public Rect rect
        {
            get
            {
                var size = m_SizeDelta;
                if (parent is RectTransform p)
                {
                    var parentRect = p.rect;
                    size.x += parentRect.width * (m_AnchorMax.x - m_AnchorMin.x);
                    size.y += parentRect.height * (m_AnchorMax.y - m_AnchorMin.y);
                }
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The rectangle and camera are ignored here: the screen point comes back unchanged and
            // the result is always true, unlike Unity, which maps the point onto the rectangle's
            // plane and returns false when it misses that plane.
            localPoint = screenPoint;
            return true;
        }
    }

    static partial class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> deferred = new List<Component>();
        internal static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static Component Create(GameObject go, Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = go;
            go.components.Add(component);
            if (component.deferred = SceneManager.building != null)
                deferred.Add(component);
            if (component is MonoBehaviour mb)
                behaviours.Add(mb);
            return component;
        }

        internal static IEnumerable<GameObject> PreOrder(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
                foreach (var g in PreOrder(child.gameObject))
                    yield return g;
        }

        internal static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var method))
                return method;
            for (var t = type; method == null && t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return messages[(type, name)] = method;
        }

        internal static object Send(object target, string name)
        {
            var method = Message(target.GetType(), name);
            if (method == null)
                return null;
            try
            {
                return method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void Activate(Component c)
        {
            if (c.destroyed || c.deferred || !c.gameObject.activeInHierarchy)
                return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b.enabledState && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enabledState = true;
                Send(b, "OnEnable");
                if (!b.started)
                    pendingStart.Add(b);
            }
        }

        internal static void Deactivate(Component c, bool stopCoroutines)
        {
            if (c.enabledState)
            {
                c.enabledState = false;
                Send(c, "OnDisable");
            }
            if (stopCoroutines)
                StopCoroutines(c);
        }

        internal static void Propagate(GameObject go, bool active)
        {
            foreach (var c in go.components.ToList())
            {
                if (active)
                    Activate(c);
                else
                    Deactivate(c, true);
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf)
                    Propagate(child.gameObject, active);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
                return;
            if (obj is Component component && !(obj is Transform))
            {
                Deactivate(component, true);
                if (component.awoken)
                    Send(component, "OnDestroy");
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                behaviours.Remove(component as MonoBehaviour);
                return;
            }
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go is null)
            {
                obj.destroyed = true;
                return;
            }
            var all = PreOrder(go).ToList();
            foreach (var g in all)
                foreach (var c in g.components.ToList())
                    Deactivate(c, true);
            foreach (var g in all)
                foreach (var c in g.components.ToList())
                    if (c.awoken && !c.destroyed)
                        Send(c, "OnDestroy");
            foreach (var g in all)
            {
                foreach (var c in g.components)
                {
                    c.destroyed = true;
                    behaviours.Remove(c as MonoBehaviour);
                }
                g.destroyed = true;
                objects.Remove(g);
            }
            go.transform.m_Parent?.children.Remove(go.transform);
        }

        internal static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType());
            map[source] = copy;
            foreach (var c in source.components)
                map[c] = c is Transform ? copy.transform : Create(copy, c.GetType());
            foreach (var child in source.transform.children)
            {
                var childCopy = CloneHierarchy(child.gameObject, map);
                childCopy.transform.m_Parent = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            if (!source.activeSelf)
                copy.SetActive(false);
            return copy;
        }

        internal static void CopyFields(object source, object target, Type type, Dictionary<object, object> map)
        {
            for (var t = type; t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(target, CopyValue(f.GetValue(source), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                        listCopy.Add(CopyValue(item, map));
                    return listCopy;
                case Events.UnityEventBase unityEvent:
                    return unityEvent.Clone(d => d.Target is Object target && map.TryGetValue(target, out var copy) ? Delegate.CreateDelegate(d.GetType(), copy, d.Method) : d);
            }
            var type = value.GetType();
            if (type.IsClass && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false))
            {
                var copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, type, map);
                return copy;
            }
            return value;
        }
    }
}
