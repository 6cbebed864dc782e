// A plain stand-in for the Unity engine, not the engine itself: objects, components and the transform
// hierarchy, with only the members that the game's scripts and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

        /// <summary>Makes a new object of a prefab that Resources.Load found, at the given place.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Takes only the Prefab that Resources.Load gives in this stub; Unity clones any
            // object, such as a GameObject already in the scene.
            GameObject go = ((Prefab)original).build();
            go.transform.position = position;
            go.transform.rotation = rotation;
            return go;
        }

        public static void Destroy(Object obj)
        {
            // Takes effect at once here, so the object tests false right away; Unity destroys it
            // only after the current Update loop.
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                foreach (var component in go.components)
                    component.destroyed = true;
                foreach (var child in go.transform.children)
                    Destroy(child.gameObject);
            }
        }

        public static T[] FindObjectsOfType<T>() => GameObject.Find<T>(GameObject.all);
    }

    /// <summary>What Resources.Load gives: a way to build the object that the host registered.</summary>
    internal class Prefab : Object
    {
        internal Func<GameObject> build;
    }

    public sealed class GameObject : Object
    {
        /// <summary>The objects of the scene, in the order they were made.</summary>
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject()
        {
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake waits for the next Engine.Frame in this stub, whereas Unity calls it inside
            // AddComponent.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
                if (component && component is T found)
                    return found;
            return default;
        }

        /// <summary>The components of this object and of all below it.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var objects = new List<GameObject> { this };
            for (var i = 0; i < objects.Count; i++)
                foreach (var child in objects[i].transform.children)
                    objects.Add(child.gameObject);
            return Find<T>(objects);
        }

        internal static T[] Find<T>(List<GameObject> objects)
        {
            var found = new List<T>();
            foreach (var go in objects)
                foreach (var component in go.components)
                    if (go && component && component is T t)
                        found.Add(t);
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;
        internal List<IEnumerator> coroutines = new List<IEnumerator>();

        /// <summary>Runs the routine to its first yield now; the frame loop resumes it once a frame.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                coroutines.Add(routine);
        }

        public static void print(object message) => Console.WriteLine(message);

        /// <summary>Calls the method of that name, private or inherited, as Unity calls Start or Update.</summary>
        internal void Send(string message, params object[] args)
        {
            for (var type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public |
                    BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (method != null)
                {
                    // A message method declared without the argument, such as OnCollisionEnter(),
                    // throws here; Unity accepts that form.
                    method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
                    return;
                }
            }
        }
    }

    public class Transform : Component
    {
        Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>Setting it keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                Vector3 position = this.position;
                Quaternion rotation = this.rotation;
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
                this.position = position;
                this.rotation = rotation;
            }
        }

        public Vector3 position
        {
            get => _parent ? _parent.position + _parent.rotation * localPosition : localPosition;
            set => localPosition = _parent ? Quaternion.Inverse(_parent.rotation) * (value - _parent.position) : value;
        }

        public Quaternion rotation
        {
            get => _parent ? _parent.rotation * localRotation : localRotation;
            set => localRotation = _parent ? Quaternion.Inverse(_parent.rotation) * value : value;
        }

        public Vector3 up => rotation * Vector3.up;

        public Transform GetChild(int index) => children[index];

        public void Translate(Vector3 translation) => position += rotation * translation;

        public void Rotate(float x, float y, float z) => localRotation *= Quaternion.Euler(x, y, z);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }
}
