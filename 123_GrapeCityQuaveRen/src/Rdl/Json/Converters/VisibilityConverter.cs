/*
 * Reads visibility from its design form and writes it as an object with an optional Hidden and an
 * unconditional ToggleItem.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Rdl.Json.Converters
{
	internal class VisibilityConverter : JsonConverter<Visibility>
	{
		public override Visibility Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			var report = JsonSerializer.Deserialize<Design.Visibility>(ref reader, options);
			// A missing Hidden stays unset; any other value becomes an expression from its
			// ToString text.
			return report.Hidden == null
				? new Visibility() { ToggleItem = report.ToggleItem }
				: new Visibility() { Hidden = (Enterprise.Data.Expressions.ExpressionInfo)report.Hidden.ToString(), ToggleItem = report.ToggleItem };
		}

		public override void Write(Utf8JsonWriter writer, Visibility value, JsonSerializerOptions options)
		{
			var hidden = GetHiddenValue(value.Hidden);

			writer.WriteStartObject();

			// Hidden is omitted when it is null or parses as false. For example, "True" is written
			// as the boolean true, "False" writes nothing, and any non-boolean expression is
			// written as its string.
			if(hidden != null && (!(hidden is bool) || ((bool)hidden)))
			{
				if(hidden is bool b)
				{
					writer.WritePropertyName(nameof(value.Hidden));
					writer.WriteBooleanValue(b);
				}
				else
				{
					writer.WritePropertyName(nameof(value.Hidden));
					writer.WriteStringValue(hidden.ToString());
				}
			}

			writer.WritePropertyName(nameof(value.ToggleItem));
			writer.WriteStringValue(value.ToggleItem);

			writer.WriteEndObject();
		}

		private static object GetHiddenValue(Enterprise.Data.Expressions.ExpressionInfo expr)
		{
			if(expr == null)
			{
				return null;
			}

			// bool.TryParse ignores case and surrounding whitespace, so " TRUE " also counts as a
			// boolean.
			if(bool.TryParse((string)expr, out var b))
				return b;
			return expr;
		}
	}
}
