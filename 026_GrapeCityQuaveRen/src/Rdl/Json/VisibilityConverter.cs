/*
 * Converts a visibility setting to and from JSON, writing Hidden as a boolean when its expression
 * text parses as one and as a string otherwise. Hidden is left out when false or absent, while
 * ToggleItem is always written; reading turns any Hidden value back into text.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.Rdl.Json
{
    internal sealed class VisibilityConverter : JsonConverter
    {
        public sealed class Visibility
        {
            public object Hidden { get; set; }
            public string ToggleItem { get; set; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var visibility = (GrapeCity.QuaveRen.PageReportModel.Visibility)value;
            var hidden = GetHiddenValue(visibility.Hidden);
            writer.WriteStartObject();
            // Hidden is written only when it is true or a non-boolean expression; a false value is
            // omitted, e.g. "False" produces no Hidden property.
            if (hidden != null && (!(hidden is bool) || (bool)hidden))
            {
                if (hidden is bool)
                {
                    writer.WritePropertyName("Hidden");
                    writer.WriteValue(hidden);
                }
                else
                {
                    writer.WritePropertyName("Hidden");
                    writer.WriteValue(hidden.ToString());
                }
            }

            // ToggleItem is written even when null.
            writer.WritePropertyName("ToggleItem");
            writer.WriteValue(visibility.ToggleItem);

            writer.WriteEndObject();
        }

        private static object GetHiddenValue(GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo expr)
        {
            if (expr == null)
                return null;
            bool boolValue;
            // bool.TryParse ignores case and surrounding whitespace, so "TRUE" becomes true; any
            // other text is returned as the expression itself.
            return bool.TryParse((string)expr, out boolValue) ? (object)boolValue : expr;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var visibility = serializer.Deserialize<Visibility>(reader);
            if (visibility == null)
                return null;
            // A JSON boolean comes back as its ToString text, e.g. true becomes "True", which
            // parses back as true on the next write.
            return visibility.Hidden == null ?
                new GrapeCity.QuaveRen.PageReportModel.Visibility { ToggleItem = visibility.ToggleItem } :
                new GrapeCity.QuaveRen.PageReportModel.Visibility { Hidden = visibility.Hidden.ToString(), ToggleItem = visibility.ToggleItem };
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(GrapeCity.QuaveRen.PageReportModel.Visibility) == objectType;
        }
    }
}
