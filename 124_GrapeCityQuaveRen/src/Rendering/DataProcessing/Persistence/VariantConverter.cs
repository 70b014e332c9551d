/*
 * Maps Variant values to and from plain JSON values for Json.NET, so a Variant appears in JSON as
 * the value it holds.
 */
using System;
using GrapeCity.Enterprise.Data.DataEngine;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing.Persistence
{
	internal sealed class VariantConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			switch (value)
			{
				case null:
					writer.WriteNull();
					return;
				default:
					var variant = (Variant)value;
					// A Variant whose IsNull is set is written as JSON null, the same as a null
					// reference.
					if (variant.IsNull)
					{
						writer.WriteNull();
						return;
					}
					writer.WriteValue(variant.ToObject());
					return;
			}
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// Wraps the current token's raw value in a Variant, where a JSON null token gives a
			// null reader value.
			return Variant.FromObject(reader.Value);
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(Variant);
		}
	}
}
