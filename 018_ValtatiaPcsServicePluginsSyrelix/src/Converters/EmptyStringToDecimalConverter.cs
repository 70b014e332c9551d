using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.Syrelix.Converters;

/// <summary>
/// JsonConverter for handling empty strings and convert them to decimal value.
/// </summary>
public class EmptyStringToDecimalConverter : JsonConverter<decimal>
{
    /// <summary>
    /// Only string tokens are accepted: reader.GetString throws on a bare JSON number, so this
    /// property must arrive quoted. Blank or whitespace yields zero.
    /// </summary>
    public override decimal Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var value = reader.GetString();
        if (!String.IsNullOrWhiteSpace(value))
        {
            // Parsing uses the invariant culture, so "1.5" reads the same on every
            // locale.
            return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }

        return Decimal.Zero;
    }

    /// <summary>
    /// Always writes a JSON number, so a round trip turns a quoted value into an unquoted one.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, decimal value, JsonSerializerOptions options)
    {
        writer.WriteNumberValue(value);
    }
}
