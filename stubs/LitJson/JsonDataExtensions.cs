// Replacement for the JsonData members that the game calls and the NuGet LitJson 0.19.0 lacks, in the
// game's root namespace, where every caller sees them
// (GetType<T>, asList, Contains); everything else is left to the package.
using LitJson;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace Galletor.Hunter
{
    public static class JsonDataExtensions
    {
        /// <summary>
        /// Maps the node to T: a JSON null gives default(T), scalars convert to the primitive asked for
        /// (any scalar gives its text as a string), JsonData[] gives the elements, types that carry
        /// Newtonsoft.Json attributes go through JsonConvert, everything else through JsonMapper.
        /// </summary>
        public static T GetType<T>(this JsonData data)
        {
            if (data == null)
                return default(T);
            Type t = typeof(T);
            if (t == typeof(JsonData))
                return (T)(object)data;
            if (t == typeof(string))
                return (T)(object)(data.IsString ? (string)data : data.ToJson());
            if (t == typeof(bool))
                return (T)(object)(bool)data;
            if (t.IsPrimitive)
                return (T)Convert.ChangeType(data.IsDouble ? (object)(double)data : (long)data, t, CultureInfo.InvariantCulture);
            if (t == typeof(JsonData[]))
                return (T)(object)data.asList().ToArray();
            if (UsesNewtonsoft(t.IsArray ? t.GetElementType() : t))
                return JsonConvert.DeserializeObject<T>(data.ToJson());
            return JsonMapper.ToObject<T>(data.ToJson());
        }

        public static List<JsonData> asList(this JsonData data)
        {
            List<JsonData> list = new List<JsonData>(data.Count);
            for (int i = 0; i < data.Count; i++)
                list.Add(data[i]);
            return list;
        }

        /// <summary>True when the node is an object holding the key (IDictionary.Contains is explicit in 0.19).</summary>
        public static bool Contains(this JsonData data, string key)
        {
            return data != null && data.IsObject && data.ContainsKey(key);
        }

        static bool UsesNewtonsoft(Type t)
        {
            Assembly newtonsoft = typeof(JsonConvert).Assembly;
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            return new MemberInfo[] { t }.Concat(t.GetMembers(all))
                .Any(m => m.GetCustomAttributes(true).Any(a => a.GetType().Assembly == newtonsoft));
        }
    }
}
