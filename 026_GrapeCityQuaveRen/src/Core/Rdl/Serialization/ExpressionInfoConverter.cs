/*
 * Converts ExpressionInfo values to and from JSON. Writing emits the expression's string form.
 * Reading maps null to null and takes scalars as their invariant-culture text. An object with
 * exactly the keys _value and _unit becomes a length string, using the unit table from
 * LengthConverter2. Any other token type throws.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json.Design;
using System.Globalization;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
  internal sealed class ExpressionInfoConverter: JsonConverter
  {
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      writer.WriteValue((string)(ExpressionInfo)value);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      switch (reader.TokenType)
      {
        case JsonToken.Null:
        case JsonToken.Undefined:
          return null;
        case JsonToken.Integer:
        case JsonToken.Float:
        case JsonToken.String:
        case JsonToken.Boolean:
          // Numbers are formatted with the invariant culture, so 1.5 reads back as "1.5" whatever
          // the current culture is.
          return (ExpressionInfo)Convert.ToString(reader.Value, CultureInfo.InvariantCulture);
        case JsonToken.StartObject :
        {
          JObject token = JObject.Load(reader);
          var unitsCount = token.Count;
          // Only an object with exactly these two keys qualifies. For example,
          // {"_value":2,"_unit":"cm"} becomes the string of a 2 cm Length, while an extra key or
          // an unknown unit falls through to null.
          if (token["_value"] != null && token["_unit"] != null && unitsCount == 2)
          {
            var value = token["_value"].ToObject<double>();
            var units = token["_unit"].ToObject<string>();
            if (LengthConverter2.Units.TryGetValue(units, out var unit))
              return (ExpressionInfo)new Length(value, unit).ToString();
          }
          break;
        }

        default:
          throw new NotSupportedException();
      }

      // Reached only when a StartObject token did not have the length shape.
      return null;
    }

    public override bool CanConvert(Type objectType)
    {
      return typeof(ExpressionInfo).IsAssignableFrom(objectType);
    }
  }
}
