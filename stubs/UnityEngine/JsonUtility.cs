// Stand-in for the engine's JsonUtility, on Newtonsoft.Json: public and [SerializeField] fields
// only, inherited ones included, never properties; null or empty text gives null.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Host.SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            // Newtonsoft also reads a top-level array or a plain value here, while the engine's
            // JsonUtility throws because the text must be an object.
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }
}
