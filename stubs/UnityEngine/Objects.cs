// Stand-in for the Unity engine's objects (not Unity): GameObjects with components, Instantiate and
// Destroy. A destroyed object compares equal to null, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Copies the object with all its components. References inside the copy to the original's
        /// object or components point to the copy's; for a component, the copy's matching one returns.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.components.Clear();
            Dictionary<Object, Object> map = new Dictionary<Object, Object> { { source, copy } };
            foreach (Component c in source.components)
            {
                // MemberwiseClone copies fields shallowly, so a list or array field stays shared
                // by original and copy, where Unity gives the copy its own serialized copy.
                Component cc = (Component)c.MemberwiseClone();
                cc.gameObject = copy;
                if (cc is MonoBehaviour b)
                    b.started = false;
                map[c] = cc;
                copy.components.Add(cc);
            }
            foreach (Component cc in copy.components)
                for (Type t = cc.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(cc) is Object value && map.TryGetValue(value, out Object mapped))
                            f.SetValue(cc, mapped);
            copy.transform = (Transform)map[source.transform];
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)map[original];
        }

        /// <summary>
        /// Takes effect at once: the object leaves the scene and compares equal to null
        /// immediately, whereas Unity delays destruction until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g)
            {
                foreach (Component c in g.components)
                    c.destroyed = true;
                EngineLoop.scene.Remove(g);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        /// <summary>
        /// Empty here: nothing marks the object, and EngineLoop.Reset destroys every scene object
        /// regardless.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return EngineLoop.scene.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy { get { return activeSelf; } }
        public Transform transform { get; internal set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            EngineLoop.scene.Add(this);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>The active objects with the tag, oldest first.</summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineLoop.scene.Where(g => g.activeSelf && g.tag == tag).ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            // No Awake or OnEnable runs here, unlike Unity; the first script call is Start on the
            // next Frame.
            T c = Activator.CreateInstance<T>();
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            return c;
        }

        public void SetActive(bool value)
        {
            // Only the flag changes; Unity would also call OnEnable or OnDisable.
            activeSelf = value;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.Start(this, routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public sealed class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Quaternion rotation = Quaternion.identity;
    }
}
