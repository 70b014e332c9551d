/*
 * Maps ExpressionInfo to a JSON string and back. Writing casts the value to string. Reading
 * accepts null, any scalar token as invariant-culture text, or a two-property object with _value
 * and _unit, which it rebuilds as Length text using the unit names in LengthConverter.Units.
 */
using System;
using System.Globalization;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.PageReportModel.Json
{
	internal sealed class ExpressionInfoConverter : JsonConverter
	{
		/// <inheritdoc/>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteValue((string)(value as ExpressionInfo));
		}	
	
		/// <inheritdoc/>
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
					// Scalars become text that does not depend on the current culture, so a Float
					// 1.5 gives "1.5" in any locale and a Boolean true gives "True".
					return (ExpressionInfo)Convert.ToString(reader.Value, CultureInfo.InvariantCulture);
	
				case JsonToken.StartObject:
					var obj = JObject.Load(reader);
	
					// Any other object shape, such as an extra key or a unit name not in the
					// case-insensitive map, yields null rather than an error.
					if (obj.Count == 2 && obj["_value"] != null && obj["_unit"] != null)
					{
						var value = obj["_value"].ToObject<double>();
						var unitName = obj["_unit"].ToObject<string>();
	
						if (LengthConverter.Units.TryGetValue(unitName, out Length.Unit unit))
							return (ExpressionInfo)new Length(value, unit).ToString();
					}
	
					return null;
	
				default:
					throw new NotSupportedException();
			}
		}
	
		/// <inheritdoc/>
		public override bool CanConvert(Type objectType)
		{
			return typeof(ExpressionInfo).IsAssignableFrom(objectType);
		}
	}
}
