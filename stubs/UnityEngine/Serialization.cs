// Stand-in for the Unity engine (not rebuilt: no rendering, no sound, no physics), written from the game's calls.
// Which fields Unity serializes, and Instantiate's copy of a hierarchy built on that rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Assembly engine = typeof(Object).Assembly;
        private static readonly HashSet<Type> engineBases = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform)
        };

        /// <summary>Fields Unity would serialize: in the game's types, public or [SerializeField], not
        /// [NonSerialized], static, const or readonly, and of a serializable type; in the stand-in's own
        /// built-in components, every instance field that is not [NonSerialized].</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !engineBases.Contains(t); t = t.BaseType)
            {
                bool builtIn = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsLiteral || !IsSerializableType(f.FieldType))
                    {
                        continue;
                    }
                    if (builtIn || (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly)
                    {
                        list.Add(f);
                    }
                }
            }
            FieldInfo[] result = list.ToArray();
            fieldCache[type] = result;
            return result;
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            // A one-dimensional array or a List counts whenever its element type counts. That
            // means jagged arrays such as int[][] and nested lists such as List<List<int>> are
            // accepted here, while Unity does not serialize nested containers.
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            if (t.IsValueType)
            {
                // Every non-generic struct counts here, even without [Serializable], while Unity
                // requires that attribute on custom structs other than its own built-in types such
                // as Vector3 or Color.
                return !t.IsGenericType || t.IsDefined(typeof(SerializableAttribute), false);
            }
            return t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static object NewInstance(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
            return Activator.CreateInstance(type, true);
        }
    }

    internal static class Cloner
    {
        private const int MaxDepth = 10;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, (Vector3 position, Quaternion rotation)? placement)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot == null)
            {
                Object asset = original.CloneShallow();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copyRoot = CopyTree(sourceRoot, map);
            copyRoot.name = sourceRoot.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }

            Transform src = sourceRoot.transform;
            Transform dst = copyRoot.transform;
            if (placement.HasValue)
            {
                dst.SetParent(parent, false);
                dst.position = placement.Value.position;
                dst.rotation = placement.Value.rotation;
            }
            else if (parent == null || worldSpace)
            {
                dst.position = src.position;
                dst.rotation = src.rotation;
                dst.SetParent(parent, true);
            }
            else
            {
                dst.SetParent(parent, false);
            }

            if (copyRoot.activeInHierarchy)
            {
                PlayerLoop.OnHierarchyActiveChanged(copyRoot, true);
            }
            return original is GameObject ? copyRoot : (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType(), true);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActiveSilently(source.activeSelf);
            copy.transform.CopyLocalFrom(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.ToArray())
            {
                if (component is Transform || component.destroyed)
                {
                    continue;
                }
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)clone).SetEnabledSilently(behaviour.enabled);
                }
                copy.AttachComponent(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Serialization.Fields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out object mapped) ? mapped : o;
                case string _:
                    return value;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type == typeof(decimal))
            {
                return value;
            }
            if (depth >= MaxDepth)
            {
                return type.IsValueType ? value : null;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (type.IsValueType)
            {
                object box = value;
                CopyFields(value, box, map, depth + 1);
                return box;
            }
            object instance = Serialization.NewInstance(type);
            CopyFields(value, instance, map, depth + 1);
            return instance;
        }
    }
}
