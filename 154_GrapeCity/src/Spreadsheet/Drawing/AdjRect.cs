using System.Xml;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// The text rectangle of a shape geometry (DrawingML CT_GeomRect, a:rect): four operands,
    /// each a number or a guide reference.
    /// </summary>
    internal struct AdjRect
    {
        internal AdjCoordinate _left;
        internal AdjCoordinate _top;
        internal AdjCoordinate _right;
        internal AdjCoordinate _bottom;

        internal AdjRect(AdjCoordinate left, AdjCoordinate top, AdjCoordinate right, AdjCoordinate bottom)
        {
            _left = left;
            _top = top;
            _right = right;
            _bottom = bottom;
        }

        /// <summary>
        /// The rectangle within <paramref name="shapeRect"/>: each edge's value for the shape
        /// (guides evaluated at its size), taken from the rectangle's top-left corner.
        /// </summary>
        internal GrapeCity.Drawing.Rectangle Evaluate(Shape shape, ref GrapeCity.Drawing.Rectangle shapeRect)
        {
            double x = shapeRect.X, y = shapeRect.Y;
            return new GrapeCity.Drawing.Rectangle(x + _left.Evaluate(shape, ref shapeRect, false), y + _top.Evaluate(shape, ref shapeRect, false),
                x + _right.Evaluate(shape, ref shapeRect, false), y + _bottom.Evaluate(shape, ref shapeRect, false));
        }

        /// <summary>
        /// Reads the l, t, r and b attributes of the element the reader is on and leaves the reader
        /// past it.
        /// </summary>
        internal void Import(XmlReader reader, ref ShapeGuideStorage storage, UnitConverter unitConverter)
        {
            bool isEmptyElement = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "l":
                            _left.Import(reader.Value, ref storage, unitConverter);
                            break;
                        case "t":
                            _top.Import(reader.Value, ref storage, unitConverter);
                            break;
                        case "r":
                            _right.Import(reader.Value, ref storage, unitConverter);
                            break;
                        case "b":
                            _bottom.Import(reader.Value, ref storage, unitConverter);
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }
            if (!isEmptyElement)
                OpenXmlHelper.IgnoreReadingElement(reader);
        }

        internal void Export(XmlWriter writer, ref ShapeGuideStorage storage)
        {
            writer.WriteStartElement("a", "rect", null);
            writer.WriteAttributeString("l", _left.ToString(ref storage));
            writer.WriteAttributeString("t", _top.ToString(ref storage));
            writer.WriteAttributeString("r", _right.ToString(ref storage));
            writer.WriteAttributeString("b", _bottom.ToString(ref storage));
            writer.WriteEndElement();
        }
    }
}
