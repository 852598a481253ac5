// Stand-in for Unity's serialization: serialized-field rules (init, clone), JsonUtility (handed on to System.Text.Json) and PlayerPrefs (a JSON file).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            return chain.SelectMany(t => t.GetFields(Fields)).Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
                && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType));
        }

        static bool IsPlainClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && !typeof(Object).IsAssignableFrom(t) && !t.IsGenericType && t != typeof(string) && !(t.Namespace ?? "").StartsWith("System");
        }

        internal static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        internal static bool IsSerializable(Type t)
        {
            Type element = ElementType(t);
            if (element != null) return ElementType(element) == null && IsSerializable(element);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsPlainClass(t)
                || (t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"));
        }

        static object NewInstance(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // Unity never leaves a serialized string, list, array or plain [Serializable] object null.
        internal static void InitFields(object target, int depth = 0)
        {
            // Recursion stops once depth passes 7, so nested plain objects are initialized only to
            // a fixed depth; Unity's own serializer allows nested serialized classes down to 10
            // levels.
            if (depth > 7) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null || f.FieldType.IsValueType) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, string.Empty);
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (ElementType(t) != null) f.SetValue(target, Activator.CreateInstance(t));
                else if (IsPlainClass(t))
                {
                    object value = NewInstance(t);
                    f.SetValue(target, value);
                    InitFields(value, depth + 1);
                }
            }
        }

        internal static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType())) f.SetValue(target, CloneValue(f.GetValue(source), map));
        }

        static object CloneValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object) return map.TryGetValue(value, out object mapped) ? mapped : value;
            Type t = value.GetType();
            if (t.IsArray)
            {
                var src = (Array)value;
                var copy = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) copy.SetValue(CloneValue(src.GetValue(i), map), i);
                return copy;
            }
            if (ElementType(t) != null)
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(CloneValue(item, map));
                return list;
            }
            if (!IsPlainClass(t)) return value;
            object clone = NewInstance(t);
            CopyFields(value, clone, map);
            return clone;
        }

        internal static JsonNode ToNode(object value, Type t)
        {
            if (value == null) return null;
            if (t == typeof(string)) return JsonValue.Create((string)value);
            if (t.IsEnum) return JsonValue.Create(Convert.ToInt32(value));
            if (value is bool b) return JsonValue.Create(b);
            if (t.IsPrimitive) return JsonNode.Parse(Convert.ToString(value, CultureInfo.InvariantCulture));
            // The number written as instanceID is the runtime identity hash of the object, not the
            // value of GetInstanceID as in Unity's JsonUtility.
            if (value is Object) return new JsonObject { ["instanceID"] = RuntimeHelpers.GetHashCode(value) };
            Type element = ElementType(t);
            if (element != null) return new JsonArray(((IEnumerable)value).Cast<object>().Select(v => ToNode(v, element)).ToArray());
            var obj = new JsonObject();
            foreach (FieldInfo f in SerializedFields(t)) obj[f.Name] = ToNode(f.GetValue(value), f.FieldType);
            return obj;
        }

        internal static double Number(JsonNode node) { return double.Parse(node.ToJsonString(), CultureInfo.InvariantCulture); }

        internal static object FromNode(JsonNode node, Type t)
        {
            if (node == null) return null;
            if (t == typeof(string)) return node.GetValueKind() == System.Text.Json.JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
            if (t.IsEnum) return Enum.ToObject(t, (int)Number(node));
            if (t == typeof(bool)) return node.GetValue<bool>();
            if (t.IsPrimitive) return Convert.ChangeType(Number(node), t);
            if (typeof(Object).IsAssignableFrom(t)) return null;
            Type element = ElementType(t);
            if (element != null)
            {
                var items = node.AsArray().Select(n => FromNode(n, element)).ToList();
                if (t.IsArray)
                {
                    var array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(t);
                items.ForEach(i => list.Add(i));
                return list;
            }
            object target = NewInstance(t);
            if (!(node is JsonObject obj)) return target;
            foreach (FieldInfo f in SerializedFields(t))
                if (obj.TryGetPropertyValue(f.Name, out JsonNode child) && !typeof(Object).IsAssignableFrom(f.FieldType))
                    f.SetValue(target, FromNode(child, f.FieldType));
            return target;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) { return obj == null ? "" : Serialization.ToNode(obj, obj.GetType()).ToJsonString(); }
        public static T FromJson<T>(string json) { return (T)Serialization.FromNode(JsonNode.Parse(json), typeof(T)); }
    }

    public static class PlayerPrefs
    {
        private static JsonObject _data;
        private static string _path;

        private static JsonObject Data
        {
            get
            {
                // Values are kept in one PlayerPrefs.json file under persistentDataPath, unlike
                // Unity, which uses the registry on Windows and a plist on macOS.
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (_data == null || _path != path)
                {
                    Save();
                    _path = path;
                    _data = File.Exists(path) ? (JsonObject)JsonNode.Parse(File.ReadAllText(path)) : new JsonObject();
                }
                return _data;
            }
        }

        internal static void Unload()
        {
            Save();
            _data = null;
        }

        private static void Set(string key, JsonNode value) { Data[key] = value; }

        // As in Unity, the values are written on Save() and when the application pauses or quits.
        public static void Save()
        {
            if (_data == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, _data.ToJsonString());
        }

        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, JsonNode.Parse(value.ToString(CultureInfo.InvariantCulture))); }
        public static void SetFloat(string key, float value) { Set(key, JsonNode.Parse(value.ToString(CultureInfo.InvariantCulture))); }
        public static void SetString(string key, string value) { Set(key, JsonValue.Create(value)); }
        public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? (int)Serialization.Number(Data[key]) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return HasKey(key) ? (float)Serialization.Number(Data[key]) : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        /// <summary>
        /// A key stored by SetInt or SetFloat makes GetValue&lt;string&gt; throw here, while
        /// Unity's GetString returns the default for a key of another type.
        /// </summary>
        public static string GetString(string key, string defaultValue) { return HasKey(key) ? Data[key].GetValue<string>() : defaultValue; }
    }
}
