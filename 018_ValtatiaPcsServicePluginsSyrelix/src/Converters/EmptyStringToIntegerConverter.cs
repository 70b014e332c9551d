/*
 * Reads an integer field that may arrive as a JSON string. Blank text becomes 0, and other text
 * goes through Convert.ToInt32, so "42" gives 42 and "abc" throws FormatException. Writing emits a
 * plain number.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.Syrelix.Converters;

/// <summary>
/// JsonConverter for handling empty strings and convert them to integer value.
/// </summary>
public class EmptyStringToIntegerConverter : JsonConverter<int>
{
    public override int Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var value = reader.GetString();
        if (!String.IsNullOrWhiteSpace(value))
        {
            return Convert.ToInt32(value);
        }

        return 0;
    }

    public override void Write(Utf8JsonWriter writer, int value, JsonSerializerOptions options)
    {
        writer.WriteNumberValue(value);
    }
}
