using System;
using System.Text.Json;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    /// <summary>
    /// Inherits <see cref="System.Text.Json.Serialization.JsonConverter{ExpressionInfo}"/> and adds serialization/deserialization routine for <see cref="ExpressionInfo"/>.
    /// </summary>
    /// <inheritdoc />
    internal sealed class ExpressionInfoConverter : System.Text.Json.Serialization.JsonConverter<ExpressionInfo>
    {
        /// <summary>
        /// Returns true if object can be converted.
        /// </summary>
        /// <param name="typeToConvert">Object type.</param>
        /// <returns>canConvert</returns>
        public override bool CanConvert(Type typeToConvert)
        {
            // Also accepts types derived from ExpressionInfo.
            return typeof(ExpressionInfo).IsAssignableFrom(typeToConvert);
        }

        /// <summary>
        /// Deserialize <see cref="ExpressionInfo"/> from JSON value.
        /// </summary>
        /// <param name="reader">JSON reader.</param>
        /// <param name="typeToConvert">Destination type.</param>
        /// <param name="options">Serializer option.</param>
        /// <returns>Deserialized value.</returns>
        public override ExpressionInfo Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // A JSON null yields a null string, which is passed on to FromString unchanged.
            return ExpressionInfo.FromString(reader.GetString());
        }

        /// <summary>
        /// Serialize <see cref="ExpressionInfo"/> to JSON.
        /// </summary>
        /// <param name="writer">JSON writer.</param>
        /// <param name="value">Value to serialize.</param>
        /// <param name="options">Serializer option.</param>
        public override void Write(Utf8JsonWriter writer, ExpressionInfo value, JsonSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            // Stored as the expression's string form produced by its explicit string conversion.
            writer.WriteStringValue((String)value);
        }
    }
}
