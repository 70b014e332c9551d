/*
 * Reads and writes ExpressionInfo as a plain JSON string. Reading parses with
 * ExpressionInfo.FromString, and writing uses the type's explicit string conversion.
 */
using System;
using GrapeCity.Enterprise.Data.Expressions;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Internal
{
	internal sealed class ExpressionInfoConverter : JsonConverter<ExpressionInfo>
	{
		/// <summary>
		/// IsAssignableFrom makes this converter also handle types derived from ExpressionInfo.
		/// </summary>
		public override bool CanConvert(Type typeToConvert)
			=> typeof(ExpressionInfo).IsAssignableFrom(typeToConvert);

		public override ExpressionInfo Read(
			ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
			=> ExpressionInfo.FromString(reader.GetString());

		public override void Write(
			Utf8JsonWriter writer, ExpressionInfo value, JsonSerializerOptions options)
		{
			// A null value is written as JSON null instead of being cast to string.
			if (value == null)
			{
				writer.WriteNullValue();
				return;
			}

			writer.WriteStringValue((string)value);
		}
	}
}
