// Stand-in for the Unity engine (not rebuilt: no rendering, no sound, no physics), written from the game's calls.
// UnityEngine.Object: names, fake-null after Destroy, Instantiate, Destroy and the scene queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Mimics UnityEngine.Object: a destroyed object compares equal to null and is false as a bool,
    /// Instantiate hands off to Cloner, Destroy schedules removal through PlayerLoop, and the scene
    /// queries walk PlayerLoop.SceneComponents.
    /// </summary>
    public class Object
    {
        private static int nextInstanceId;

        [NonSerialized] private int instanceId = --nextInstanceId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName;

        /// <summary>Components share their GameObject's name, as in Unity.</summary>
        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>A shallow copy with its own instance id (Instantiate of an asset that is not a GameObject).</summary>
        internal Object CloneShallow()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = --nextInstanceId;
            copy.destroyed = false;
            return copy;
        }

        public override string ToString() => $"{name} ({GetType().FullName})";

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => instanceId;

        internal static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return (T)Cloner.Clone(original, parent, instantiateInWorldSpace, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, (position, rotation));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, (position, rotation));
        }

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null);

        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, null, false, (position, rotation));
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Cloner.Clone(original, parent, false, (position, rotation));
        }

        // ---- Destroy ----

        /// <summary>Destroys at the end of the current frame (or of the next PlayerLoop.RunFrame when called
        /// outside a frame), or once <paramref name="t"/> seconds of game time have passed.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj))
            {
                return;
            }
            PlayerLoop.ScheduleDestroy(obj, t);
        }

        // ---- Scene queries ----

        public static T FindObjectOfType<T>() where T : class
        {
            // Unlike Unity, whose FindObjectOfType<T> requires T to derive from Object, this stub
            // takes any class type, so an interface can be searched for; the first component that
            // matches is returned.
            foreach (Component c in PlayerLoop.SceneComponents(false))
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return null;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Component c in PlayerLoop.SceneComponents(false))
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : class
        {
            var list = new List<T>();
            foreach (Component c in PlayerLoop.SceneComponents(false))
            {
                if (c is T found)
                {
                    list.Add(found);
                }
            }
            return list.ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (Component c in PlayerLoop.SceneComponents(false))
            {
                if (type.IsInstanceOfType(c))
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }
    }

    /// <summary>List look-ups by reference: Object.Equals treats any two destroyed objects as equal, as Unity does.</summary>
    internal static class ListRef
    {
        internal static int IndexOf<T>(List<T> list, T item) where T : class => list.FindIndex(x => ReferenceEquals(x, item));

        internal static void Remove<T>(List<T> list, T item) where T : class
        {
            int index = IndexOf(list, item);
            if (index >= 0)
            {
                list.RemoveAt(index);
            }
        }
    }
}
