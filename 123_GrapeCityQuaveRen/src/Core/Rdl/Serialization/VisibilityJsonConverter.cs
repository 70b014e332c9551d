/*
 * Converts the model Visibility, whose Hidden is an expression, to and from the JSON design
 * Visibility. Reads copy ToggleItem and turn any Hidden value into an expression through its
 * string form. Writes output Hidden as a JSON boolean when the expression parses as one.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.Enterprise.Data.Expressions;
using ExpreesionVisibility = GrapeCity.QuaveRen.PageReportModel.Visibility;
using HiddenAndToggle = GrapeCity.QuaveRen.Rdl.Json.Design.Visibility;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal class VisibilityJsonConverter : JsonConverter<ExpreesionVisibility>
	{
		public override ExpreesionVisibility Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			var decodedVisibility = JsonSerializer.Deserialize<HiddenAndToggle>(ref reader, options);
			if (decodedVisibility.Hidden == null)
				return new ExpreesionVisibility { ToggleItem = decodedVisibility.ToggleItem };
			else
				return new ExpreesionVisibility { Hidden =(ExpressionInfo) decodedVisibility.Hidden.ToString(), ToggleItem = decodedVisibility.ToggleItem };
		}

		public override void Write(Utf8JsonWriter writer, ExpreesionVisibility value, JsonSerializerOptions options)
		{
			object encodedHidden = Encode(value.Hidden);

			writer.WriteStartObject();
			// Hidden is omitted when null or when it parses as false, so "false" and "False" are
			// written the same as no Hidden. "true" becomes the boolean true, and
			// "=Fields!X.Value" stays a string.
			if (encodedHidden != null && !(encodedHidden is bool bVal && bVal == false))
			{
				writer.WritePropertyName("Hidden");

				if (encodedHidden is bool writeBool)
					writer.WriteBooleanValue(writeBool);
				else
					writer.WriteStringValue(encodedHidden.ToString());
			}
			writer.WritePropertyName("ToggleItem");
			writer.WriteStringValue(value.ToggleItem);
			writer.WriteEndObject();
		}

		private static object Encode(ExpressionInfo value)
		{
			if (value == null) 
				return null;

			if (bool.TryParse((string)value, out var result))
				return result;

			return value;
		}
	}
}
