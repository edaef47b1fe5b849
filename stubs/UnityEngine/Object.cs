// Stand-in for the Unity engine's object model (Object, GameObject, Component, MonoBehaviour,
// Transform), not Unity itself: written from what the game's scripts call. The scene, the frame
// loop and the messages live in StandIn.Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        private static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;

        public string name { get; set; }

        internal static bool Dead(Object o) => o is null || o.destroyed;

        // A destroyed object compares equal to null, as the engine's objects do.
        public static bool operator ==(Object a, Object b)
        {
            bool aDead = Dead(a), bDead = Dead(b);
            return aDead || bDead ? aDead && bDead : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !Dead(o);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => id;

        /// <summary>
        /// Unity's ToString puts the type in parentheses after the name; this stub gives the name
        /// alone.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // This stub ignores the rotation, and the original must be a GameObject: passing a
            // component, which Unity accepts, fails the cast.
            return (T)(Object)Engine.Clone((GameObject)(Object)original, position);
        }

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static void DestroyObject(Object obj) => Engine.Destroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!Dead(go)) go.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.Live())
                foreach (Component c in go.components)
                    if (c is T found) return found;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, persistent, inScene, pendingDestroy;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.Register(this);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.ActiveChanged(this);
        }

        public bool CompareTag(string other) => tag == other;

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            // Unity's GetComponentInChildren skips inactive objects by default; this stub searches
            // the object and every child, depth first, whatever their active state.
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component, new() => (T)Engine.Attach(this, new T(), true);

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.Live())
                if (go.tag == tag) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public bool CompareTag(string other) => gameObject.CompareTag(other);

        /// <summary>Called once when AddComponent attaches a new component (not on clones).</summary>
        internal virtual void Added() { }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Coroutine { }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Engine.StartRoutine(this, routine);
            return new Coroutine();
        }

        public static void print(object message) => Engine.Say("log: " + message);
    }

    public enum Space { World, Self }

    public sealed class Transform : Component
    {
        private Vector3 local;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localScale { get; set; } = Vector3.one;
        public float angle { get; private set; }
        public Transform parent => parentTransform;

        /// <summary>World position; a child's is its parent's plus its local offset (translation only).</summary>
        public Vector3 position
        {
            get => parentTransform is null ? local : parentTransform.position + local;
            set => local = parentTransform is null ? value : value - parentTransform.position;
        }

        public Vector3 localPosition { get => local; set => local = value; }

        /// <summary>Keeps the world position.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public void Translate(Vector3 translation) => position += translation;

        /// <summary>
        /// This stub keeps only the z angle, and position never uses it, unlike Unity's full
        /// rotation.
        /// </summary>
        public void Rotate(Vector3 eulers) => angle += eulers.z;

        /// <summary>
        /// This stub ignores relativeTo, where Unity's Space.World and Space.Self can give
        /// different results.
        /// </summary>
        public void Rotate(Vector3 eulers, Space relativeTo) => angle += eulers.z;
    }
}
