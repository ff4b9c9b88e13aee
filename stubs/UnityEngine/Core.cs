// Stand-in for the Unity engine: objects, game objects and components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName;

        internal virtual string NameValue { get { return objectName; } set { objectName = value; } }

        public string name { get { return NameValue; } set { NameValue = value; } }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        // Destroyed objects compare equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        /// <summary>Removes the object at the end of the frame.</summary>
        public static void Destroy(Object obj) { World.QueueDestroy(obj); }
        public static void DestroyImmediate(Object obj) { World.DestroyNow(obj); }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)World.Instantiate(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)World.Instantiate(original, position, rotation);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return World.FindAll<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return World.FindAll<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool prefabRoot;
        [NonSerialized] internal bool active = true;
        private string tagValue = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            World.roots.Add(this);
            AddComponent(typeof(Transform));
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.parentTransform;
                return active && !destroyed && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        public string tag
        {
            get { return tagValue; }
            // Any non-empty string is stored as the tag, and null or empty becomes "Untagged";
            // Unity throws for a tag that is not defined in the project's tag list.
            set { tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        /// <summary>
        /// Only the flag changes: no OnEnable or OnDisable runs on the object or its children, as
        /// it would in Unity.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type)
        {
            // A RectTransform takes the place of the plain Transform, as in Unity.
            if (typeof(Transform).IsAssignableFrom(type) && components.Count > 0)
            {
                if (type.IsInstanceOfType(transform))
                {
                    return transform;
                }
                Transform old = transform;
                var replacement = (Transform)Create(type);
                components.Remove(replacement);
                components[0] = replacement;
                replacement.TakeOver(old);
                old.destroyed = true;
                return replacement;
            }
            // UI components need a RectTransform, as their RequireComponent says in Unity.
            if (type.Namespace == "UnityEngine.UI" && !(transform is RectTransform))
            {
                AddComponent(typeof(RectTransform));
            }
            return Create(type);
        }

        private Component Create(Type type)
        {
            GameObject outer = World.constructing;
            World.constructing = this;
            try
            {
                return (Component)Activator.CreateInstance(type, true);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            finally
            {
                World.constructing = outer;
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return new T[0];
            }
            return World.Walk(this, includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentTransform)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Messages.Send(new[] { this }, methodName, value, options);
        }

        /// <summary>The first active scene object of that name.</summary>
        public static GameObject Find(string name)
        {
            return World.SceneObjects(false).FirstOrDefault(g => g.name == name);
        }
    }

    public class Component : Object
    {
        [NonSerialized] private readonly GameObject owner;

        public Component()
        {
            owner = World.constructing;
            World.constructing = null;
            if (owner == null)
            {
                // As in Unity, a component made with new belongs to no object.
                Debug.Write("Warning: You are trying to create a " + GetType().Name + " using the 'new' keyword; use AddComponent.");
                return;
            }
            owner.components.Add(this);
        }

        internal override string NameValue
        {
            get { return owner == null ? base.NameValue : owner.name; }
            set
            {
                if (owner == null)
                {
                    base.NameValue = value;
                }
                else
                {
                    owner.name = value;
                }
            }
        }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Messages.Send(new[] { owner }, methodName, value, options);
        }

        /// <summary>Reaches this object and its ancestors.</summary>
        public void SendMessageUpwards(string methodName)
        {
            var targets = new List<GameObject>();
            for (Transform t = transform; t != null; t = t.parentTransform)
            {
                targets.Add(t.gameObject);
            }
            Messages.Send(targets, methodName, null, SendMessageOptions.RequireReceiver);
        }

        /// <summary>Reaches this object and all its descendants.</summary>
        public void BroadcastMessage(string methodName, object parameter)
        {
            Messages.Send(World.Walk(owner, true).ToList(), methodName, parameter, SendMessageOptions.RequireReceiver);
        }
    }

    public class Behaviour : Component
    {
        private bool enabledValue = true;

        /// <summary>
        /// Setting enabled only stores the value; Unity also calls OnEnable or OnDisable on the
        /// behaviour when the value changes.
        /// </summary>
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
        /// <summary>
        /// The line counts are ignored; Unity's attribute keeps them in its minLines and maxLines
        /// fields.
        /// </summary>
        public TextAreaAttribute(int minLines, int maxLines)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
