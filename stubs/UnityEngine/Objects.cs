// Plain stand-in for the Unity engine: game objects, components and their messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps game objects, their components and a transform tree in plain lists, with new objects
    /// added to Loop.roots. Behaviours join Loop.behaviours and, once active, get Awake and
    /// OnEnable through reflection lookups cached per type.
    /// </summary>
    public class Object
    {
        string ownName;

        public virtual string name { get { return ownName; } set { ownName = value; } }

        /// <summary>
        /// Destruction happens at once here and sends no OnDisable or OnDestroy, unlike Unity,
        /// which defers it to the end of the frame and sends both.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                go.Remove();
            }
            Component c = obj as Component;
            if (c != null && c.gameObject != null && !(c is Transform))
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        bool active = true;
        readonly Transform ownTransform;

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform();
            ownTransform.gameObject = this;
            components.Add(ownTransform);
            Loop.roots.Add(this);
        }

        public Transform transform { get { return ownTransform; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Deactivating sends no OnDisable in this stub, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy)
            {
                Enable();
            }
        }

        void Enable()
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && activeInHierarchy)
                {
                    mb.Enable();
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    child.gameObject.Enable();
                }
            }
        }

        /// <summary>
        /// A missing concrete component is added here, where Unity gives null.
        /// </summary>
        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            if (typeof(T).IsAbstract || !typeof(Component).IsAssignableFrom(typeof(T)))
            {
                return default(T);
            }
            return (T)(object)AddComponent(typeof(T));
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Scene.Fill(mb);
                Loop.behaviours.Add(mb);
                if (activeInHierarchy)
                {
                    mb.Enable();
                }
            }
            return c;
        }

        internal GameObject AddChild(string childName)
        {
            GameObject child = new GameObject(childName);
            child.transform.SetParent(transform);
            return child;
        }

        internal void Remove()
        {
            destroyed = true;
            transform.SetParent(null);
            Loop.roots.Remove(this);
        }
    }

    public class Component : Object
    {
        internal bool destroyed;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        bool awoken;
        internal bool started;

        internal void Enable()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            Send("OnEnable");
        }

        internal void Send(string message)
        {
            string key = GetType().FullName + "." + message;
            MethodInfo m;
            if (!messages.TryGetValue(key, out m))
            {
                for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = m;
            }
            if (m != null)
            {
                try
                {
                    m.Invoke(this, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.Log(e.InnerException);
                    if (Loop.throwErrors)
                    {
                        throw e.InnerException;
                    }
                }
            }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position { get; set; }
        internal Transform parent { get; private set; }
        public int childCount { get { return children.Count; } }

        /// <summary>
        /// An index past the end creates new children here, where Unity throws.
        /// </summary>
        public Transform GetChild(int index)
        {
            while (children.Count <= index)
            {
                gameObject.AddChild(children.Count + string.Empty);
            }
            return children[index];
        }

        public void SetParent(Transform p)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            else
            {
                Loop.roots.Remove(gameObject);
            }
            parent = p;
            if (p != null)
            {
                p.children.Add(this);
            }
        }
    }
}
