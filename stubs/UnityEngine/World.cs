// Stand-in for the Unity engine: the object registry, destruction, Instantiate and script messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        // Root objects in creation order, prefab roots included.
        internal static readonly List<GameObject> roots = new List<GameObject>();
        // The object whose component is being constructed (read by Component's constructor).
        internal static GameObject constructing;
        private static readonly List<Object> destroyQueue = new List<Object>();

        /// <summary>The object and its descendants, depth first; inactive branches skipped unless asked.</summary>
        internal static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.active)
            {
                yield break;
            }
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
            {
                foreach (GameObject g in Walk(child.gameObject, includeInactive))
                {
                    yield return g;
                }
            }
        }

        internal static IEnumerable<GameObject> SceneObjects(bool includeInactive)
        {
            return roots.Where(r => !r.prefabRoot).ToList().SelectMany(r => Walk(r, includeInactive));
        }

        internal static IEnumerable<T> FindAll<T>()
        {
            return SceneObjects(false).SelectMany(g => g.components.OfType<T>()).ToList();
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        internal static void FlushDestroyed()
        {
            List<Object> queued = destroyQueue.ToList();
            destroyQueue.Clear();
            foreach (Object o in queued)
            {
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            // Unity refuses to destroy a Transform and logs an error instead, but this stub
            // destroys the Transform's whole GameObject.
            if (obj is Transform t)
            {
                obj = t.gameObject;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                Transform parent = go.transform.parentTransform;
                if (parent != null)
                {
                    parent.children.Remove(go.transform);
                }
                roots.Remove(go);
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        internal static void Clear()
        {
            foreach (GameObject go in roots.ToList())
            {
                DestroyNow(go);
            }
            destroyQueue.Clear();
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, null, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component c && (!(c is Transform) || c is RectTransform))
                {
                    CopyFields(c, (Component)pair.Value, map);
                }
            }
            // Instantiate(o) keeps o's world pose; the clone has no parent.
            clone.transform.localPos = position ?? source.transform.position;
            clone.transform.localRot = rotation ?? source.transform.rotation;
            clone.transform.localScl = source.transform.lossyScale;
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.active = source.active;
            go.tag = source.tag;
            if (source.transform is RectTransform)
            {
                go.AddComponent(source.transform.GetType());
            }
            map[source] = go;
            map[source.transform] = go.transform;
            Transform t = go.transform;
            t.localPos = source.transform.localPos;
            t.localRot = source.transform.localRot;
            t.localScl = source.transform.localScl;
            if (parent != null)
            {
                roots.Remove(go);
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            foreach (Component c in source.components.ToList())
            {
                if (!(c is Transform))
                {
                    map[c] = go.AddComponent(c.GetType());
                }
            }
            foreach (Transform child in source.transform.children.ToList())
            {
                CloneTree(child.gameObject, t, map);
            }
            return go;
        }

        // Serialized fields: every field of engine components, public ones of scripts.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Assembly engine = typeof(Object).Assembly;
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                bool isEngine = type.Assembly == engine;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Lists of a derived generic type are not serialized: the clone keeps its own.
                    bool ownList = f.FieldType.IsGenericType && typeof(IList).IsAssignableFrom(f.FieldType) && f.FieldType.GetGenericTypeDefinition() != typeof(List<>);
                    // Private script fields marked [SerializeField] are skipped here, so the clone
                    // keeps its own initial values, unlike Unity, which copies them on
                    // Instantiate.
                    if (ownList || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Events.UnityEvent).IsAssignableFrom(f.FieldType)
                        || (!isEngine && (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)
                            || !f.IsPublic)))
                    {
                        continue;
                    }
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            // Any other reference, such as a Dictionary or an instance of a serializable class, is
            // returned as it is, so original and clone share one object; Unity copies a
            // serializable class by value and doesn't carry a Dictionary over.
            return value;
        }
    }

    internal static class Messages
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<(Type, string, Type), MethodInfo> found = new Dictionary<(Type, string, Type), MethodInfo>();

        // The most derived method of that name taking no parameter, or one that accepts the argument.
        internal static MethodInfo Find(Type type, string name, object arg)
        {
            var key = (type, name, arg?.GetType());
            MethodInfo m;
            if (!found.TryGetValue(key, out m))
            {
                m = Search(type, name, arg);
                found[key] = m;
            }
            return m;
        }

        private static MethodInfo Search(Type type, string name, object arg)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Any))
                {
                    if (m.Name != name)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && arg != null && ps[0].ParameterType.IsInstanceOfType(arg)))
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        /// <summary>Calls the method on the behaviour; an exception is logged, as the engine does.</summary>
        internal static bool Call(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name, arg);
            if (m == null)
            {
                return false;
            }
            Guard(() => m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }));
            return true;
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Debug.Write("Error: " + e);
            }
        }

        internal static void Send(IEnumerable<GameObject> targets, string name, object arg, SendMessageOptions options)
        {
            bool answered = false;
            foreach (GameObject go in targets)
            {
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                {
                    answered |= Call(b, name, arg);
                }
            }
            if (!answered && options == SendMessageOptions.RequireReceiver)
            {
                Debug.Write("Error: SendMessage " + name + " has no receiver!");
            }
        }
    }
}
