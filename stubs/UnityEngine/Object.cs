// Stand-in for the Unity engine: the Object base class (destroyed objects compare equal to null, Destroy, Instantiate, DontDestroyOnLoad) and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public string name
        {
            get { return this is Component c ? c.gameObject.name : objectName; }
            set
            {
                if (this is Component c)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xMissing = x is null || x.destroyed;
            bool yMissing = y is null || y.destroyed;
            if (xMissing || yMissing)
            {
                return xMissing && yMissing;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !(exists is null || exists.destroyed);

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Takes effect at the end of the frame: a GameObject goes with its children and components.
        public static void Destroy(Object obj)
        {
            if (obj)
            {
                EngineHost.QueueDestroy(obj);
            }
        }

        // Keeps the root GameObject of the target (and so everything under it) across scene loads.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go is null && target is Component c)
            {
                go = c.gameObject;
            }
            if (go is not null)
            {
                go.transform.Root.gameObject.keepOnLoad = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        // Copies the GameObject hierarchy of the original; references inside the copied hierarchy
        // point at the copies. Returns the copy of the original (GameObject or component).
        public static Object Instantiate(Object original)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (source is null && original is Component component)
            {
                source = component.gameObject;
            }
            if (source is null)
            {
                throw new ArgumentException("Only GameObjects and components can be instantiated.");
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject copy = CopyObject(source, null, map, pairs);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            foreach ((Component from, Component to) in pairs)
            {
                CopyFields(from, to, map);
            }
            if (!EngineHost.loading && copy.activeInHierarchy)
            {
                EngineHost.AwakeTree(copy);
            }
            return map[original];
        }

        private static GameObject CopyObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name);
            copy.activeSelfField = source.activeSelfField;
            Transform t = copy.transform;
            t.localPosition = source.transform.localPosition;
            t.localScale = source.transform.localScale;
            if (parent is not null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            map[source] = copy;
            map[source.transform] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                // No constructor or field initializer runs for the copy, so a [NonSerialized]
                // field stays at its type's default, whereas Unity runs field initializers for a
                // new component.
                var clone = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
                copy.Attach(clone);
                map[c] = clone;
                pairs.Add((c, clone));
            }
            foreach (Transform child in source.transform.children)
            {
                CopyObject(child.gameObject, t, map, pairs);
            }
            return copy;
        }

        // Copies every instance field of every class level above Component, Behaviour and MonoBehaviour
        // (their state is the engine's own; only `enabled` carries over), skipping [NonSerialized] ones.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // Private fields without [SerializeField] are copied too. Arrays and objects other
            // than Lists, engine objects and events are shared with the original instead of
            // copied, whereas Unity's Instantiate follows its serialization rules.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
            if (from is Behaviour b)
            {
                ((Behaviour)to).enabledField = b.enabledField;
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (value is UnityEventBase e)
            {
                return e.Clone();
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var fresh = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    fresh.Add(Remap(item, map));
                }
                return fresh;
            }
            return value;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }
}
