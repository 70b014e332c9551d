/*
 * Reads and writes the polymorphic geometry of a map feature. On reading, the JSON object's "type"
 * name chooses which geometry option class to build. On writing, the value is serialized under its
 * concrete geometry class. The feature's geometry property names this converter.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DataVisualization.Map.options
{
    public class GeometryConvertor : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Accepts every type; it only takes effect where a property names it.
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Deserializes to a JObject first so the "type" member can pick the concrete geometry
            // class; a null token gives no geometry, and another non-object token gives null
            // here and the indexer below then throws.
            if (reader.TokenType == JsonToken.Null)
                return null;
            var jo = serializer.Deserialize(reader) as JObject;
            // A missing "type" member falls through to the exception at the end.
            if (jo["type"] != null)
            {
                // The name must match a GeoType member exactly, because this Enum.Parse call is
                // case-sensitive; an unknown name throws before the switch.
                var type = (GeoType)Enum.Parse(typeof(GeoType), jo["type"].Value<string>());
                switch (type)
                {
                    case GeoType.Point:
                        // Each class reports its own fixed type, so the "type" member in the
                        // object does not change what the result reports.
                        return jo.ToObject<_PointGeometryOption>();
                    case GeoType.MultiPoint:
                        return jo.ToObject<_MultiPointGeometryOption>();
                    case GeoType.LineString:
                        return jo.ToObject<_LineStringGeometryOption>();
                    case GeoType.MultiLineString:
                        return jo.ToObject<_MultiLineStringGeometryOption>();
                    case GeoType.Polygon:
                        return jo.ToObject<_PolygonGeometryOption>();
                    case GeoType.MultiPolygon:
                        return jo.ToObject<_MultiPolygonGeometryOption>();
                    // A feature collection is rejected here, as is any type not listed.
                    case GeoType.FeatureCollection:
                    default:
                        throw new System.Exception("Not support.");
                }

            }
            throw new System.Exception("Not support.");
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Each branch hands the value to the serializer under its concrete class; these
            // classes do not derive from one another, so the order of the checks does not change
            // the result.
            if (value is _PointGeometryOption)
            {
                serializer.Serialize(writer, value as _PointGeometryOption);
            }
            else if (value is _MultiPointGeometryOption)
            {
                serializer.Serialize(writer, value as _MultiPointGeometryOption);
            }
            else if (value is _LineStringGeometryOption)
            {
                serializer.Serialize(writer, value as _LineStringGeometryOption);
            }
            else if (value is _MultiLineStringGeometryOption)
            {
                serializer.Serialize(writer, value as _MultiLineStringGeometryOption);
            }
            else if (value is _PolygonGeometryOption)
            {
                serializer.Serialize(writer, value as _PolygonGeometryOption);
            }
            else if (value is _MultiPolygonGeometryOption)
            {
                serializer.Serialize(writer, value as _MultiPolygonGeometryOption);
            }
        }
    }
}
