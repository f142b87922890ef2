// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Transform, Behaviour, MonoBehaviour). Plain: no renderer, no physics; see Engine.cs for the loop.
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
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // A destroyed object, or a component that never was added to a GameObject, counts as null.
        internal virtual bool IsAlive
        {
            get { return !destroyed; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || !o.IsAlive;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
                return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        /// <summary>
        /// Destruction happens at once here: the objects count as null and leave Engine's list
        /// straight away. Unity delays it until after the current Update loop. Destroying a
        /// Transform here also marks it destroyed and removes it, where Unity refuses with an
        /// error.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
                return;
            if (obj is GameObject go)
                go.DestroyTree();
            else if (obj is Component c)
                c.gameObject.RemoveComponent(c);
            else
                obj.destroyed = true;
        }

        /// <summary>
        /// For an object that is not a root, this marks its root as persistent. Unity only logs a
        /// warning for a non-root object and keeps nothing.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.Objects())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                    if (c is T t)
                        return t;
            }
            return null;
        }

        /// <summary>
        /// Copies a GameObject with its children and components; references inside the copy to
        /// objects of the original point at their copies, and persistent listeners follow.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.CopyTree(map);
            foreach (var pair in map)
                if (pair.Value is Component comp)
                    Remap(comp, map);
            if (parent != null)
                copy.transform.SetParent(parent);
            else
                copy.CheckAwake();
            return (T)map[original];
        }

        static void Remap(Component comp, Dictionary<Object, Object> map)
        {
            for (Type t = comp.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(comp);
                    if (v is Object o && !ReferenceEquals(o, null) && map.TryGetValue(o, out Object mapped))
                        f.SetValue(comp, mapped);
                    else if (v is Events.UnityEventBase ev)
                        f.SetValue(comp, ev.CopyFor(map));
                }
            }
        }

        /// <summary>
        /// Gives only the name, unlike Unity, which adds the type in brackets after it.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool persistent;
        internal bool awoken;
        Transform transformValue;

        public GameObject(string name)
        {
            this.name = name;
            transformValue = new Transform();
            AttachComponent(transformValue);
            Engine.Register(this);
        }

        public Transform transform
        {
            get { return transformValue; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfValue)
                    return false;
                Transform p = transformValue.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// Turning an object off sends no OnDisable to its behaviours, unlike Unity. Only turning
        /// one on reaches Wake.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;
            bool before = activeInHierarchy;
            activeSelfValue = value;
            if (!before && activeInHierarchy)
                CheckAwake();
        }

        internal void CheckAwake()
        {
            if (!Engine.building)
                Wake(new[] { this });
        }

        // Runs Awake and OnEnable on every newly active object of these trees (all Awakes first).
        internal static void Wake(IEnumerable<GameObject> roots)
        {
            var woken = new List<GameObject>();
            foreach (GameObject root in roots)
                CollectActive(root, woken);
            foreach (GameObject go in woken)
            {
                if (go.awoken || !go.activeInHierarchy)
                    continue;
                go.awoken = true;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && go.activeInHierarchy)
                        mb.SendAwake();
            }
            foreach (GameObject go in woken)
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b && b.enabled && go.activeInHierarchy)
                        b.SendOnEnable();
        }

        static void CollectActive(GameObject go, List<GameObject> list)
        {
            if (!go.activeInHierarchy)
                return;
            list.Add(go);
            foreach (Transform child in go.transform.children.ToArray())
                CollectActive(child.gameObject, list);
        }

        internal void AttachComponent(Component c)
        {
            c.gameObjectValue = this;
            components.Add(c);
        }

        internal void RemoveComponent(Component c)
        {
            c.destroyed = true;
            components.Remove(c);
        }

        /// <summary>
        /// Calls nothing on the components before marking them destroyed. Unity sends OnDisable and
        /// OnDestroy first.
        /// </summary>
        internal void DestroyTree()
        {
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.DestroyTree();
            foreach (Component c in components)
                c.destroyed = true;
            destroyed = true;
            transform.SetParent(null);
            Engine.Unregister(this);
        }

        internal GameObject CopyTree(Dictionary<Object, Object> map)
        {
            bool wasBuilding = Engine.building;
            Engine.building = true;
            // The copy keeps the original's name, whereas Unity's Instantiate adds "(Clone)" to
            // it.
            var copy = new GameObject(name);
            Engine.building = wasBuilding;
            copy.activeSelfValue = activeSelfValue;
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (Component c in components)
            {
                if (c is Transform)
                    continue;
                Component cc = (Component)c.ShallowCopy();
                cc.destroyed = false;
                if (cc is MonoBehaviour mb)
                    mb.ResetState();
                copy.AttachComponent(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform.children)
            {
                GameObject childCopy = child.gameObject.CopyTree(map);
                childCopy.transform.parentValue = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            AttachComponent(c);
            if (awoken && activeInHierarchy && !Engine.building)
            {
                if (c is MonoBehaviour mb)
                    mb.SendAwake();
                if (c is Behaviour b && b.enabled)
                    b.SendOnEnable();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t)
                    return t;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            return transform.FindInChildren<T>();
        }

        /// <summary>Calls the method of that name on every script of this object.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb)
                    mb.SendMessageByName(methodName, value);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>
        /// Active objects only, by name or by a path such as "Panel/Button".
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.Objects())
                if (go.activeInHierarchy && go.transform.MatchesPath(name))
                    return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectValue;

        internal override bool IsAlive
        {
            get { return !destroyed && !ReferenceEquals(gameObjectValue, null) && !gameObjectValue.destroyed; }
        }

        public GameObject gameObject
        {
            get { return gameObjectValue; }
        }

        public Transform transform
        {
            get { return gameObjectValue?.transform; }
        }

        public override string name
        {
            get { return gameObjectValue?.name; }
            set { if (gameObjectValue != null) gameObjectValue.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObjectValue == null ? default(T) : gameObjectValue.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return transform.FindInChildren<T>();
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return parentValue == null ? this : parentValue.root; }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        /// <summary>
        /// worldPositionStays is ignored, since these transforms hold no position.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (parentValue != null)
                parentValue.children.Remove(this);
            parentValue = p;
            if (p != null)
                p.children.Add(this);
            gameObject.CheckAwake();
        }

        /// <summary>
        /// A direct child by name, or a path below this one; inactive children too.
        /// </summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.gameObject.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        internal bool MatchesPath(string path)
        {
            string[] parts = path.Split('/');
            Transform t = this;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.gameObject.name != parts[i])
                    return false;
                t = t.parentValue;
            }
            return true;
        }

        internal T FindInChildren<T>()
        {
            if (!gameObject.activeInHierarchy)
                return default(T);
            T own = gameObject.GetComponent<T>();
            if (own != null)
                return own;
            foreach (Transform child in children)
            {
                T found = child.FindInChildren<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                    return;
                enabledValue = value;
                if (gameObject != null && gameObject.awoken && gameObject.activeInHierarchy)
                {
                    if (value)
                        SendOnEnable();
                    else
                        SendOnDisable();
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledValue && gameObject != null && gameObject.activeInHierarchy; }
        }

        internal virtual void SendOnEnable()
        {
        }

        internal virtual void SendOnDisable()
        {
        }
    }
}
