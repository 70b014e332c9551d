using System.Globalization;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// The conditional format steps of the helpers: a value object (CT_Cfvo and its x14 form) read
    /// into and written from a CfValue, and the icon set names.
    /// </summary>
    internal static partial class OpenXmlHelper
    {
        /// <summary>
        /// ST_IconSetType texts by IconSetType value; 0 (no icon set, as a custom icon with none
        /// is written) is "NoIcons".
        /// </summary>
        internal static readonly string[] IconSetTypeTexts =
        {
            "NoIcons", "3Arrows", "3ArrowsGray", "3Flags", "3TrafficLights1", "3TrafficLights2", "3Signs", "3Symbols",
            "3Symbols2", "4Arrows", "4ArrowsGray", "4RedToBlack", "4Rating", "4TrafficLights", "5Arrows", "5ArrowsGray",
            "5Rating", "5Quarters", "3Stars", "3Triangles", "5Boxes",
        };

        /// <summary>ST_CfvoType texts by CfValueType (the types a cfvo can take).</summary>
        private static string GetCfvoTypeText(CfValueType type)
        {
            switch (type)
            {
                case CfValueType.Numeric: return "num";
                case CfValueType.Percent: return "percent";
                case CfValueType.Max: return "max";
                case CfValueType.Min: return "min";
                case CfValueType.Formula: return "formula";
                case CfValueType.Percentile: return "percentile";
                case CfValueType.AutoMin: return "autoMin";
                case CfValueType.AutoMax: return "autoMax";
                default: return null;
            }
        }

        private static CfValueType ParseCfvoType(string text)
        {
            switch (text)
            {
                case "num": return CfValueType.Numeric;
                case "percent": return CfValueType.Percent;
                case "max": return CfValueType.Max;
                case "min": return CfValueType.Min;
                case "formula": return CfValueType.Formula;
                case "percentile": return CfValueType.Percentile;
                case "autoMin": return CfValueType.AutoMin;
                case "autoMax": return CfValueType.AutoMax;
                default: return CfValueType.None;
            }
        }

        /// <summary>
        /// Reads the cfvo element the reader is on: its type, its value (the val attribute, or the
        /// f child of the x14 form) kept as the importing formula, and gte (true when absent). The
        /// reader is left on the element (or its end tag).
        /// </summary>
        internal static void ReadCfvo(this XmlReader reader, ref CfValue value)
        {
            value = CfValue.Undefined;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "type":
                            value._type = ParseCfvoType(reader.Value);
                            break;
                        case "val":
                            value._importingFormula = reader.Value;
                            break;
                        case "gte":
                            value._greaterThanOrEqual = ReadAttributeAsBoolean(reader);
                            break;
                    }
                } while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement)
                return;
            int depth = reader.Depth;
            while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
            {
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                if (reader.LocalName == "f")
                    value._importingFormula = reader.ReadContentText();
                else
                    reader.IgnoreReadingElement();
            }
        }

        /// <summary>The value of a cfvo as written: its formula, its number or text, or the importing formula.</summary>
        private static string GetCfvoValueText(ExportContext context, ref CfValue value)
        {
            if (value._expression != null)
                return context._formulaEngine.Unparse(value._expression);
            var primitive = value._primitiveValue;
            if (primitive != null)
            {
                if (primitive._valueType == GrapeCity.CalcEngine.ValueType.Number)
                    return primitive._number.ToString(CultureInfo.InvariantCulture);
                return primitive._text;
            }
            return value._importingFormula;
        }

        /// <summary>
        /// Writes value as a cfvo element (in the prefix's namespace when one is given): type, val
        /// when the value has one, and gte="0" when the threshold is strict.
        /// </summary>
        internal static void WriteCfvo(this XmlWriter writer, ExportContext context, ref CfValue value, string prefix = null)
        {
            writer.WriteStartElement(prefix, "cfvo", null);
            writer.WriteAttributeString("type", GetCfvoTypeText(value._type));
            string text = GetCfvoValueText(context, ref value);
            if (!string.IsNullOrEmpty(text))
                writer.WriteAttributeString("val", text);
            if (!value._greaterThanOrEqual)
                writer.WriteAttributeString("gte", "0");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes value as an x14:cfvo element: type, gte="0" when the threshold is strict, and the
        /// value as an xm:f child.
        /// </summary>
        internal static void WriteCfvoX14(this XmlWriter writer, ExportContext context, ref CfValue value)
        {
            writer.WriteStartElement("x14", "cfvo", null);
            writer.WriteAttributeString("type", GetCfvoTypeText(value._type));
            if (!value._greaterThanOrEqual)
                writer.WriteAttributeString("gte", "0");
            string text = GetCfvoValueText(context, ref value);
            if (!string.IsNullOrEmpty(text))
                writer.WriteElementString("xm", "f", null, text);
            writer.WriteEndElement();
        }
    }
}
