using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Which face of a 3-D chart a Surface is.
    /// </summary>
    internal enum WallType
    {
        Floor,
        Side,
        Back
    }

    /// <summary>
    /// The floor, side wall or back wall of a 3-D chart (c:floor, c:sideWall, c:backWall): its
    /// thickness, shape properties and picture options.
    /// </summary>
    internal sealed class Surface
    {
        private readonly WallType _wallType;
        private int _thickness;
        private ShapeProperties _spPr;
        private PictureOptions _pictureOptions;

        internal Surface(WallType wallType)
        {
            _wallType = wallType;
        }

        internal WallType WallType
        {
            get { return _wallType; }
        }

        /// <summary>
        /// The chart style element of the face: the floor, or a wall for both walls.
        /// </summary>
        internal ChartElement ChartElement
        {
            get { return _wallType == WallType.Floor ? ChartElement.Floor : ChartElement.Wall; }
        }

        internal ShapeProperties ShapeProperties
        {
            get { return _spPr; }
            set { _spPr = value; }
        }

        internal int Thickness
        {
            get { return _thickness; }
            set { _thickness = value; }
        }

        /// <summary>
        /// Gives a new face the format of the chart style.
        /// </summary>
        internal void Intialize(ChartObject chartObject)
        {
            _spPr = chartObject.ApplyChartStyle(null, ChartElement);
        }

        internal void ApplyChartStyle(ChartObject chartObject)
        {
            _spPr = chartObject.ApplyChartStyle(_spPr, ChartElement);
        }

        internal void ClearToMatchStyle(ChartObject chartObject, bool keepCustomSettingsOnly)
        {
            _spPr = chartObject.ClearToMatchStyle(_spPr, ChartElement, keepCustomSettingsOnly, true, null);
        }

        internal Surface Clone()
        {
            var clone = new Surface(_wallType);
            clone._thickness = _thickness;
            clone._spPr = _spPr?.Clone(_spPr.Mutable);
            clone._pictureOptions = _pictureOptions?.Clone();
            return clone;
        }

        internal void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            if (reader.IsEmptyElement)
                return;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "thickness":
                                _thickness = reader.GetValAttributeAsInt();
                                break;
                            case "spPr":
                                (_spPr = new ShapeProperties(false)).Import(reader, packagePart, context, null);
                                break;
                            case "pictureOptions":
                                (_pictureOptions = new PictureOptions()).Import(reader);
                                break;
                            default:
                                OpenXmlHelper.IgnoreReadingElement(reader);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        /// <summary>
        /// Writes the face as the element name (floor, sideWall or backWall) with its children in
        /// schema order: thickness, spPr, pictureOptions.
        /// </summary>
        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, string name, string prefix)
        {
            writer.WriteStartElement(prefix, name, null);
            OpenXmlHelper.WritePropertyWithVal(writer, "thickness", _thickness, prefix);
            if (_spPr != null)
            {
                int rImageId = 0;
                _spPr.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
            }
            _pictureOptions?.Export(writer, packagePart, context, prefix);
            writer.WriteEndElement();
        }
    }
}
