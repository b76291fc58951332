// Stand-in for the Unity engine: objects, components and transforms, with no rendering, physics,
// assets or editor; only the members that the game's scripts, GameManager and the example call.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of what the engine holds
    /// </summary>
    public class Object
    {
        public string name;

        /// <summary>
        /// Copy the object and its children, their components with their field values (references
        /// inside the copied tree point into the copy), and its active state
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var copies = new Dictionary<object, object>();
            var copy = original.CopyTree(copies);
            foreach (var pair in copies)
            {
                ((Component)pair.Key).CopyFieldsTo((Component)pair.Value, copies);
            }
            copy.SetActive(original.activeSelf);
            return copy;
        }

        /// <summary>
        /// The first T on an object active in the hierarchy, else null
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var gameObject in EngineLoop.Objects)
            {
                var found = gameObject.activeInHierarchy ? gameObject.GetComponent<T>() : null;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform = new Transform();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Attach(transform);
            EngineLoop.Objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            AwakeTree();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = Attach(new T());
            AwakeTree();
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        private T Attach<T>(T component) where T : Component
        {
            component.owner = this;
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Awake, once, every component of this tree that is active in the hierarchy
        /// </summary>
        internal void AwakeTree()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (var component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.awoken)
                {
                    behaviour.awoken = true;
                    behaviour.Call("Awake");
                }
            }
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.AwakeTree();
            }
        }

        /// <summary>
        /// Copy the tree with an inactive root, so that no Awake runs before the fields are copied
        /// </summary>
        internal GameObject CopyTree(Dictionary<object, object> copies)
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = false };
            copies[transform] = copy.transform;
            foreach (var component in components)
            {
                if (component != transform)
                {
                    copies[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
                }
            }
            foreach (var child in transform.children)
            {
                var childCopy = child.gameObject.CopyTree(copies);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy.activeSelf = child.gameObject.activeSelf;
            }
            return copy;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject => owner;

        public Transform transform => owner.transform;

        public T GetComponent<T>() => owner.GetComponent<T>();

        /// <summary>
        /// The first T on this object or below it, depth first, on objects active in the hierarchy
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            if (owner.activeInHierarchy && owner.GetComponent<T>() is T found)
            {
                return found;
            }
            foreach (var child in transform.children)
            {
                if (child.GetComponentInChildren<T>() is T inChild)
                {
                    return inChild;
                }
            }
            return default;
        }

        internal void CopyFieldsTo(Component copy, Dictionary<object, object> copies)
        {
            for (var type = GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(this);
                    if (!field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly)
                    {
                        field.SetValue(copy, value != null && copies.TryGetValue(value, out var mapped) ? mapped : value);
                    }
                }
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        /// <summary>
        /// Call the parameterless method of that name once the time has passed
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            EngineLoop.Invokes.Add((this, methodName, Time.time + time));
        }

        internal void Call(string methodName)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(this, null);
        }
    }

    /// <summary>
    /// Local placement and the parent and children of an object; the stand-in keeps no world space
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Quaternion localRotation = Quaternion.identity;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        [field: NonSerialized] public Transform parent { get; private set; }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
            gameObject.AwakeTree();
        }

        /// <summary>
        /// The child of that name, else null
        /// </summary>
        public Transform Find(string name)
        {
            return children.Find(child => child.gameObject.name == name);
        }
    }
}
