// Stand-in for Unity's object model: objects, components, the transform hierarchy, Unity's
// messages and one frame step that the host calls. Not the engine: only what the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class HideInInspector : Attribute { }

    /// <summary>
    /// Unity makes a destroyed object compare equal to null; this stub keeps the default ==, so a
    /// destroyed object is never null here.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Instantiate(original, position, rotation, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            // Only a GameObject can be copied here; Unity also instantiates a component, copying
            // its whole object.
            var source = (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Value is Component component && !(component is Transform))
                    Remap(component, map);
            copy.transform.parent = parent;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.SetActive(source.activeSelf);
            return (T)(Object)copy;
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer };
            copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.components.Where(c => !(c is Transform)))
                map[component] = copy.Attach(component.Copy());
            foreach (Transform child in source.transform)
            {
                var childCopy = Copy(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy.SetActive(child.gameObject.activeSelf);
            }
            return copy;
        }

        // References inside the copied hierarchy are pointed at the copy's own objects.
        static void Remap(Component component, Dictionary<Object, Object> map)
        {
            for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(component);
                    if (value is Object reference && map.TryGetValue(reference, out var mapped))
                        field.SetValue(component, mapped);
                    else if (value is Object[] array)
                    {
                        var copy = (Object[])array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy[i] != null && map.TryGetValue(copy[i], out var item)) copy[i] = item;
                        field.SetValue(component, copy);
                    }
                }
        }

        /// <summary>Destroyed at the end of the frame; null is ignored.</summary>
        public static void Destroy(Object obj)
        {
            // Only GameObjects are accepted here; a component throws on the cast, where Unity
            // removes just that component.
            if (obj != null) Engine.doomed.Add((GameObject)obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public int layer;
        /// <summary>Stand-in only: an asset such as a prefab, never part of the scene.</summary>
        public bool isPrefab;
        internal bool kept;
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !isPrefab && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            Changed(was);
        }

        internal void Changed(bool wasActive)
        {
            if (activeInHierarchy != wasActive) Propagate(!wasActive);
        }

        void Propagate(bool on)
        {
            foreach (var component in components.ToArray())
                if (component is Behaviour behaviour && behaviour.enabled && behaviour.live != on && !destroyed)
                {
                    // Awake waits for enabled here; Unity runs Awake on a disabled script too once
                    // its object is active.
                    if (on && !behaviour.awoken) { behaviour.awoken = true; behaviour.Send("Awake"); }
                    behaviour.live = on;
                    behaviour.Send(on ? "OnEnable" : "OnDisable");
                }
            foreach (Transform child in transform)
                if (child.gameObject.active) child.gameObject.Propagate(on);
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = (T)Attach(new T());
            if (component is Behaviour behaviour && activeInHierarchy)
            {
                behaviour.awoken = behaviour.live = true;
                behaviour.Send("Awake");
                behaviour.Send("OnEnable");
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public new string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() is T found) return found;
            return default;
        }

        internal Component Copy()
        {
            // Every field is copied, private and non-serialized ones too, and lists stay shared;
            // Unity copies only serialized fields, lists included.
            var copy = (Component)MemberwiseClone();
            if (copy is Behaviour behaviour) behaviour.awoken = behaviour.live = behaviour.started = false;
            return copy;
        }

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls one of Unity's messages by name, whatever its visibility, where the script has it.</summary>
        internal void Send(string message, params object[] args)
        {
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, args);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, live, started;
    }

    public class MonoBehaviour : Behaviour { }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }

        /// <summary>Keeps the world pose unless told otherwise.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 scale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(worldScale.x / scale.x, worldScale.y / scale.y, worldScale.z / scale.z);
            }
            gameObject.Changed(was);
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localRotation * Vector3.Scale(localScale, point) + localPosition;
            return parent == null ? p : parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = Quaternion.Inverse(localRotation) * ((parent == null ? point : parent.InverseTransformPoint(point)) - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation) { position = position + rotation * translation; }

        /// <summary>A path of child names separated by '/'.</summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
                if ((found = found?.children.FirstOrDefault(c => c.gameObject.name == part)) == null) return null;
            return found;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }

    /// <summary>Stand-in only: the host's side of the engine loop.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();

        static IEnumerable<Behaviour> Running() => objects.ToList()
            .Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Behaviour>().Where(b => b.enabled).ToList());

        /// <summary>One frame: pending Starts, Updates, physics, then the frame's destroys.</summary>
        public static void Step(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            var running = Running().ToList();
            foreach (var behaviour in running)
                if (!behaviour.started && behaviour.gameObject.activeInHierarchy) { behaviour.started = true; behaviour.Send("Start"); }
            foreach (var behaviour in running)
                if (behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy) behaviour.Send("Update");
            Physics.Step(Time.deltaTime);
            foreach (var obj in doomed.ToList()) Kill(obj);
            doomed.Clear();
            Input.keysDown.Clear();
        }

        /// <summary>Sends a message such as OnApplicationPause to every running script.</summary>
        public static void Send(string message, params object[] args)
        {
            foreach (var behaviour in Running().ToList()) behaviour.Send(message, args);
        }

        static void Kill(GameObject obj)
        {
            if (obj.destroyed) return;
            obj.transform.parent = null;
            foreach (Transform child in obj.transform) Kill(child.gameObject);
            obj.destroyed = true;
            objects.Remove(obj);
        }

        /// <summary>Unloads the scene, as a new program start would: all but DontDestroyOnLoad objects go.</summary>
        public static void Reset()
        {
            foreach (var obj in objects.Where(o => !o.kept && o.transform.parent == null).ToList()) Kill(obj);
            doomed.Clear();
            Resources.Unload();
            PlayerPrefs.Unload();
            Time.timeScale = 1;
            Input.keysDown.Clear();
        }
    }
}
