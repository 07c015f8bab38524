/*
 * Shared JSON helpers built on one Newtonsoft settings object, plus a static callback invoked
 * after targets change. TypeNameHandling.All writes type metadata so objects come back as their
 * recorded types. Replace makes deserialization create new collections instead of adding to
 * existing ones.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

namespace Parambulator
{
    public static class Statics
    {
        private static JsonSerializerSettings _json_settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.All,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            NullValueHandling = NullValueHandling.Include
        };

        public static string _serialize(object o)
        {
            return JsonConvert.SerializeObject(o, _json_settings);
        }

        public static object _unserialize(string json)
        {
            return JsonConvert.DeserializeObject<object>(json, _json_settings);
        }

        public static T _unserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, _json_settings);
        }

        /// <summary>
        /// Deep-copies by a JSON round trip, so fields marked JsonIgnore, such as
        /// ParameterModel.parameter, come back unset in the copy.
        /// </summary>
        public static T _clone<T>(T item)
        {
            return _unserialize<T>(_serialize(item));
        }

        public static Action UpdateAction;
    }
}
