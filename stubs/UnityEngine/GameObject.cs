// Stand-in for the Unity engine: GameObject, Component and Transform (hierarchy, active state, component lookup).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private static long nextOrder;

        internal bool activeSelfField = true;
        internal bool keepOnLoad;
        internal readonly List<Component> components = new List<Component>();
        private readonly Transform transformField;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            EngineHost.allObjects.Add(this);
            transformField = new Transform();
            Attach(transformField);
        }

        public Transform transform => transformField;

        public GameObject gameObject => this;

        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy
        {
            get
            {
                return !destroyed && activeSelfField
                    && (transformField.parentTransform is null || transformField.parentTransform.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfField = value;
            EngineHost.ActivityChanged(this, was);
        }

        /// <summary>
        /// No OnEnable follows the Awake here, unlike Unity; while a scene is loading, the Awake is
        /// left for LoadScene to send.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            Attach(component);
            if (!EngineHost.loading && activeInHierarchy)
            {
                EngineHost.Awaken(component);
            }
            return component;
        }

        internal void Attach(Component component)
        {
            if (destroyed)
            {
                throw new InvalidOperationException("The GameObject '" + name + "' has been destroyed but you are still trying to access it.");
            }
            component.owner = this;
            component.order = nextOrder++;
            components.Add(component);
            EngineHost.allComponents.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                EngineHost.behaviours.Add(behaviour);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        // Self first, then children depth-first; without includeInactive, objects switched off at or
        // below this one are skipped (its parents' state is not looked at: a hidden panel's labels are found).
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeSelf)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, includeInactive, found);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal long order;
        internal bool awoken;

        public GameObject gameObject => owner;

        public Transform transform => owner.transform;

        public T GetComponent<T>() => owner.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        /// <summary>
        /// Unlike Unity, this has no includeInactive overload, so inactive objects at or below this
        /// one are always skipped.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();

        // Called once when the object is first active in hierarchy (MonoBehaviours send Awake).
        internal virtual void OnAwake()
        {
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        // World position: the parent's world position plus the local position (no rotation or scale here).
        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform is null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public int childCount => children.Count;

        /// <summary>
        /// An out-of-range index throws the list's ArgumentOutOfRangeException instead of the
        /// UnityException Unity raises for a child out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// With worldPositionStays only the position is kept, since there is no rotation or world
        /// scale here, whereas Unity also keeps rotation and scale.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            if (ReferenceEquals(parent, parentTransform))
            {
                return;
            }
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            if (parentTransform is not null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = parent;
            if (parent is not null)
            {
                parent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            EngineHost.ActivityChanged(gameObject, was);
        }

        internal Transform Root => parentTransform is null ? this : parentTransform.Root;
    }
}
