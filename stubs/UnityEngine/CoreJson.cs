// Stand-in for the engine (UnityEngine): JsonUtility — public and [SerializeField] fields of [Serializable] types,
// lists and arrays, written and read with System.Text.Json as the engine's serializer lays them out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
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
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint }))
                WriteObject(w, obj, obj.GetType(), 0);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        /// <summary>
        /// Any target type gets a new instance here, including types derived from the engine's
        /// Object, which JsonUtility refuses with an exception.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            using (var doc = JsonDocument.Parse(json))
                return (T)ReadObject(doc.RootElement, typeof(T), null);
        }

        static bool IsList(Type t) => t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static Type ElemOf(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
        static bool Serializable(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (IsList(t) && !IsList(ElemOf(t)) && Serializable(ElemOf(t)))
            || (!typeof(IEnumerable).IsAssignableFrom(t) && !t.IsAbstract && t.IsSerializable);
        static IEnumerable<FieldInfo> FieldsOf(Type t)
        {
            foreach (var f in Cloner.Fields(t, false)) if (Serializable(f.FieldType)) yield return f;
        }
        static object New(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        static void WriteObject(Utf8JsonWriter w, object obj, Type t, int depth)
        {
            w.WriteStartObject();
            if (depth <= 10)
                foreach (var f in FieldsOf(t)) { w.WritePropertyName(f.Name); WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1); }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float)) w.WriteRawValue(float.IsFinite((float)v) ? ((float)v).ToString("R", CultureInfo.InvariantCulture) : "0");
            else if (t == typeof(double)) w.WriteRawValue(double.IsFinite((double)v) ? ((double)v).ToString("R", CultureInfo.InvariantCulture) : "0");
            else if (t.IsEnum || t.IsPrimitive) w.WriteRawValue(Convert.ToDecimal(v is char c ? (int)c : v, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            else if (typeof(Object).IsAssignableFrom(t)) { w.WriteStartObject(); w.WriteNumber("instanceID", v is Object o && o ? o.GetInstanceID() : 0); w.WriteEndObject(); }
            else if (IsList(t))
            {
                w.WriteStartArray();
                if (v != null) foreach (var e in (IEnumerable)v) WriteValue(w, e, ElemOf(t), depth);
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? New(t), t, depth);
        }

        static object ReadObject(JsonElement e, Type t, object into)
        {
            var obj = into ?? New(t);
            if (e.ValueKind != JsonValueKind.Object) return obj;
            foreach (var f in FieldsOf(t))
                if (e.TryGetProperty(f.Name, out var p) && !typeof(Object).IsAssignableFrom(f.FieldType))
                    f.SetValue(obj, ReadValue(p, f.FieldType));
            return obj;
        }

        static object ReadValue(JsonElement e, Type t)
        {
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? "" : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
            if (t == typeof(char)) return (char)e.GetInt32();
            if (t.IsPrimitive)
            {
                var s = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
                return t == typeof(float) || t == typeof(double) ? Convert.ChangeType(double.Parse(s, CultureInfo.InvariantCulture), t)
                    : Convert.ChangeType(decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture), t);
            }
            if (IsList(t))
            {
                var et = ElemOf(t);
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                if (e.ValueKind == JsonValueKind.Array) foreach (var x in e.EnumerateArray()) list.Add(typeof(Object).IsAssignableFrom(et) ? null : ReadValue(x, et));
                if (!t.IsArray) return list;
                var arr = Array.CreateInstance(et, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            return ReadObject(e, t, null);
        }
    }
}
