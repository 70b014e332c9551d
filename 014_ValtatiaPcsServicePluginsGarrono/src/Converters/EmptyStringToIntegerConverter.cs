/*
 * Reads an int from a JSON number or a JSON string, mapping an empty or whitespace string to 0.
 * Any other token type raises a JsonException, and writing always emits a JSON number.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.Garronor.Converters
{
	public class EmptyStringToIntegerConverter : JsonConverter<int>
	{
		public override int Read(ref Utf8JsonReader reader, Type typeToConvert,
			JsonSerializerOptions options)
		{
			switch (reader.TokenType)
			{
				case JsonTokenType.String:
					string strValue = reader.GetString();
					if (!string.IsNullOrWhiteSpace(strValue))
					{
						// Convert.ToInt32 needs whole-number text: "7" gives 7, while "7.5" or
						// "abc" throws a FormatException.
						return Convert.ToInt32(strValue);
					}

					return 0;
                case JsonTokenType.Number:
					// GetInt32 throws if the number has a fraction or is outside the int range.
					return reader.GetInt32();
				// Tokens such as true, false, objects or arrays end up here and fail
				// deserialization.
				default:
					throw new JsonException(
						$"Unsupported Token Type {reader.TokenType}");
			}
		}

		public override void Write(Utf8JsonWriter writer, int value,
			JsonSerializerOptions options)
		{
			writer.WriteNumberValue(value);
		}
	}
}
