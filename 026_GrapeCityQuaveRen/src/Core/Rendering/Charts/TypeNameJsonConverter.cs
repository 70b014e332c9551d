/*
 * Lets Json.NET round-trip objects of classes marked with TypeDefinitionRequiredAttribute. Writing
 * puts the runtime type's full name and assembly name first, as "$type". Reading uses that name to
 * pick the concrete type.
 */
using System;
using System.Linq;
using System.Reflection;
using GrapeCity.QuaveRen.Rendering.DataProcessing.Persistence;
using GrapeCity.QuaveRen.Rendering.Tools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class TypeNameJsonConverter : JsonConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Deserializing through the same serializer would pick this converter again; the
            // "$type" name written below picks the type, as JObject.FromObject wrote the rest.
            if (reader.TokenType == JsonToken.Null)
                return null;
            var jObj = JObject.Load(reader);
            var typeToken = jObj["$type"];
            jObj.Remove("$type");
            // Type.GetType with throwOnError true throws when the name cannot be resolved; without
            // a "$type" entry the declared type is used.
            return jObj.ToObject(typeToken != null ? Type.GetType((string)typeToken, true) : objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The other converters are passed on when the JObject is written, with this one left
            // out.
            var parentConverters = serializer.Converters.Where(x => !(x is TypeNameJsonConverter)).ToArray();
            var jObj = JObject.FromObject(value);
            jObj.AddFirst(new JProperty("$type", value.GetType().GetNameWithAssembly()));
            jObj.WriteTo(writer, parentConverters);
        }

        /// <summary>
        /// The attribute lookup is memoized per type; since the attribute is declared with
        /// Inherited=false, subclasses of a marked class do not match.
        /// </summary>
        private readonly Func<Type, bool> delcheck = FuncExtensions.Memoize<Type, bool>(objectType => objectType
                .GetCustomAttributes(typeof(TypeDefinitionRequiredAttribute), true).Length > 0);

        public override bool CanConvert(Type objectType)
        {
            return delcheck(objectType);
        }
    }

    internal static class TypeNameExtensions
    {
        public static string GetNameWithAssembly(this Type t)
        {
            // Example: a type Foo.Bar in assembly Foo gives "Foo.Bar, Foo".
            return t + ", " + t.Assembly.GetName().Name;
        }
    }
}
