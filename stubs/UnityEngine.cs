// Stand-in for the Unity engine (UnityEngine), which can't be had here: the objects, components,
// messages and maths that the game's scripts call, doing what Unity would do with no frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Copies a GameObject with its components and children. A copied field that referred to an
        /// object inside the original refers to its copy.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            var copies = new Dictionary<Object, Object>();
            // Only a GameObject can be copied here, and any other Object fails the cast; Unity's
            // Instantiate also accepts a lone component and copies it with its object.
            GameObject copy = CopyTree((GameObject)original, copies);
            copy.name = original.name + "(Clone)";
            foreach (var pair in copies)
            {
                if (pair.Key is GameObject source) ((GameObject)pair.Value).active = source.activeSelf;
                else if (!(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, copies);
            }
            if (copy.activeSelf) copy.Activate();
            return copy;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name) { active = false };
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components.Skip(1))
                copies[component] = copy.AddComponent(component.GetType());
            foreach (Transform child in source.transform)
                CopyTree(child.gameObject, copies).transform.parent = copy.transform;
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                // Every instance field is copied, private and unmarked ones too, whereas Unity
                // copies only the fields it serializes.
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(from);
                    if (value is Object inner && copies.TryGetValue(inner, out Object copy)) value = copy;
                    field.SetValue(to, value);
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        private bool awoken;

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

        internal void Enable()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            // OnEnable runs here even when enabled is false; Unity calls it only on enabled
            // behaviours, though Awake runs either way.
            Call("OnEnable");
        }

        /// <summary>Runs a message method (public or not, declared here or in a base class) if there is one.</summary>
        internal void Call(string method)
        {
            for (Type type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (info == null) continue;
                try
                {
                    info.Invoke(this, null);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
                return;
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the coroutine through at once: no frame passes, so nothing is waited for.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                if (routine.Current is IEnumerator inner) StartCoroutine(inner);
            }
        }
    }

    /// <summary>
    /// As in Unity, a component added to an object that is active in the hierarchy gets Awake and
    /// OnEnable at once; on an inactive one they wait until it becomes active.
    /// </summary>
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            var transform = new Transform { gameObject = this };
            components.Add(transform);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool was_active = activeInHierarchy;
            // Turning an object off calls no OnDisable here, unlike Unity.
            active = value;
            if (!was_active && activeInHierarchy) Activate();
        }

        internal void Activate()
        {
            foreach (Component component in components.ToArray()) component.Enable();
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) child.gameObject.Activate();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy) component.Enable();
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>The object itself first, then its children depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            // Inactive children are searched too, unlike Unity, which by default skips components
            // on inactive objects.
            T found = GetComponent<T>();
            foreach (Transform child in transform)
            {
                if (found != null) break;
                found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        /// <summary>How the host delivers OnClick, OnSelect and the like to every component.</summary>
        public void SendMessage(string method)
        {
            // A message that no component has does nothing here; Unity logs an error by default
            // when SendMessage finds no receiver.
            foreach (Component component in components.ToArray()) component.Call(method);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parent_transform;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return parent_transform; }
            set
            {
                // Changing the parent keeps localPosition, so the world position moves; Unity
                // keeps the world position and adjusts the local one instead.
                parent_transform?.children.Remove(this);
                parent_transform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // The world position only adds up local positions and ignores the parents' scale,
            // which Unity applies.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public IEnumerator GetEnumerator() { return children.GetEnumerator(); }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }

        public override string ToString() { return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public class WaitForSeconds
    {
        /// <summary>
        /// The delay is ignored, and StartCoroutine above never waits; in Unity the coroutine
        /// resumes after that many seconds.
        /// </summary>
        public WaitForSeconds(float seconds) { }
    }

    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip lastClip { get; private set; }

        /// <summary>
        /// No sound plays, and the clip is only recorded; Unity plays it once through the source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { lastClip = clip; }
    }
}
