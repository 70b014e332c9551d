/*
 * Reads doubles from both JSON numbers and JSON strings, and writes NaN and the infinities as
 * strings because JSON numbers cannot hold them.
 */
using System;
using System.Buffers;
using System.Buffers.Text;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing.JsonConverters
{
    public class DoubleConverter : JsonConverter<double>
    {
        public override double Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.String)
            {
                // A value split across buffer segments is copied into one array so it can be
                // parsed as a single span.
                ReadOnlySpan<byte> span = reader.HasValueSequence ?
                    reader.ValueSequence.ToArray() :
                    reader.ValueSpan;
                // The raw bytes must parse in full. "1.5" returns here, while "1,234.5" stops at
                // the comma and goes on to the invariant parse below, which accepts thousands
                // separators and gives 1234.5.
                if (Utf8Parser.TryParse(span, out double value, out int consumed) &&
                    span.Length == consumed)
                    return value;

                var text = reader.GetString();
                if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
                    return value;

                throw new InvalidOperationException($"{text} is not a correct double value!") { Source = "System.Text.Json.Rethrowable" };
            }
            return reader.GetDouble();
        }

        public override void Write(Utf8JsonWriter writer, double value, JsonSerializerOptions options)
        {
            if (double.IsNaN(value))
            {
                // The invariant text for these values is "NaN", "-Infinity" and "Infinity", which
                // the invariant parse in Read accepts back.
                writer.WriteStringValue(value.ToString(CultureInfo.InvariantCulture));
            }
            else if (double.IsNegativeInfinity(value))
            {
                writer.WriteStringValue(value.ToString(CultureInfo.InvariantCulture));
            }
            else if (double.IsPositiveInfinity(value))
            {
                writer.WriteStringValue(value.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                writer.WriteNumberValue(value);
            }
        }
    }
}
