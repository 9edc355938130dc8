// Stand-in for the Unity engine (not rebuilt: no rendering, no sound, no physics), written from the game's calls.
// Resources (text assets read from <app folder>/Resources) and JsonUtility (reads JSON into serialized fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }

        public override string ToString() => text;
    }

    public static class Resources
    {
        /// <summary>Every scene object's component of type T, active or not (prefabs excluded).</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            // Only scene components are gathered. Unity also returns assets, prefabs and every
            // other loaded object. So here a type that is not a component, such as Material or
            // Texture2D, always finds nothing.
            var list = new List<T>();
            foreach (Component c in PlayerLoop.SceneComponents(true))
            {
                if (c is T found)
                {
                    list.Add(found);
                }
            }
            return list.ToArray();
        }

        /// <summary>Reads &lt;AppContext.BaseDirectory&gt;/Resources/&lt;path&gt;.&lt;any extension&gt; (first match in
        /// name order) as a TextAsset; null when there is none or T is not TextAsset.</summary>
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(TextAsset));

        public static Object Load(string path, Type type)
        {
            // Only text files are loaded. A request for a type that a TextAsset cannot fill, such
            // as Texture2D or Sprite, gives null, where Unity would load that asset. Load<Object>
            // still passes the check, because Object is assignable from TextAsset.
            if (!type.IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('\\', '/'));
            string folder = Path.GetDirectoryName(full);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            string[] matches = Directory.GetFiles(folder, Path.GetFileName(full) + ".*");
            Array.Sort(matches, StringComparer.Ordinal);
            foreach (string file in matches)
            {
                // Any extension counts here, where Unity imports only certain file kinds as text
                // assets. For a path "levels", both levels.json and levels.txt match, and the
                // ordinal sort picks levels.json first. A file such as levels.old.json is skipped,
                // because its name without the extension is levels.old.
                if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(full))
                {
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(full) };
                }
            }
            return null;
        }
    }

    public static class JsonUtility
    {
        /// <summary>Overwrites the serialized fields named in the JSON object; others keep their values.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                Fill(doc.RootElement, objectToOverwrite);
            }
        }

        private static void Fill(JsonElement element, object target)
        {
            if (element.ValueKind != JsonValueKind.Object)
            {
                return;
            }
            foreach (FieldInfo f in Serialization.Fields(target.GetType()))
            {
                if (element.TryGetProperty(f.Name, out JsonElement value))
                {
                    f.SetValue(target, Read(value, f.FieldType, f.GetValue(target)));
                }
            }
        }

        private static object Read(JsonElement e, Type type, object existing)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                return existing;
            }
            if (e.ValueKind == JsonValueKind.Null)
            {
                return type.IsValueType ? existing : null;
            }
            if (type == typeof(string))
            {
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            }
            if (type == typeof(bool))
            {
                return e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0;
            }
            if (type.IsEnum)
            {
                return e.ValueKind == JsonValueKind.String
                    ? Enum.Parse(type, e.GetString(), true)
                    : Enum.ToObject(type, e.GetInt64());
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                double number = e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), System.Globalization.CultureInfo.InvariantCulture) : e.GetDouble();
                return type == typeof(char) ? (char)number : Convert.ChangeType(number, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (type == typeof(Color))
            {
                return new Color(Number(e, "r", 0), Number(e, "g", 0), Number(e, "b", 0), Number(e, "a", 1));
            }
            if (type == typeof(Color32))
            {
                return new Color32((byte)Number(e, "r", 0), (byte)Number(e, "g", 0), (byte)Number(e, "b", 0), (byte)Number(e, "a", 255));
            }
            if (type == typeof(Vector2))
            {
                return new Vector2(Number(e, "x", 0), Number(e, "y", 0));
            }
            if (type == typeof(Vector3))
            {
                return new Vector3(Number(e, "x", 0), Number(e, "y", 0), Number(e, "z", 0));
            }
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                if (e.ValueKind != JsonValueKind.Array)
                {
                    return existing;
                }
                Array array = Array.CreateInstance(elementType, e.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray())
                {
                    array.SetValue(Read(item, elementType, DefaultOf(elementType)), i++);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type elementType = type.GetGenericArguments()[0];
                if (e.ValueKind != JsonValueKind.Array)
                {
                    return existing;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in e.EnumerateArray())
                {
                    list.Add(Read(item, elementType, DefaultOf(elementType)));
                }
                return list;
            }
            if (!Serialization.IsSerializableType(type))
            {
                return existing;
            }
            object target = existing ?? Serialization.NewInstance(type);
            Fill(e, target);
            return target;
        }

        private static object DefaultOf(Type type) => type.IsValueType ? Activator.CreateInstance(type) : null;

        private static float Number(JsonElement e, string name, float fallback)
        {
            return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.Number
                ? v.GetSingle()
                : fallback;
        }
    }
}
