/*
 * Serializes report Style objects to compact JSON and reads them back. On write, the style is
 * normalized and turned into a JObject by its own serializer. Four flat border entries are then
 * dropped, and null, empty and inherit-valued entries are pruned recursively. On read, the general
 * properties come from a plain ToObject call, and each present border object is rebuilt by
 * GetBorder, which fills missing parts with Inherit and fixes the casing of border style names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AcRdl = GrapeCity.QuaveRen.PageReportModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using Newtonsoft.Json.Serialization;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Converts Rdl <see cref="AcRdl.Style"/> class to JSON string and vice a versa.
    /// </summary>
    internal sealed class StyleConverter : JsonConverter
    {
        /// <summary>
        /// Fallback for any Width, Style or Color that a border object in the JSON omits.
        /// </summary>
        private static readonly ExpressionInfo _defaultExpr = "Inherit";

        ///<inheritdoc cref="JsonConverter.WriteJson(JsonWriter, object, JsonSerializer)"/>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A null style is written as an empty object rather than as a JSON null.
            if (value == null)
            {
                writer.WriteStartObject();
                writer.WriteEndObject();
                return;
            }

            var style = ReportConverter2.NormalizeStyle((AcRdl.Style)value);
            // A separate serializer is built here, so the caller's serializer and its converters
            // are not used for the style's own properties.
            var styleSerializer = JsonSerializer.CreateDefault(new JsonSerializerSettings
            {
                Converters = {new StringEnumConverter(), new ExpressionInfoConverter(), new LengthConverter2()}
            });

            var styleObj = JObject.FromObject(style, styleSerializer);
            // These four top-level entries are dropped; borders reach the output only through the
            // nested border objects.
            styleObj.Remove("Type");
            styleObj.Remove("BorderWidth");
            styleObj.Remove("BorderStyle");
            styleObj.Remove("BorderColor");
            RemoveDefaultStyleProps(styleObj);
            styleObj.WriteTo(writer);
        }

        /// <summary>
        /// Removes strings that are empty or equal Inherit or the Inherited image source name in
        /// any case, and JSON nulls; numbers, booleans and arrays stay. For example
        /// {"Color":"Inherit","Border":{"Width":null,"Style":"Solid"}} becomes
        /// {"Border":{"Style":"Solid"}}.
        /// </summary>
        private static void RemoveDefaultStyleProps(JObject style)
        {
            // Properties are copied to an array first, so removing entries does not disturb the
            // loop over them.
            foreach (var prop in style.Properties().ToArray())
            {
                switch (prop.Value.Type)
                {
                    case JTokenType.String:
                        var value = prop.Value.ToObject<string>();
                        if (string.IsNullOrEmpty(value) || string.Equals(value, "Inherit", StringComparison.OrdinalIgnoreCase) || string.Equals(value, AcRdl.ImageSource.Inherited.ToString(), StringComparison.OrdinalIgnoreCase))
                            style.Remove(prop.Name);
                        break;
                    case JTokenType.Null:
                        style.Remove(prop.Name);
                        break;
                    case JTokenType.Object:
                        var nestedObj = (JObject)prop.Value;
                        RemoveDefaultStyleProps(nestedObj);                        
                        // A nested object that is empty after pruning is removed as a whole.
                        if (nestedObj.Count == 0)
                            style.Remove(prop.Name);
                        break;
                }
            }
        }

        ///<inheritdoc cref="JsonConverter.ReadJson(JsonReader, Type, object, JsonSerializer)"/>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            var propertyObj = JObject.Load(reader);
            // This ToObject call uses default settings, not the passed serializer; the passed one
            // is used only for the border parts below.
            var style = propertyObj.ToObject<AcRdl.Style>();
            // Each border side is replaced only when its object is present in the JSON; otherwise
            // the value from ToObject is kept.
            var border = GetBorder(propertyObj["Border"], serializer);
            if (border != null)
                style.Border = border;
            var topBorder = GetBorder(propertyObj["TopBorder"], serializer);
            if (topBorder != null)
                style.TopBorder = topBorder;
            var rightBorder = GetBorder(propertyObj["RightBorder"], serializer);
            if (rightBorder != null)
                style.RightBorder = rightBorder;
            var bottomBorder = GetBorder(propertyObj["BottomBorder"], serializer);
            if (bottomBorder != null)
                style.BottomBorder = bottomBorder;
            var leftBorder = GetBorder(propertyObj["LeftBorder"], serializer);
            if (leftBorder != null)
                style.LeftBorder = leftBorder;
            return style;
        }

        private static AcRdl.Border GetBorder(JToken obj, JsonSerializer serializer)
        {
            if (obj == null)
                return null;
            // Only a missing property falls back to Inherit; an explicit JSON null is still handed
            // to ToObject.
            ExpressionInfo width = obj["Width"].ToObjectOrDefault<ExpressionInfo>(serializer, _defaultExpr);
            ExpressionInfo style = obj["Style"].ToObjectOrDefault<ExpressionInfo>(serializer, _defaultExpr);
            ExpressionInfo color = obj["Color"].ToObjectOrDefault<ExpressionInfo>(serializer, _defaultExpr);
            // A literal style naming a BorderDrawingStyle member in any casing is rewritten to
            // that member's exact name; expressions and unknown names pass through unchanged.
            if (!style.IsNullOrEmpty() && !style.IsExpression && DefaultBorderStyles.ContainsKey((string)style))
                style = DefaultBorderStyles[(string)style];
            return new AcRdl.Border(style, width, color);
        }

        /// <summary>
        /// Maps each BorderDrawingStyle name to itself under a case-insensitive comparer, so a
        /// lookup returns the canonical spelling.
        /// </summary>
        private static readonly IDictionary<string, string> DefaultBorderStyles = Enum.GetNames(typeof(AcRdl.BorderDrawingStyle)).ToDictionary(s => s, s => s, StringComparer.OrdinalIgnoreCase);

        ///<inheritdoc cref="JsonConverter.CanConvert(Type)"/>
        public override bool CanConvert(Type objectType)
        {
            return typeof(AcRdl.Style).IsAssignableFrom(objectType);
        }
    }

    internal static class TokenExtensions
    {
        /// <summary>
        /// Returns the fallback only when the token itself is null, as the indexer gives for a
        /// missing property; otherwise converts with the given serializer.
        /// </summary>
        public static T ToObjectOrDefault<T>(this JToken token, JsonSerializer serializer, T defval)
        {
            if (token == null)
                return defval;
            return token.ToObject<T>(serializer);
        }
    }
}
