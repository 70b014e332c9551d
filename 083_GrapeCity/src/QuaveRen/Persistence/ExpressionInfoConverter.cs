/*
 * Converts ExpressionInfo to and from a JSON value through its string form, and maps null to null
 * in both directions. CanConvert matches the exact type only, not subclasses.
 */
using System;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.Persistence
{
	internal sealed class ExpressionInfoConverter : JsonConverter
	{
		public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.Value == null)
			{
				return null;
			}

			// A non-string token such as a number is turned into its string form before it is
			// parsed.
			return ExpressionInfo.FromString(reader.Value.ToString());
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}

			// The expression is written as its string form, which ReadJson parses back with
			// ExpressionInfo.FromString.
			writer.WriteValue(value.ToString());
		}

		public override bool CanConvert(System.Type objectType)
		{
			return objectType == typeof(ExpressionInfo);
		}
	}
}
