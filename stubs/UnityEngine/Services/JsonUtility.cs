// Stand-in for the Unity engine's JsonUtility (headless, for running the game's scripts off-engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    // Serializes what the engine's serializer sees: public and [SerializeField] instance fields
    // (base class first, not readonly, not [NonSerialized]) of primitive, string, enum (as a
    // number), [Serializable] class/struct, T[] and List<T> types; UnityEngine.Object references
    // are left out. Reading keeps the current value of every field the JSON does not name.
    public static class JsonUtility
    {
        private const int MaxDepth = 10;
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            WriteObject(sb, obj, prettyPrint, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default;
            }
            if (typeof(Object).IsAssignableFrom(typeof(T)))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + ".'");
            }
            object obj = Create(typeof(T));
            FromJsonOverwrite(json, obj);
            return (T)obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException(nameof(objectToOverwrite));
            }
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                {
                    throw new ArgumentException("JSON must represent an object type.");
                }
                Populate(doc.RootElement, objectToOverwrite, 0);
            }
        }

        private static FieldInfo[] Fields(Type type)
        {
            if (!s_Fields.TryGetValue(type, out FieldInfo[] fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType)
                    && !(t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t)); t = t.BaseType)
                {
                    List<FieldInfo> own = new List<FieldInfo>();
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType, true))
                        {
                            own.Add(f);
                        }
                    }
                    list.InsertRange(0, own);
                }
                s_Fields[type] = fields = list.ToArray();
            }
            return fields;
        }

        private static Type ElementType(Type t) =>
            t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null)
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        private static bool Serializable(Type t, bool allowList)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum)
            {
                return t != typeof(IntPtr) && t != typeof(UIntPtr);
            }
            Type element = ElementType(t);
            if (element != null)
            {
                return allowList && Serializable(element, false);
            }
            return !t.IsArray && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object Create(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);

        private static void NewLine(StringBuilder sb, bool pretty, int depth)
        {
            if (pretty)
            {
                sb.Append('\n').Append(' ', depth * 4);
            }
        }

        private static void WriteObject(StringBuilder sb, object obj, bool pretty, int depth)
        {
            sb.Append('{');
            FieldInfo[] fields = depth < MaxDepth ? Fields(obj.GetType()) : new FieldInfo[0];
            for (int i = 0; i < fields.Length; i++)
            {
                sb.Append(i > 0 ? "," : "");
                NewLine(sb, pretty, depth + 1);
                WriteString(sb, fields[i].Name);
                sb.Append(pretty ? ": " : ":");
                WriteValue(sb, fields[i].GetValue(obj), fields[i].FieldType, pretty, depth + 1);
            }
            if (fields.Length > 0)
            {
                NewLine(sb, pretty, depth);
            }
            sb.Append('}');
        }

        private static void WriteValue(StringBuilder sb, object value, Type type, bool pretty, int depth)
        {
            Type element = ElementType(type);
            if (type == typeof(string))
            {
                WriteString(sb, (string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (type == typeof(float) || type == typeof(double))
            {
                string s = Convert.ToString(value, CultureInfo.InvariantCulture);
                int e = s.IndexOf('E');
                sb.Append(e >= 0 ? s.Substring(0, e) + "e" + int.Parse(s.Substring(e + 1), CultureInfo.InvariantCulture)
                    : s.IndexOf('.') < 0 && char.IsDigit(s[s.Length - 1]) ? s + ".0" : s);
            }
            else if (type.IsPrimitive || type.IsEnum)
            {
                sb.Append(type == typeof(char) ? (int)(char)value : Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else if (element != null)
            {
                sb.Append('[');
                int count = 0;
                foreach (object item in (IEnumerable)value ?? Array.Empty<object>())
                {
                    sb.Append(count++ > 0 ? "," : "");
                    NewLine(sb, pretty, depth + 1);
                    WriteValue(sb, item, element, pretty, depth + 1);
                }
                if (count > 0)
                {
                    NewLine(sb, pretty, depth);
                }
                sb.Append(']');
            }
            else
            {
                WriteObject(sb, value ?? Create(type), pretty, depth);
            }
        }

        // JSON string escaping, shared by the JSON stand-ins of this folder.
        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }

        private static void Populate(JsonElement json, object target, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (json.TryGetProperty(f.Name, out JsonElement value) && Read(value, f.FieldType, f.GetValue(target), depth + 1, out object result))
                {
                    f.SetValue(target, result);
                }
            }
        }

        private static bool Read(JsonElement e, Type type, object current, int depth, out object result)
        {
            result = null;
            Type element = ElementType(type);
            switch (e.ValueKind)
            {
                case JsonValueKind.String when type == typeof(string):
                    result = e.GetString();
                    return true;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    result = e.ValueKind == JsonValueKind.True;
                    return type == typeof(bool);
                case JsonValueKind.Number when type == typeof(float) || type == typeof(double):
                    result = type == typeof(float) ? (object)(float)e.GetDouble() : e.GetDouble();
                    return true;
                case JsonValueKind.Number when type.IsPrimitive && type != typeof(bool) || type.IsEnum:
                    long n = e.TryGetInt64(out long l) ? l : (long)e.GetDouble();
                    result = type.IsEnum ? Enum.ToObject(type, n) : type == typeof(char) ? (char)n : Convert.ChangeType(n, type, CultureInfo.InvariantCulture);
                    return true;
                case JsonValueKind.Array when element != null:
                    IList list = type.IsArray ? Array.CreateInstance(element, e.GetArrayLength()) : (IList)Activator.CreateInstance(type);
                    int i = 0;
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        object value = Read(item, element, null, depth + 1, out object read) ? read : element == typeof(string) ? "" : Create(element);
                        if (type.IsArray)
                        {
                            list[i++] = value;
                        }
                        else
                        {
                            list.Add(value);
                        }
                    }
                    result = list;
                    return true;
                case JsonValueKind.Object when element == null && !type.IsPrimitive && type != typeof(string) && !type.IsEnum:
                    result = current ?? Create(type);
                    if (depth < MaxDepth)
                    {
                        Populate(e, result, depth);
                    }
                    return true;
            }
            return false;
        }
    }
}
