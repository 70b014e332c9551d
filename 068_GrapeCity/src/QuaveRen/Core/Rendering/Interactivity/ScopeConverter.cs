/*
 * Converts DataTree<T>.Scope, which carries an Id, a value array and nested data regions, to and
 * from JSON for both plain object values and Aggregate values. Aggregates go through
 * JsonSerializer as a typed array. Other values are written one by one through ObjectJsonHelper
 * and read back as an object array. Regions are serialized through the same options.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal class ScopeConverter<T> : JsonConverter<DataTree<T>.Scope>
    {
        public override DataTree<T>.Scope Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var values = null as T[];
            var regions = null as DataTree<T>.DataRegion[];
            // Id stays 0, and Values and Regions stay null, when the JSON omits them.
            int id = 0;
            while (reader.Read())
            {
                if (reader.TokenType == JsonTokenType.EndObject)
                    break;
                if (reader.TokenType == JsonTokenType.PropertyName)
                {
                    var propertyName = reader.GetString();
                    reader.Read();
                    switch (propertyName)
                    {
                        case "Id":
                            id = reader.GetInt32();
                            break;
                        case "Values":
                            // Non-aggregate values are read as object[] and each element is cast
                            // to T. For T = object this is a plain copy; for any other T, every
                            // element must already be a T or the cast throws.
                            if (typeof(T) != typeof(Aggregate))
                            {
                                var tempArray = JsonSerializer.Deserialize<object[]>(ref reader, options);
                                values = tempArray?.Select(v => (T) v).ToArray();
                            }
                            else
                            {
                                var tempArray = JsonSerializer.Deserialize<Aggregate[]>(ref reader, options);
                                // The cast goes through object because C# allows no direct
                                // conversion from Aggregate to a type parameter T.
                                values = tempArray?.Select(v => (T) (object) v).ToArray();
                            }

                            break;
                        case "Regions":
                            regions = JsonSerializer.Deserialize<DataTree<T>.DataRegion[]>(ref reader, options);
                            break;
                    }
                }
            }

            return new DataTree<T>.Scope(values, regions, id);
        }
       

        public override void Write(Utf8JsonWriter writer, DataTree<T>.Scope value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WriteNumber("Id", value.Id);
            writer.WritePropertyName("Values");
            // Values is always written, so value.Values must not be null. This branch mirrors the
            // one in Read, so each form reads back the way it was written.
            if (typeof(T) != typeof(Aggregate))
            {
                writer.WriteStartArray();
                foreach (var v in value.Values)
                {
                    ObjectJsonHelper.WriteObject(writer, v, options);
                }

                writer.WriteEndArray();
                
            }
            else
            {
                JsonSerializer.Serialize(writer, value.Values, value.Values.GetType(), options);
            }
            // Regions is written only when non-empty, so an empty array reads back as null.
            if (value.Regions.Length > 0)
            {
                writer.WritePropertyName("Regions");
                JsonSerializer.Serialize(writer, value.Regions, value.Regions.GetType(), options);
            }
            writer.WriteEndObject();
        }
    }
}
