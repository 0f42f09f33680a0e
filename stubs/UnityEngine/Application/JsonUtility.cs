// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): JsonUtility, handed on to Newtonsoft.Json with
// Unity's rules: fields only (public or [SerializeField], not static, readonly or [NonSerialized]) of serializable types
// (primitives, strings, enums, the maths structs, [Serializable] classes and structs, arrays and lists of these);
// null strings, arrays and lists are written empty and such fields are never left null by reading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            MissingMemberHandling = MissingMemberHandling.Ignore
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            var type = obj.GetType();
            if (type.IsPrimitive || type.IsEnum || obj is string || obj is System.Collections.IEnumerable)
            {
                return "{}";
            }
            var writer = new StringWriter();
            using (var json = new JsonTextWriter(writer) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
            {
                JsonSerializer.Create(_settings).Serialize(json, obj);
            }
            return writer.ToString();
        }

        public static T FromJson<T>(string json)
        {
            if (typeof(Object).IsAssignableFrom(typeof(T)))
            {
                throw new ArgumentException($"Cannot deserialize JSON to new instances of type '{typeof(T).Name}.'");
            }
            if (string.IsNullOrWhiteSpace(json))
            {
                return default;
            }
            try
            {
                return JsonConvert.DeserializeObject<T>(json, _settings);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
            => JsonConvert.PopulateObject(json, objectToOverwrite, _settings);
    }

    internal sealed class UnityFieldsResolver : DefaultContractResolver
    {
        private static readonly Type[] MATHS = { typeof(Vector2), typeof(Vector3), typeof(Vector4), typeof(Quaternion), typeof(Color), typeof(Color32), typeof(Rect) };

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var hierarchy = new List<Type>();
            for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                hierarchy.Insert(0, t);
            }
            var fields = new List<MemberInfo>();
            foreach (var type in hierarchy)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false)
                        && IsSerializable(field.FieldType) && fields.All(f => f.Name != field.Name))
                    {
                        fields.Add(field);
                    }
                }
            }
            return fields;
        }

        // As Unity's serializer, reading leaves no serialized string, array, list or [Serializable] class field null.
        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            var contract = base.CreateObjectContract(objectType);
            if (!objectType.IsValueType)
            {
                contract.OnDeserializedCallbacks.Add((o, _) => SerializedState.FillDefaults(o));
            }
            return contract;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            property.Readable = true;
            property.Writable = true;
            property.Ignored = false;
            property.ValueProvider = new EmptyForNull(property.ValueProvider, ((FieldInfo)member).FieldType);
            return property;
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || MATHS.Contains(type))
            {
                return type != typeof(IntPtr) && type != typeof(UIntPtr);
            }
            var element = ElementType(type);
            if (element != null)
            {
                return ElementType(element) == null && IsSerializable(element);
            }
            // Fields that hold a UnityEngine.Object are skipped here, while Unity's JsonUtility
            // writes such a reference as its instanceID.
            return !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type) && !type.IsAbstract
                   && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(System.Collections.IEnumerable).IsAssignableFrom(type);
        }

        internal static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 ? type.GetElementType() : typeof(void);
            }
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }

        private sealed class EmptyForNull : IValueProvider
        {
            private readonly IValueProvider _inner;
            private readonly Type _type;

            internal EmptyForNull(IValueProvider inner, Type type)
            {
                _inner = inner;
                _type = type;
            }

            public void SetValue(object target, object value) => _inner.SetValue(target, value);

            public object GetValue(object target)
            {
                var value = _inner.GetValue(target);
                if (value != null)
                {
                    return value;
                }
                if (_type == typeof(string))
                {
                    return "";
                }
                if (_type.IsArray)
                {
                    return Array.CreateInstance(_type.GetElementType(), 0);
                }
                return ElementType(_type) != null ? Activator.CreateInstance(_type) : null;
            }
        }
    }
}
