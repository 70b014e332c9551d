using System.Globalization;
using System.Xml;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// The drawing anchors' cell points (xdr:from, xdr:to).
    /// </summary>
    internal static partial class OpenXmlHelper
    {
        /// <summary>
        /// Reads the from/to element the reader is on: col and row, and colOff and rowOff in EMUs
        /// turned into pixels as the anchor's pos and ext are (UnitConverter.EmusToPixelsFP). The
        /// reader is left on the end tag.
        /// </summary>
        internal static void ReadAnchorPoint(XmlReader reader, UnitConverter unitConverter, ref AnchorPoint point)
        {
            if (reader.IsEmptyElement)
                return;
            var culture = CultureInfo.InvariantCulture;
            while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                string name = reader.LocalName;
                string text = reader.ReadContentText().Trim();
                switch (name)
                {
                    case "col": point.Column = int.Parse(text, culture); break;
                    case "row": point.Row = int.Parse(text, culture); break;
                    case "colOff": point.ColumnOffset = unitConverter.EmusToPixelsFP(long.Parse(text, culture)); break;
                    case "rowOff": point.RowOffset = unitConverter.EmusToPixelsFP(long.Parse(text, culture)); break;
                }
            }
        }
    }
}
