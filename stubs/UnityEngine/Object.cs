// A plain stand-in for the Unity engine: objects, components and game objects, with Unity's null
// rule for destroyed objects. Only what the game's scripts, the example host and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; } = string.Empty;
        internal bool destroyed;

        protected Object()
        {
            Player.objects.Add(this);
        }

        static bool alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!alive(a) && !alive(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => alive(o);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        /// <summary>Live objects of type T, in the order they were made.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in Player.objects)
            {
                if (o is T t && alive(o)) { found.Add(t); }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Copies a game object, or the game object of a component, with its children and their
        /// components; references into the copied tree point at the copy. The copies wake at once.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = copyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    copyFields(from, (Component)pair.Value, map);
                }
            }
            Player.print("spawned " + copy.name);
            foreach (Object o in map.Values)
            {
                if (o is Component c) { Player.wake(c); }
            }
            return (T)map[original];
        }

        static GameObject copyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.parent = parent;
            foreach (Component c in source.components)
            {
                if (!(c is Transform)) { map[c] = copy.add(c.GetType()); }
            }
            foreach (Transform child in source.transform.children)
            {
                copyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        // Public fields of the game's scripts, and all fields of the stand-in's own components.
        static void copyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && t.Assembly != typeof(Object).Assembly) { continue; }
                    object value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) { value = mapped; }
                    f.SetValue(to, value);
                }
            }
        }

        /// <summary>
        /// Marks the object destroyed; a game object takes its components and children with it, and
        /// its components get OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!alive(obj)) { return; }
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                go.transform.parent = null;
                foreach (Transform child in go.transform.children.ToArray())
                {
                    Destroy(child.gameObject);
                }
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                    Player.invoke(c, "OnDestroy");
                }
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal bool woken, started;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Player.startCoroutine(this, routine);

        public static void print(object message) => Player.print(message?.ToString());
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }
        public bool activeSelf => active;

        public T AddComponent<T>() where T : Component => (T)add(typeof(T));

        internal Component add(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t) { return t; }
            }
            return default;
        }

        public void SetActive(bool value)
        {
            if (active == value) { return; }
            active = value;
            Player.print((value ? "shown " : "hidden ") + name);
        }

        /// <summary>Calls the named method, public or not, on every component that has it.</summary>
        public void SendMessage(string methodName)
        {
            foreach (Component c in components.ToArray())
            {
                Player.invoke(c, methodName);
            }
        }
    }

    public sealed class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>Only groups objects for Instantiate and Destroy; positions stay in world space.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
    }
}
