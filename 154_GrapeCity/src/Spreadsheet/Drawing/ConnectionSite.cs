using System.Xml;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// A connection site of a shape geometry (DrawingML CT_ConnectionSite): where a connector may
    /// attach (pos) and the angle at which it leaves the shape (ang, 60000ths of a degree).
    /// </summary>
    internal struct ConnectionSite
    {
        internal AdjCoordinate _angle;
        internal AdjPoint _position;

        internal ConnectionSite(AdjCoordinate angle, AdjCoordinate x, AdjCoordinate y)
        {
            _angle = angle;
            _position = new AdjPoint(x, y);
        }

        /// <summary>
        /// Reads an a:cxn element (its ang attribute and pos child) and leaves the reader past it.
        /// </summary>
        internal void Import(XmlReader reader, UnitConverter unitConverter, ref ShapeGuideStorage storage)
        {
            bool isEmptyElement = reader.IsEmptyElement;
            string angle = reader.GetAttribute("ang");
            if (angle != null)
                _angle.ImportDegrees(angle, ref storage, unitConverter);
            if (isEmptyElement)
                return;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.LocalName == "pos")
                            _position.Import(reader, unitConverter, ref storage);
                        else
                            OpenXmlHelper.IgnoreReadingElement(reader);
                        break;
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        internal void Export(XmlWriter writer, ref ShapeGuideStorage storage)
        {
            writer.WriteStartElement("a", "cxn", null);
            writer.WriteAttributeString("ang", _angle.ToString(ref storage));
            _position.Export(writer, "pos", ref storage);
            writer.WriteEndElement();
        }
    }
}
