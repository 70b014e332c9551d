/*
 * Provides Json.NET converters and reader helpers for writing chart and report data and for
 * reading report snapshots back. Aggregates are written as their state values, byte arrays as a
 * type-tagged Base64 object, and expressions as their string form. ObjectJsonConverterBase writes
 * an object's contract properties. TypeResolvingJsonConverter reads objects back by requiring a
 * leading type property, collecting creator arguments and calling the contract's override creator.
 * The JsonReading extensions step the reader and throw JsonSerializationException on early end of
 * input or on an unexpected token, and the two snapshot converters only read: each loads a JObject
 * and deserializes its named sections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    #region Editor Aggregate converter

    /// <summary>
    /// A converter that converts <see cref="Aggregate"/>s to JSON, normally individual <see cref="Variant"/>s.
    /// NOTE: this converter must only be used for output.
    /// </summary>
    internal sealed class AggregateJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Any value that is not an Aggregate, including null, is written as a JSON null.
            if (!(value is Aggregate aggregate))
            {
                writer.WriteNull();
                return;
            }

            var state = aggregate.GetState();
            // The shape depends on the state length: an empty state writes null, one element
            // writes just that value, and two elements a and b write [a, b].
            switch (state.Length)
            {
                case 0:
                    writer.WriteNull();
                    break;
                
                case 1:
                    // A lone value goes through the serializer, so registered converters apply to
                    // it; array elements are written with WriteValue instead.
                    serializer.Serialize(writer, state[0].ToObject());
                    break;

                default:
                {
                    writer.WriteStartArray();
                    foreach (var element in state)
                        writer.WriteValue(element.ToObject());
                    writer.WriteEndArray();
                    break;
                }
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // In Studio we don't need to deserialize
            throw new NotSupportedException();
        }

        /// <summary>
        /// Matches Aggregate and every type derived from it.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return typeof(Aggregate).IsAssignableFrom(objectType);
        }
    }
    #endregion
    #region Editor Variant Serializer

    /// <summary>
    /// Serializes byte arrays as objects holding the type name and the Base64 encoded value.
    /// </summary>
    internal sealed class ByteArrayJsonConverter : JsonConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The "$type"/"$value" object written below is unwrapped; a plain Base64 string is also accepted.
            var token = JToken.Load(reader);
            if (token.Type == JTokenType.Null)
                return null;
            // For a wrapped object only $value is used and $type is ignored; otherwise the token
            // itself must be a Base64 string, and a missing or null $value yields null.
            var valueToken = token is JObject obj ? obj["$value"] : token;
            return valueToken == null || valueToken.Type == JTokenType.Null ? null : Convert.FromBase64String((string)valueToken);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var converters = serializer.Converters.Where(x => !(x is ByteArrayJsonConverter)).ToArray();

            // Example: the bytes 1, 2, 3 are written as {"$type":"System.Byte[]","$value":"AQID"}.
            var token = new JObject();
            token.AddFirst(new JProperty("$type", value.GetType().FullName));
            token.Add(new JProperty("$value", Convert.ToBase64String((byte[])value)));
            token.WriteTo(writer, converters);
        }

        public override bool CanConvert(Type objectType)
        {
            // Exact match only, so other byte collections are not handled here.
            return objectType == typeof(byte[]);
        }
    }

    #endregion
    #region Editor Expression Converter

    internal sealed class ExpressionInfoJsonConverter : JsonConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Any non-null token value, not only strings, is turned into text and parsed, so
            // reading relies on the text written by ToString being accepted by
            // ExpressionInfo.FromString.
            return reader.Value == null ? null : ExpressionInfo.FromString(reader.Value.ToString());
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
                writer.WriteNull();
            else
                writer.WriteValue(value.ToString());
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ExpressionInfo);
        }
    }

    #endregion
    #region Editor Polymorphic Serializer

    /// <summary>
    /// Writes all serializable properties of an object according to its JSON contract.
    /// </summary>
    internal abstract class ObjectJsonConverterBase<T> : JsonConverter
    {
        protected ObjectJsonConverterBase()
        {
        }

        public sealed override bool CanConvert(Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }

        public sealed override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value != null)
            {
                writer.WriteStartObject();
                // The contract is resolved for the runtime type, so properties of derived types
                // are written too; a type whose contract is not an object contract, such as an
                // array or primitive, makes this cast throw InvalidCastException.
                var contract = (JsonObjectContract)serializer.ContractResolver.ResolveContract(value.GetType());
                foreach (var property in contract.Properties)
                {
                    if (property.Ignored)
                        continue;
                    // Properties hidden by a ShouldSerialize predicate are left out entirely
                    // rather than written as null.
                    if (property.ShouldSerialize != null && !property.ShouldSerialize(value))
                        continue;
                    writer.WritePropertyName(property.PropertyName);
                    // Each value goes back through the serializer so that nested converters,
                    // including this one, apply to it.
                    serializer.Serialize(writer, property.ValueProvider.GetValue(value));
                }
                writer.WriteEndObject();
            }
            else
                writer.WriteNull();
        }
    }

    /// <summary>
    /// Reads objects whose first property names their type and creates them through the contract's creator.
    /// </summary>
    internal class TypeResolvingJsonConverter<T> : ObjectJsonConverterBase<T>
    {
        /// <summary>
        /// Maps the string in the type property to a Type; a null result is reported as an unknown
        /// type.
        /// </summary>
        private readonly Func<string, Type> resolveType;

        public TypeResolvingJsonConverter(Func<string, Type> resolveType)
        {
            this.resolveType = resolveType;
        }

        /// <summary>
        /// The type property must come first, because it fixes the contract and the argument slots
        /// that every later property is placed into by creator parameter name.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            Type type = null;
            JsonObjectContract contract = null;
            object[] args = null;
            IDictionary<string, int> propertyIdx = null;

            reader.ReadObject(propertyName =>
            {
                switch (propertyName)
                {
                    case @"type":
                        // A second type property would replace the contract after arguments have
                        // been collected, so it is rejected.
                        if (type != null) throw new JsonSerializationException(@"Duplicate type property.");
                        var typeName = reader.ReadAsString();
                        type = resolveType(typeName);
                        if (type == null)
                            throw new JsonSerializationException($"Unknown type '{typeName}'.");
                        contract = (JsonObjectContract)serializer.ContractResolver.ResolveContract(type);
                        if (contract == null)
                            throw new JsonSerializationException($"JSON ontract for type '{type.FullName}' not found.");
                        // Parameter names map to their positions case-insensitively; for creator
                        // parameters (Name, Value), a JSON property "value" fills slot 1.
                        propertyIdx = contract.CreatorParameters.Select((p,i) => new KeyValuePair<string, int>(p.PropertyName, i)).ToDictionary(t => t.Key, t => t.Value, StringComparer.OrdinalIgnoreCase);
                        args = new object[contract.CreatorParameters.Count];
                        break;

                    default:
                        if (type == null)
                            throw new JsonSerializationException(@"Object must start with type property");
                        // Only creator parameters are accepted, so a property that exists on the
                        // type but not on the creator still fails.
                        if (!propertyIdx.TryGetValue(propertyName, out var idx))
                            throw new JsonSerializationException($"Unknown property '{propertyName}'.");
                        // Moves from the property name to its value, so Deserialize consumes the
                        // whole value and ReadObject continues after it.
                        reader.MustRead();
                        var property = contract.CreatorParameters[idx];
                        var arg = serializer.Deserialize(reader, property.PropertyType);
                        args[idx] = arg;
                        break;
                }
            });

            // An object with no type property, such as {}, yields null; otherwise parameters
            // absent from the JSON are passed as null, and the contract's OverrideCreator must be
            // set.
            return contract == null ? null : ((ObjectConstructor<object>)contract.OverrideCreator)(args);
        }
    }

    internal static class JsonReading
    {
        /// <summary>
        /// The callback starts on the element's first token and must leave the reader on its last
        /// token, because Read then steps to the next element; an empty array returns an empty
        /// result.
        /// </summary>
        public static T[] ReadArray<T>(this JsonReader reader, Func<int, T> read)
        {
            reader.ReadStartArray();
            reader.MustRead();
            var list = new List<T>();
            for (var i = 0; reader.TokenType != JsonToken.EndArray; i++)
            {
                list.Add(read(i));
                if (!reader.Read())
                    break;
            }
            return list.ToArray();
        }

        /// <summary>
        /// Unlike the overload above, nothing advances between elements, so the callback must move
        /// to and consume each of the size elements itself; the token after them must be EndArray.
        /// </summary>
        public static T[] ReadArray<T>(this JsonReader reader, int size, Func<int, T> read)
        {
            reader.ReadStartArray();
            T[] array = new T[size];
            for (var i = 0; i < size; i++)
                array[i] = read(i);
            reader.ReadEndArray();
            return array;
        }

        public static void ReadStartArray(this JsonReader reader)
        {
            reader.MustRead(JsonToken.StartArray);
        }

        public static void ReadEndArray(this JsonReader reader)
        {
            reader.MustRead(JsonToken.EndArray);
        }

        public static void ReadObject(this JsonReader reader, Action<string> propertyHandler)
        {
            // Accepts a reader already on StartObject or one token before it, such as on a
            // property name.
            if (reader.TokenType != JsonToken.StartObject)
                reader.MustRead();
            // The object's own EndObject has this depth, while nested objects close deeper, so
            // only the outer end stops the loop.
            var objDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == JsonToken.EndObject && reader.Depth <= objDepth)
                    break;
                if (reader.TokenType == JsonToken.PropertyName)
                    propertyHandler((string)reader.Value);
            }
        }

        public static bool ReadAsBoolean(this JsonReader reader)
        {
            reader.MustRead();
            // Converted with the invariant culture, so both a JSON true and the string "true" give
            // true.
            return Convert.ToBoolean(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static T ReadValue<T>(this JsonReader reader, JsonSerializer serializer)
        {
            // Lets callers positioned on a property name read its value without stepping forward
            // first.
            if (reader.TokenType == JsonToken.PropertyName)
                reader.MustRead();
            return serializer.Deserialize<T>(reader);
        }

        public static void MustRead(this JsonReader reader)
        {
            // Running out of input mid-structure is reported as a serialization error instead of
            // returning false.
            if (!reader.Read()) throw new JsonSerializationException();
        }

        public static void MustRead(this JsonReader reader, JsonToken token)
        {
            reader.MustRead();
            if (reader.TokenType != token) throw new JsonSerializationException($@"Expected {token} token, but was {reader.TokenType}.");
        }
    }
    #endregion
    #region ReportDocumentSnapshot Serializer

    /// <summary>
    /// Reads a report data snapshot from JSON.
    /// </summary>
    internal class ReportDataSnapshotJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ReportDataSnapshot);
        }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var json = JObject.Load(reader);
            // The ReportDataDefinition section must be present; the two tree sections are optional
            // and become null when absent.
            var dataTree = serializer.Deserialize<Definitions.Report>(json["ReportDataDefinition"].CreateReader());
            var aggregateTree = json["AggregateTree"] is JToken aggTree ? serializer.Deserialize<DataTree<Aggregate>.Snapshot>(aggTree.CreateReader()) : null;
            var resultTree = json["ResultTree"] is JToken resTree ? serializer.Deserialize<DataTree<object>.Snapshot>(resTree.CreateReader()) : null;
            // Version must be present, because the explicit int conversion of a missing token
            // throws.
            var version = (int)json["Version"];

            return new ReportDataSnapshot(dataTree, aggregateTree, resultTree, null, version);
        }

        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Reads a report snapshot from JSON.
    /// </summary>
    internal class ReportSnapshotJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ReportSnapshot);
        }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var json = JObject.Load(reader);
            var dataSnapshot = (json["Data"]) is JToken data ? serializer.Deserialize<ReportDataSnapshot>(data.CreateReader()) : null;
            var reportDefinitionStringTable = (string)json["Template"];
            // Subreports, when present, deserialize to a list of strings paired with a dictionary
            // of string-to-int maps keyed by int.
            var subReports = (json["Subreports"]) is JToken sub ? serializer.Deserialize<Tuple<List<string>, Dictionary<int, Dictionary<string, int>>>>(sub.CreateReader()) : null;
            var evaluationMessage = (string)json["EvaluationMessage"];
            var signature = (string)json["Signature"];
            var parameters = (json["Parameters"]) is JToken prm ? serializer.Deserialize<Dictionary<string,List<KeyValuePair<string,object>>>>(prm.CreateReader()) : null;

            return new ReportSnapshot(dataSnapshot, reportDefinitionStringTable, subReports, evaluationMessage, signature, parameters);
        }

        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }

    #endregion
}
