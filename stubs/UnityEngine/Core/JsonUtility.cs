// Stands in for UnityEngine.JsonUtility over System.Text.Json: public and [SerializeField] fields, enums as numbers, null classes as empty objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint })) WriteObject(w, obj, obj.GetType(), 0);
            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            var o = New(type);
            using var doc = JsonDocument.Parse(json);
            return Fill(o, doc.RootElement);
        }

        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) is ConstructorInfo c ? c.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            var chain = new List<Type>();
            for (; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            return chain.SelectMany(ct => ct.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && Supported(f.FieldType)));
        }
        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        static bool Plain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string);
        /// <summary>
        /// Fields whose type derives from Object are left out entirely here, unlike Unity's
        /// JsonUtility, which writes an object reference as its instance ID.
        /// </summary>
        static bool Supported(Type t) => Plain(t) || (ElementType(t) is Type e ? !(ElementType(e) != null) && Supported(e)
            : !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && (t.IsDefined(typeof(SerializableAttribute)) || t.Assembly == typeof(JsonUtility).Assembly && t.IsValueType) && !t.IsAbstract);

        static void WriteObject(Utf8JsonWriter w, object o, Type t, int depth)
        {
            w.WriteStartObject();
            // Nesting deeper than 7 levels is cut off silently, leaving empty objects, unlike
            // Unity, which stops at a depth of 10 and logs a warning.
            if (depth <= 7) foreach (var f in Fields(t)) { w.WritePropertyName(f.Name); WriteValue(w, o == null ? null : f.GetValue(o), f.FieldType, depth + 1); }
            w.WriteEndObject();
        }
        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float)) w.WriteNumberValue((float)v);
            else if (t == typeof(double)) w.WriteNumberValue((double)v);
            else if (t == typeof(char)) w.WriteNumberValue((char)v);
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToDecimal(v));
            else if (ElementType(t) is Type e)
            {
                w.WriteStartArray();
                if (v != null) foreach (var x in (IEnumerable)v) WriteValue(w, x, e, depth);
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? (depth <= 7 ? New(t) : null), t, depth);
        }

        static object Fill(object o, JsonElement e)
        {
            // A root that is not a JSON object, such as an array, yields the default instance
            // here, unlike Unity's FromJson, which throws an ArgumentException.
            if (e.ValueKind != JsonValueKind.Object) return o;
            foreach (var f in Fields(o.GetType()))
                if (e.TryGetProperty(f.Name, out var p)) f.SetValue(o, Read(p, f.FieldType));
            return o;
        }
        static object Read(JsonElement e, Type t)
        {
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ToString();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True;
            if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
            if (t == typeof(char)) return (char)e.GetInt32();
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t);
            if (ElementType(t) is Type et)
            {
                var items = e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().Select(x => Read(x, et)).ToArray() : new object[0];
                if (t.IsArray) { var a = Array.CreateInstance(et, items.Length); for (int i = 0; i < items.Length; i++) a.SetValue(items[i], i); return a; }
                var l = (IList)Activator.CreateInstance(t); foreach (var x in items) l.Add(x); return l;
            }
            return Fill(New(t), e);
        }
    }
}
