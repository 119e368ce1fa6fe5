// Stand-in for Unity's JsonUtility, not the engine: Unity's rules (public fields and [SerializeField]
// non-public fields, base class first; nested [Serializable] classes, arrays and List<T>; enums as
// numbers; no properties, no dictionaries), with System.Text.Json doing the text work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream))
            {
                Write(writer, obj, obj.GetType());
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                // The root is read as whatever T is, so a top-level array, List or string is built
                // here, while Unity's FromJson accepts only an object at the root and throws for
                // those.
                return (T)Read(document.RootElement, typeof(T));
            }
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type level = type; level != null && level != typeof(object) && level != typeof(ValueType); level = level.BaseType)
            {
                chain.Insert(0, level);
            }
            return chain.SelectMany(level => level.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Serializable(f.FieldType));
        }

        private static bool Serializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return true;
            }
            Type element = ElementType(type);
            if (element != null)
            {
                return Serializable(element);
            }
            return type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type);
        }

        /// <summary>The element type of an array or List&lt;T&gt;, else null.</summary>
        private static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }

        private static void Write(Utf8JsonWriter writer, object value, Type type)
        {
            Type element = ElementType(type);
            if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type == typeof(float))
            {
                writer.WriteNumberValue((float)value);
            }
            else if (type == typeof(double))
            {
                writer.WriteNumberValue((double)value);
            }
            else if (type.IsPrimitive || type.IsEnum)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (element != null)
            {
                writer.WriteStartArray();
                foreach (object item in (IEnumerable)value ?? new object[0])
                {
                    Write(writer, item, element);
                }
                writer.WriteEndArray();
            }
            else
            {
                value = value ?? Activator.CreateInstance(type, true);
                writer.WriteStartObject();
                foreach (FieldInfo field in Fields(type))
                {
                    writer.WritePropertyName(field.Name);
                    Write(writer, field.GetValue(value), field.FieldType);
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>Builds a value of the type; fields missing from the JSON keep the constructor's values.</summary>
        private static object Read(JsonElement json, Type type)
        {
            Type element = ElementType(type);
            if (type == typeof(string))
            {
                return json.GetString();
            }
            if (type == typeof(bool))
            {
                return json.GetBoolean();
            }
            if (type == typeof(float) || type == typeof(double))
            {
                return Convert.ChangeType(json.GetDouble(), type);
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, json.GetInt64());
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(json.GetInt64(), type);
            }
            if (element != null)
            {
                object[] items = json.EnumerateArray().Select(item => Read(item, element)).ToArray();
                IList result = type.IsArray ? Array.CreateInstance(element, items.Length) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Length; i++)
                {
                    if (type.IsArray)
                    {
                        result[i] = items[i];
                    }
                    else
                    {
                        result.Add(items[i]);
                    }
                }
                return result;
            }
            object obj = Activator.CreateInstance(type, true);
            foreach (FieldInfo field in Fields(type))
            {
                if (json.TryGetProperty(field.Name, out JsonElement value))
                {
                    field.SetValue(obj, Read(value, field.FieldType));
                }
            }
            return obj;
        }
    }
}
