/*
 * Holds an axis's scaling settings: orientation, minimum, maximum and logarithmic base. Import
 * reads each child's value into a field. Export writes the scaling element and applies filters:
 * logBase only within 2 to 1000, orientation always, and min or max only when not NaN.
 */
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the logarithmic base or orientation of the specified axes. 
    /// </summary>
    internal struct Scaling
    {
        #region Fields

        internal Orientation _orientation;

        /// <summary>
        /// NaN marks an unset bound. Only NaN suppresses it on export, and a default-initialised
        /// struct holds 0 here.
        /// </summary>
        internal double _min;

        internal double _max;

        internal double _logBase;
        #endregion

        /// <summary>
        /// Reads child elements until the first EndElement, which closes the scaling element.
        /// Unknown children are skipped.
        /// </summary>
        internal void Import(XmlReader reader)
        {
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "logBase":
                                _logBase = reader.GetValAttributeAsDouble();
                                break;
                            case "max":
                                // Max and min use a different parsing helper than logBase.
                                _max = reader.GetValAttributeAsDouble_SupportMinusOnly();
                                break;
                            case "min":
                                _min = reader.GetValAttributeAsDouble_SupportMinusOnly();
                                break;
                            case "orientation":
                                _orientation = reader.ReadOrientation();
                                break;
                            default:
                                reader.IgnoreReadingElement();
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, string name = "scaling", string prefix = "c")
        {
            writer.WriteStartElement(prefix, name, null);

            // For example, a logBase of 10 is written, while 0, which is the struct default, or 1
            // is left out.
            if (_logBase >= 2 && _logBase <= 1000)
                OpenXmlHelper.WritePropertyWithVal(writer, "logBase", _logBase, prefix);

            // Any orientation other than MaxMin is written as "minMax", so orientation is always
            // emitted.
            OpenXmlHelper.WritePropertyWithVal(writer, "orientation", _orientation == Orientation.MaxMin ? "maxMin" : "minMax", prefix);

            if (!double.IsNaN(_max))
                OpenXmlHelper.WritePropertyWithVal(writer, "max", _max, prefix);

            if (!double.IsNaN(_min))
                OpenXmlHelper.WritePropertyWithVal(writer, "min", _min, prefix);

            writer.WriteEndElement();
        }
    }
}
