// Stand-in for the Unity engine (not Unity's code): Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject, coroutine handles and the attributes the scripts carry.
// Written from the calls that src/ makes; the engine loop behind it is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed object compares equal to null, as in Unity.
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// Gives only the name. Unity's Object.ToString adds the type in brackets after the name.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original);

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static T FindObjectOfType<T>() where T : Object => Engine.Find<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Find<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab;
        internal bool active = true;

        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Engine.Register(this);
            Engine.Attach(this, transform);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf => active;

        internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            active = value;
            if (!wasActive && activeInHierarchy)
                Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Engine.Attach(this, component);
            Engine.Wake(this);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found && !c.destroyed)
                    return found;
            return default;
        }

        /// <summary>
        /// A tag that is not defined gives null here, and an empty array from
        /// FindGameObjectsWithTag, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects().Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;
        internal bool started;

        public GameObject gameObject => owner;

        public Transform transform => owner.transform;

        public string tag { get => owner.tag; set => owner.tag = value; }

        /// <summary>
        /// Only the getter is overridden, so setting a component's name stores it on the component
        /// and leaves the GameObject's name unchanged. In Unity, setting it renames the GameObject.
        /// </summary>
        public override string name => owner.name;

        public T GetComponent<T>() => owner.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled { get => isEnabled; set => isEnabled = value; }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public sealed class Coroutine
    {
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenuAttribute : Attribute
    {
        public AddComponentMenuAttribute(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }
}
