// Stand-in for Unity (UnityEngine core): JSON with Unity's rules, by Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
        };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            StringWriter text = new StringWriter();
            using (JsonTextWriter writer = new JsonTextWriter(text))
            {
                writer.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
                writer.Indentation = 4;
                JsonSerializer.Create(settings).Serialize(writer, obj);
            }
            return text.ToString();
        }

        public static T FromJson<T>(string json)
        {
            // Newtonsoft also reads a top-level array or plain value into T here, where Unity's
            // FromJson throws an ArgumentException because the JSON must represent an object type.
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }
    }

    // Unity's serialization rules: instance fields that are public or [SerializeField], not [NonSerialized] nor
    // readonly, of a type Unity serializes; never properties; engine classes add no fields of their own.
    internal class UnityContractResolver : DefaultContractResolver
    {
        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            List<JsonProperty> properties = new List<JsonProperty>();
            foreach (FieldInfo field in SerializedFields(type))
            {
                JsonProperty property = CreateProperty(field, memberSerialization);
                property.PropertyName = field.Name;
                property.Readable = true;
                property.Writable = true;
                property.ValueProvider = new UnityValueProvider(field);
                properties.Add(property);
                foreach (FormerlySerializedAsAttribute old in field.GetCustomAttributes<FormerlySerializedAsAttribute>())
                {
                    JsonProperty oldProperty = CreateProperty(field, memberSerialization);
                    oldProperty.PropertyName = old.oldName;
                    oldProperty.Readable = false;
                    oldProperty.Writable = true;
                    oldProperty.ValueProvider = property.ValueProvider;
                    properties.Add(oldProperty);
                }
            }
            return properties;
        }

        private static List<FieldInfo> SerializedFields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (t.IsValueType || t.Assembly != typeof(JsonUtility).Assembly)
                {
                    chain.Insert(0, t);
                }
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    bool engineStruct = t.IsValueType && t.Assembly == typeof(JsonUtility).Assembly;
                    bool marked = field.IsPublic || field.IsDefined(typeof(SerializeField)) || engineStruct;
                    if (marked && !field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly && IsSerializable(field.FieldType))
                    {
                        fields.RemoveAll(f => f.Name == field.Name);
                        fields.Add(field);
                    }
                }
            }
            return fields;
        }

        private static bool IsSerializable(Type type)
        {
            Type element = ElementType(type);
            if (element != null)
            {
                return ElementType(element) == null && IsSerializable(element);
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return true;
            }
            if (type.Assembly == typeof(JsonUtility).Assembly)
            {
                // A field whose type is an engine class, such as a GameObject or Transform
                // reference, is left out of the JSON here; Unity writes such a reference as an
                // object holding its instance ID.
                return type.IsValueType;
            }
            return !type.IsGenericType && !type.IsAbstract && !typeof(Delegate).IsAssignableFrom(type)
                && type.Assembly != typeof(object).Assembly && type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static Type ElementType(Type type)
        {
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                return type.GetElementType();
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return type.GetGenericArguments()[0];
            }
            return null;
        }
    }

    // Writes what Unity writes for nulls: "" for a string, [] for a list, a default object for a class.
    internal class UnityValueProvider : IValueProvider
    {
        private readonly FieldInfo field;

        public UnityValueProvider(FieldInfo field)
        {
            this.field = field;
        }

        public object GetValue(object target)
        {
            object value = field.GetValue(target);
            if (value != null)
            {
                return value;
            }
            Type type = field.FieldType;
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            // A null field of a class type is written as a fresh default object, and nothing here
            // limits how deep that goes; Unity stops nesting serialized classes at a depth of 10
            // and warns, so a class with a field of its own type ends there in Unity but keeps
            // nesting here.
            return Activator.CreateInstance(type, true);
        }

        public void SetValue(object target, object value)
        {
            field.SetValue(target, value);
        }
    }
}
