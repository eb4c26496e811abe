// Plain stand-in for the Unity engine: objects, components and transforms, with only the members
// that the game's scripts, the example and the tests call. It is not Unity; Host.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Object overloads == so that a destroyed object equals null; this class overrides no
    /// equality, so a destroyed object here still compares unequal to null.
    /// </summary>
    public class Object
    {
        string ownName = "";
        public virtual string name { get => ownName; set => ownName = value; }

        /// <summary>
        /// Copies the object with its children and components. Fields of the copies that point into
        /// the original's hierarchy point into the copy; the rest stay shared.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, null, copies);
            copy.name = original.name + "(Clone)";
            foreach (Component component in copies.Values.OfType<Component>().Where(c => !(c is Transform)))
            {
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(component);
                        if (value is Object target && copies.TryGetValue(target, out Object mapped))
                        {
                            field.SetValue(component, mapped);
                        }
                        else if (value is Object[] array)
                        {
                            var copied = (Object[])array.Clone();
                            for (int i = 0; i < copied.Length; i++)
                            {
                                if (copied[i] != null && copies.TryGetValue(copied[i], out mapped)) copied[i] = mapped;
                            }
                            field.SetValue(component, copied);
                        }
                    }
                }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.localScale = original.transform.localScale;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                Component clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        /// <summary>Takes the object and its children out of the scene after the given seconds of game time.</summary>
        public static void Destroy(GameObject obj, float t)
        {
            // Only a GameObject can be destroyed here, and the request is queued in Host with its
            // delay; Unity's Destroy also accepts a single component or any other Object.
            Host.doomed.Add((obj, t));
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        /// <summary>A new object in the current scene; a RectTransform among the types becomes its transform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
            {
                Attach((Component)Activator.CreateInstance(type));
            }
            Host.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (!value)
            {
                // A deactivated object's coroutines stop and do not come back with it.
                Host.coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found) return found;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>Calls the named method, public or private, on every script of an active object.</summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
            {
                Host.Call(script, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Host.Run(this, routine, null);

        public void StartCoroutine(string methodName) => Host.Run(this, (IEnumerator)Host.Call(this, methodName, null), methodName);

        /// <summary>Stops the coroutines that this script started by that name.</summary>
        public void StopCoroutine(string methodName) => Host.coroutines.RemoveAll(c => c.owner == this && c.name == methodName);
    }

    public enum Space { World, Self }

    /// <summary>
    /// Position, rotation and scale. A child's position follows its parent's (parent's position plus
    /// localPosition); rotation and scale are its own.
    /// </summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // A child's world position here ignores the parent's rotation and scale, unlike Unity,
            // where the parent's rotation and scale also turn and stretch the child's offset.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        /// <summary>Setting the parent keeps localPosition.</summary>
        public Transform parent
        {
            get => parentTransform;
            // Reparenting here leaves localPosition unchanged, so the world position jumps with
            // the new parent; Unity's parent setter instead keeps the world position and
            // recomputes the local one.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }

        /// <summary>
        /// Only a direct child with exactly that name is found; Unity's Transform.Find also takes a
        /// slash-separated path to deeper descendants.
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(c => c.name == childName);
    }

    public class RectTransform : Transform
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
