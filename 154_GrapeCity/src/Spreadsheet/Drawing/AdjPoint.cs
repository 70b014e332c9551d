using System.Xml;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// A point of a shape geometry (DrawingML CT_AdjPoint2D): two operands, each a number or a
    /// guide reference.
    /// </summary>
    internal struct AdjPoint
    {
        internal AdjCoordinate _x;
        internal AdjCoordinate _y;

        internal AdjPoint(AdjCoordinate x, AdjCoordinate y)
        {
            _x = x;
            _y = y;
        }

        internal void ResetCache()
        {
            _x.ResetCache();
            _y.ResetCache();
        }

        /// <summary>
        /// Reads the x and y attributes of the element the reader is on and leaves the reader
        /// past it.
        /// </summary>
        internal void Import(XmlReader reader, UnitConverter unitConverter, ref ShapeGuideStorage storage)
        {
            bool isEmptyElement = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "x":
                            _x.Import(reader.Value, ref storage, unitConverter);
                            break;
                        case "y":
                            _y.Import(reader.Value, ref storage, unitConverter);
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }
            if (!isEmptyElement)
                OpenXmlHelper.IgnoreReadingElement(reader);
        }

        /// <summary>
        /// Writes the point as an empty a:localName element with x and y.
        /// </summary>
        internal void Export(XmlWriter writer, string localName, ref ShapeGuideStorage storage)
        {
            writer.WriteStartElement("a", localName, null);
            writer.WriteAttributeString("x", _x.ToString(ref storage));
            writer.WriteAttributeString("y", _y.ToString(ref storage));
            writer.WriteEndElement();
        }
    }
}
