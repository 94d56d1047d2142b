// Stand-in for LitJson (JsonMapper): object <-> JSON text, handed on to Newtonsoft.Json with LitJson's rules:
// public fields and public read/write properties only (private fields ignored, [SerializeField] or not),
// enums as numbers, and a deserialized object's collections replaced, not appended to.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace LitJson
{
    /// <summary>Maps objects to JSON text and back.</summary>
    public static class JsonMapper
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new LitJsonContractResolver(),
            // The constructor may fill lists; the saved ones take their place.
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Formatting = Formatting.None,
            NullValueHandling = NullValueHandling.Include,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            TypeNameHandling = TypeNameHandling.None,
            // Numbers are read as the member's own type; doubles keep their full precision.
            FloatParseHandling = FloatParseHandling.Double,
        };

        /// <summary>The object as compact JSON text.</summary>
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, Settings);

        /// <summary>A new T filled from the JSON text.</summary>
        public static T ToObject<T>(string json) => JsonConvert.DeserializeObject<T>(json, Settings);

        /// <summary>Public instance fields and public read/write properties (not indexers), enums as numbers.</summary>
        private sealed class LitJsonContractResolver : DefaultContractResolver
        {
            public LitJsonContractResolver()
            {
                IgnoreSerializableAttribute = true;
                IgnoreSerializableInterface = true;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
                var members = new List<MemberInfo>();
                members.AddRange(objectType.GetFields(flags));
                members.AddRange(objectType.GetProperties(flags).Where(p =>
                    p.GetIndexParameters().Length == 0 &&
                    p.GetGetMethod() != null &&
                    p.GetSetMethod() != null));
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                // Only the members chosen above, whatever attributes they carry.
                property.Ignored = false;
                property.Readable = true;
                property.Writable = !(member is FieldInfo f && (f.IsInitOnly || f.IsLiteral));
                return property;
            }
        }
    }
}
