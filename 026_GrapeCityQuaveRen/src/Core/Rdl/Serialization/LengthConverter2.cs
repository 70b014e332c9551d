/*
 * Reads Length values from JSON. A string goes through Length.TryParse, null stays null, and any
 * other token is loaded as an object with _value and _unit keys. The public unit table is also
 * used by ExpressionInfoConverter.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
  internal sealed class LengthConverter2: JsonConverter
  {
    public const Boolean AsObject = false;

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      switch (reader.TokenType)
      {
        case JsonToken.String:
          // An unparsable string yields Length.Empty rather than an error.
          return Length.TryParse((string)reader.Value, out var value) ? value : Length.Empty;

        case JsonToken.Null:
          return null;

        default:
          var obj = JObject.Load(reader);
          var inches = obj["_value"].ToObject<double>();
          var type = obj["_unit"].ToObject<string>();
          // An unknown unit gives Length.Empty. For example, {"_value":1,"_unit":"PT"} still
          // matches Points, because the table ignores case.
          return Units.TryGetValue(type, out var units) ? new Length(inches, units) : Length.Empty;
      }
    }

    public override bool CanConvert(Type objectType)
    {
      // Nullable Length is claimed too, which lets a null token come back as null.
      return typeof(Length) == objectType || typeof(Length?) == objectType;
    }

    public static readonly IDictionary<string,Length.Unit> Units = new Dictionary<string,Length.Unit>(StringComparer.OrdinalIgnoreCase)
    {
      { "in", Length.Unit.Inches },
      { "cm", Length.Unit.Centimeters },
      { "mm", Length.Unit.Millimeters },
      { "pt", Length.Unit.Points },
      { "pc", Length.Unit.Picas }
    };
  }
}
