/*
 * Serializes ExpressionInfo values, including derived types, as plain JSON strings. They are
 * parsed with ExpressionInfo.FromString and written through the type's explicit string conversion.
 */
namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
	using GrapeCity.Enterprise.Data.Expressions;
	using System;
	using System.Reflection;
	using System.Text.Json;
	using System.Text.Json.Serialization;

	internal sealed class ExpressionInfoConverter : JsonConverter<ExpressionInfo>
	{
		public override bool CanConvert(Type typeToConvert) => typeof(ExpressionInfo).IsAssignableFrom(typeToConvert);

		public override ExpressionInfo Read(
			ref Utf8JsonReader reader,
			Type typeToConvert,
			JsonSerializerOptions options) => ExpressionInfo.FromString(reader.GetString());

		public override void Write(
			Utf8JsonWriter writer,
			ExpressionInfo value,
			JsonSerializerOptions options)
		{
			// A null expression is written as a JSON null literal instead of being cast to a
			// string.
			if (value == null)
			{
				writer.WriteNullValue();
				return;
			}

			writer.WriteStringValue((string)value);
		}
	}
}
