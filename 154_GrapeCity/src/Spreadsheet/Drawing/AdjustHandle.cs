using System.Xml;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The kind of a shape adjust handle: ahXY or ahPolar.</summary>
    internal enum ShapeAdjustHandleType : byte
    {
        XY,
        Polar,
    }

    /// <summary>
    /// An adjust handle of a shape geometry (DrawingML ahXY / ahPolar): the guides it moves with
    /// their ranges, and its position. The first axis is X (ahXY) or the radius (ahPolar), the
    /// second Y or the angle; an axis without a guide holds SHAPE_GUIDE_UNDEFINED.
    /// </summary>
    internal struct AdjustHandle
    {
        internal ShapeAdjustHandleType _type;
        internal ushort _shapeGuideId1;
        internal AdjCoordinate _min1;
        internal AdjCoordinate _max1;
        internal ushort _shapeGuideId2;
        internal AdjCoordinate _min2;
        internal AdjCoordinate _max2;
        internal AdjPoint _position;

        /// <summary>A handle that moves one guide: on the first axis when firstAxis is set, else on the second.</summary>
        internal AdjustHandle(ShapeAdjustHandleType type, ushort shapeGuideId, AdjCoordinate min, AdjCoordinate max, AdjCoordinate x, AdjCoordinate y, bool firstAxis)
        {
            _type = type;
            _shapeGuideId1 = _shapeGuideId2 = ShapeGuideStorage.SHAPE_GUIDE_UNDEFINED;
            _min1 = _max1 = _min2 = _max2 = default;
            if (firstAxis)
            {
                _shapeGuideId1 = shapeGuideId;
                _min1 = min;
                _max1 = max;
            }
            else
            {
                _shapeGuideId2 = shapeGuideId;
                _min2 = min;
                _max2 = max;
            }
            _position = new AdjPoint(x, y);
        }

        /// <summary>A handle that moves a guide on each axis.</summary>
        internal AdjustHandle(ShapeAdjustHandleType type, ushort shapeGuideId1, AdjCoordinate min1, AdjCoordinate max1,
            ushort shapeGuideId2, AdjCoordinate min2, AdjCoordinate max2, AdjCoordinate x, AdjCoordinate y)
        {
            _type = type;
            _shapeGuideId1 = shapeGuideId1;
            _min1 = min1;
            _max1 = max1;
            _shapeGuideId2 = shapeGuideId2;
            _min2 = min2;
            _max2 = max2;
            _position = new AdjPoint(x, y);
        }

        /// <summary>
        /// Reads the attributes and the pos child of the ahXY / ahPolar element the reader is on
        /// (_type is set by the caller) and leaves the reader past it.
        /// </summary>
        internal void Import(XmlReader reader, UnitConverter unitConverter, ref ShapeGuideStorage storage)
        {
            _shapeGuideId1 = _shapeGuideId2 = ShapeGuideStorage.SHAPE_GUIDE_UNDEFINED;
            bool isEmptyElement = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "gdRefX":
                        case "gdRefR":
                            _shapeGuideId1 = storage.Lookup(reader.Value);
                            break;
                        case "minX":
                        case "minR":
                            _min1.Import(reader.Value, ref storage, unitConverter);
                            break;
                        case "maxX":
                        case "maxR":
                            _max1.Import(reader.Value, ref storage, unitConverter);
                            break;
                        case "gdRefY":
                        case "gdRefAng":
                            _shapeGuideId2 = storage.Lookup(reader.Value);
                            break;
                        case "minY":
                            _min2.Import(reader.Value, ref storage, unitConverter);
                            break;
                        case "maxY":
                            _max2.Import(reader.Value, ref storage, unitConverter);
                            break;
                        case "minAng":
                            _min2.ImportDegrees(reader.Value, ref storage, unitConverter);
                            break;
                        case "maxAng":
                            _max2.ImportDegrees(reader.Value, ref storage, unitConverter);
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }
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
    }
}
