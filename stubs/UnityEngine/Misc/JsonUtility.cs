// Stand-in for UnityEngine's JsonUtility, on System.Text.Json: an object's public, non-readonly,
// non-[NonSerialized] fields (no properties), enums as numbers.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = MakeOptions();

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type) { return JsonSerializer.Deserialize(json, type, options); }

        public static string ToJson(object obj)
        {
            return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        static JsonSerializerOptions MakeOptions()
        {
            DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(FieldsOnly);
            return new JsonSerializerOptions
            {
                IncludeFields = true,
                NumberHandling = JsonNumberHandling.AllowReadingFromString,
                TypeInfoResolver = resolver
            };
        }

        /// <summary>
        /// Unity also serialises private fields marked [SerializeField]; here only public fields
        /// are listed, so none of those are written or read.
        /// </summary>
        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                FieldInfo f = info.Properties[i].AttributeProvider as FieldInfo;
                if (f == null || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                    info.Properties.RemoveAt(i);
            }
        }
    }
}
