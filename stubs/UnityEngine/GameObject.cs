// Stand-in for the Unity engine (not rebuilt: no rendering, no sound, no physics), written from the game's calls.
// GameObject: components, activation cascade, tags and layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform transformComponent;
        [NonSerialized] internal bool markedAsPrefab;
        [NonSerialized] private bool active = true;
        [NonSerialized] private string tagName = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        /// <summary>Used by Instantiate: a bare object with a transform of the given type.</summary>
        internal GameObject(string name, Type transformType, bool register)
        {
            this.name = name;
            transformComponent = (Transform)Activator.CreateInstance(transformType, true);
            transformComponent.gameObject = this;
            components.Add(transformComponent);
            if (register)
            {
                PlayerLoop.Register(this);
            }
        }

        private GameObject(string name, bool register) : this(name, typeof(Transform), register)
        {
        }

        public Transform transform => transformComponent;

        public GameObject gameObject => this;

        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                if (!active || destroyed)
                {
                    return false;
                }
                Transform parent = transformComponent.parentTransform;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        /// <summary>True for a prefab (an asset): marked itself or lying under a marked object.</summary>
        internal bool isAsset
        {
            get
            {
                if (markedAsPrefab)
                {
                    return true;
                }
                Transform parent = transformComponent.parentTransform;
                return parent != null && parent.gameObject.isAsset;
            }
        }

        public string tag
        {
            get { return tagName; }
            // Any string is accepted here and null becomes Untagged, whereas Unity throws for a
            // tag that is not defined in the project's tag list.
            set { tagName = value ?? "Untagged"; }
        }

        /// <summary>
        /// Any int is stored here, whereas Unity accepts only layers 0 to 31 and reports an error
        /// for any other value.
        /// </summary>
        public int layer { get; set; }

        public bool CompareTag(string tag) => tagName == tag;

        /// <summary>Sets activeSelf without any lifecycle call (used while Instantiate builds a copy).</summary>
        internal void SetActiveSilently(bool value) => active = value;

        public void SetActive(bool value)
        {
            if (active == value || destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (was != now)
            {
                PlayerLoop.OnHierarchyActiveChanged(this, now);
            }
        }

        // ---- Components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transformComponent is RectTransform))
                {
                    ReplaceTransform(new RectTransform());
                    return transformComponent;
                }
                // Asking for a Transform when one already exists returns the existing transform,
                // or null for any other Transform subclass, whereas Unity refuses a second
                // Transform and returns null.
                return transformComponent is RectTransform || componentType == typeof(Transform) ? transformComponent : null;
            }
            foreach (object attribute in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in ((RequireComponent)attribute).Types)
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(component);
            PlayerLoop.OnComponentAdded(component);
            return component;
        }

        internal void AttachComponent(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                PlayerLoop.RegisterBehaviour(behaviour);
            }
        }

        internal void ReplaceTransform(Transform replacement)
        {
            Transform old = transformComponent;
            replacement.gameObject = this;
            replacement.CopyLocalFrom(old);
            Transform parent = old.parentTransform;
            if (parent != null)
            {
                int index = ListRef.IndexOf(parent.children, old);
                parent.children[index] = replacement;
                replacement.parentTransform = parent;
            }
            foreach (Transform child in old.children)
            {
                child.parentTransform = replacement;
                replacement.children.Add(child);
            }
            old.children.Clear();
            old.parentTransform = null;
            old.destroyed = true;
            components[ListRef.IndexOf(components, old)] = replacement;
            transformComponent = replacement;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T found)
                {
                    list.Add(found);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return default;
            }
            T own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            foreach (Transform child in transformComponent.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        private void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            list.AddRange(GetComponents<T>());
            foreach (Transform child in transformComponent.children)
            {
                child.gameObject.CollectInChildren(list, includeInactive);
            }
        }

        /// <summary>Calls the named method (private ones too) on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour behaviour && !behaviour.destroyed)
                {
                    PlayerLoop.CallByName(behaviour, methodName, value);
                }
            }
        }

        // ---- Scene queries ----
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
            Types = new[] { type };
        }

        public RequireComponent(Type type, Type type2)
        {
            Types = new[] { type, type2 };
        }

        public RequireComponent(Type type, Type type2, Type type3)
        {
            Types = new[] { type, type2, type3 };
        }

        public Type[] Types { get; }
    }
}
