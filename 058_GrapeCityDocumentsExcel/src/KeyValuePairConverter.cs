/*
 * Json.NET converter for KeyValuePair<,> and its nullable form. It writes the pair as an object
 * with Key and Value properties, and it reads those properties case-insensitively and in any
 * order, skipping any others. The pair is then built through the type's (key, value) constructor.
 * The reflection data for each closed pair type is computed once by CreateInfo and reused through
 * a static CreatorCache.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace GrapeCity.Documents.Excel
{
  internal class KeyValuePairConverter : JsonConverter
    {
        private const string KeyName = "Key";
        private const string ValueName = "Value";

        /// <summary>
        /// The cache is filled lazily, one entry per closed pair type, the first time that type is
        /// written or read.
        /// </summary>
        private static readonly CreatorCache<Type, KeyValueInfo> InfoCache = new CreatorCache<Type, KeyValueInfo>(new Func<Type, KeyValueInfo>(CreateInfo));

        /// <summary>
        /// Takes the key and value types from the generic arguments and looks up the two-argument
        /// constructor, registering the members under the names Key and Value.
        /// </summary>
        private static KeyValueInfo CreateInfo(Type type)
        {
            Type[] genericArguments = type.GetGenericArguments();
            Type keyType = genericArguments[0];
            Type valueType = genericArguments[1];
            return KeyValueInfo.Create(type, type.GetConstructor(new Type[] { keyType, valueType }), new string[] { KeyName, ValueName });
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // value.GetType() requires a non-null value; the serializer passes nulls here only if
            // it routes them to this converter.
            var info = InfoCache.GetOrCreate(value.GetType());

            var resolver = serializer.ContractResolver as DefaultContractResolver;

            writer.WriteStartObject();

            // With a DefaultContractResolver, names follow its naming policy; otherwise the literal
            // Key and Value are written.
            writer.WritePropertyName(resolver != null ? resolver.GetResolvedPropertyName(KeyName) : KeyName);
            // The declared member type is passed instead of the runtime type, so the serializer
            // treats the key according to TKey.
            serializer.Serialize(writer, info.GetValue(value, KeyName), info.GetMemberType(KeyName));

            writer.WritePropertyName(resolver != null ? resolver.GetResolvedPropertyName(ValueName) : ValueName);
            serializer.Serialize(writer, info.GetValue(value, ValueName), info.GetMemberType(ValueName));

            writer.WriteEndObject();
        }

        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A null token returns null only for Nullable<KeyValuePair<,>>; for the plain struct
            // it throws, because a struct cannot hold null.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
                if (!IsNullableType(objectType))
                {
                    throw new JsonSerializationException("Cannot convert null value to KeyValuePair.");
                }
                return null;
            }

            object key = null;
            object value = null;

            // Moves past StartObject, onto the first PropertyName or, for an empty object, onto
            // EndObject.
            reader.Read();

            // Nullable wrappers are unwrapped so the cache holds the plain pair type, e.g.
            // KeyValuePair<string,int>? resolves to KeyValuePair<string,int>.
            Type t = (IsNullableType(objectType))
                     ? Nullable.GetUnderlyingType(objectType)
                     : objectType;

            var info = InfoCache.GetOrCreate(t);

            while (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string propertyName = reader.Value.ToString();

                // The comparison ignores case, so "key", "KEY" and "Key" all match.
                if (string.Equals(propertyName, KeyName, StringComparison.OrdinalIgnoreCase))
                {
                    reader.Read();
                    key = serializer.Deserialize(reader, info.GetMemberType(KeyName));
                }
                else if (string.Equals(propertyName, ValueName, StringComparison.OrdinalIgnoreCase))
                {
                    reader.Read();
                    value = serializer.Deserialize(reader, info.GetMemberType(ValueName));
                }
                else
                {
                    // Skip consumes the whole value of an unknown property, including any nested
                    // object or array.
                    reader.Skip();
                }

                // Moves to the next PropertyName, or to EndObject, which ends the loop.
                reader.Read();
            }

            // A Key or Value that is missing from the JSON is passed to the constructor as null.
            return info.GetCreator().Invoke(new object[] { key, value });
        }

        private static bool IsNullableType(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>);
        }

        public override bool CanConvert(Type type)
        {
            Type t = (IsNullableType(type))
                     ? Nullable.GetUnderlyingType(type)
                     : type;

            // Only constructed generic structs whose definition is KeyValuePair<,> qualify; other
            // generic structs are rejected.
            if (TypeExtensions.IsStructType(t)
                && TypeExtensions.IsConstructedGeneric(t)
                && t.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
            {
                return true;
            }

            return false;
        }
    }
}
