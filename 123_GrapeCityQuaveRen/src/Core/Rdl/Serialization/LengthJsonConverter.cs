/*
 * Reads and writes Length values for System.Text.Json. Reading accepts either a length string or
 * an object with _value and _unit members, and falls back to Length.Empty on anything it cannot
 * use. Writing always emits the invariant-culture string form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal class LengthJsonConverter : JsonConverter<Length>
	{
		/// <summary>
		/// Unit keys match case-insensitively, so "CM" and "cm" both give centimeters.
		/// </summary>
		public static readonly IDictionary<string,Length.Unit> Units = new Dictionary<string, Length.Unit>(StringComparer.OrdinalIgnoreCase)
		{
			{ "in", Length.Unit.Inches },
			{ "cm", Length.Unit.Centimeters },
			{ "mm", Length.Unit.Millimeters },
			{ "pt", Length.Unit.Points },
			{ "pc", Length.Unit.Picas },
		};

		public override Length Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			double value = 0;
			string unit = string.Empty;

			if (reader.TokenType == JsonTokenType.String)
			{
				if (!Length.TryParse(reader.GetString(), out var parsed))
					return Length.Empty;
				return parsed;
			}
			// For {"_value": 2.5, "_unit": "mm"} this yields 2.5 millimeters; without _unit, the
			// empty unit string finds no entry and Empty is returned.
			if (reader.TokenType == JsonTokenType.StartObject)
			{
				while (reader.Read())
				{
					if (reader.TokenType == JsonTokenType.EndObject)
						break;

					if (reader.TokenType == JsonTokenType.PropertyName)
					{
						var propertyName = reader.GetString();
						reader.Read();
						switch (propertyName)
						{
							case "_value":
								value = reader.GetDouble();
								break;
							case "_unit":
								unit = reader.GetString();
								break;
							default:
								break;
						}
					}
				}

				if (!Units.TryGetValue(unit, out Length.Unit lenunit))
					return Length.Empty;

				return new Length(value, lenunit);
			}

			return Length.Empty;
		}

		public override void Write(Utf8JsonWriter writer, Length value, JsonSerializerOptions options)
		{
			// A null length is written as the string form of Length.Zero rather than as JSON null.
			if (value == null)
			{
				var lengthZeroStr = Length.Zero.ToString(CultureInfo.InvariantCulture);
				writer.WriteStringValue(lengthZeroStr);
			}
			else
			{
				var serializeValue = value.ToString(CultureInfo.InvariantCulture);
				writer.WriteStringValue(serializeValue);
			}
		}
	}
}
