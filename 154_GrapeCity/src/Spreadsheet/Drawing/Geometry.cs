/*
 * Holds a DrawingML-style custom path as a Geometry value: a list of GeometrySegment records, plus
 * the path's own width, height, fill mode, stroke flag and extrusion flag. Import reads a path
 * element's attributes and its child segment elements from an XmlReader, turning each recognised
 * child into a segment appended to _segments. Export writes the same data back as an a:path
 * element, with one child element per segment in list order. The MoveTo, LineTo, ArcTo, bezier and
 * Close builders append segments from code instead of from XML. At drawing time,
 * GeometrySegment.EvaluatePoint and EvaluateArcRadius map segment coordinates from the path's own
 * width and height onto a shape rectangle, and ResetCache clears cached coordinate values in every
 * segment.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using DrawingPoint = GrapeCity.Drawing.Point;
using DrawingRectangle = GrapeCity.Drawing.Rectangle;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// Geometry is a struct, so plain assignment copies its scalar fields; use Clone when the copy
    /// must also get _segments replaced by its own clone.
    /// </summary>
    internal struct Geometry : ICloneable<Geometry>
    {
        /// <summary>
        /// Template for a new path: an empty segment list created with an argument of 0, stroke and
        /// extrusion on, and width, height and fill mode left at their default values.
        /// </summary>
        internal static Geometry Default = new Geometry()
        {
            _segments = new DynamicArray<GeometrySegment>(0),
            _stroke = true,
            _3dExtrusion = true,
        };
        /// <summary>
        /// Same as Default, but with width and height forced to zero; it is filled in by the static
        /// constructor below.
        /// </summary>
        internal static Geometry DefaultPreset;

        /// <summary>
        /// C# runs the field initializer for Default before this body, so Default is already built
        /// when it is copied here.
        /// </summary>
        static Geometry()
        {
            // Struct assignment copies Default's fields, so setting width and height on the next
            // lines changes only DefaultPreset.
            DefaultPreset = Default;
            DefaultPreset._width = 0;
            DefaultPreset._height = 0;
        }

        /// <summary>
        /// _width and _height are the path's own coordinate space, in pixels after conversion from
        /// EMUs. Zero means there was no w or h attribute, and EvaluatePoint then uses segment
        /// coordinates unscaled.
        /// </summary>
        internal double _width;
        internal double _height;
        /// <summary>
        /// Written to the fill attribute by Export only for the five modes it lists.
        /// </summary>
        internal GeometryFillMode _fillMode;
        /// <summary>
        /// _stroke and _3dExtrusion start as true through Default, and Export writes them only when
        /// they are false.
        /// </summary>
        internal bool _stroke;
        internal bool _3dExtrusion;
        /// <summary>
        /// Segments in drawing order. Export and ResetCache walk them from index 0 up to _size.
        /// </summary>
        internal DynamicArray<GeometrySegment> _segments;

        #region ICloneable
        public Geometry Clone()
        {
            // Struct copy of all fields, including the _segments field itself.
            var result = this;
            // Without this step the result would hold the same _segments value as this one; here
            // it gets what _segments.Clone() returns instead.
            result._segments = _segments.Clone();
            return result;
        }
        #endregion

        /// <summary>
        /// Expects the reader positioned on the path element itself. It reads the element's
        /// attributes, then its children up to the matching end element. Fields not mentioned in
        /// the XML keep the values the struct already has, so starting from Default keeps stroke
        /// and extrusion on unless the XML turns them off. The one ShapeGuideStorage is passed by
        /// ref into every coordinate import.
        /// </summary>
        internal void Import(XmlReader reader, UnitConverter unitConverter, ref ShapeGuideStorage storage)
        {
            // Captured before moving to the attributes: once the reader sits on an attribute node,
            // XmlReader.IsEmptyElement reports false, so reading it later would treat <a:path/> as
            // having children.
            bool isEmptyElement = reader.IsEmptyElement;

            // A path with no attributes goes straight on to its children.
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    // Attributes are matched by local name only, so any namespace prefix on them
                    // has no effect.
                    string attribute = reader.LocalName;
                    switch (attribute)
                    {
                        // w is an EMU count parsed with invariant culture. A value that is not an
                        // integer makes long.Parse throw, and nothing in Import catches it.
                        case "w":
                            _width = unitConverter.EmusToPixelsFP(long.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo));//fixed point
                            break;
                        case "h":
                            _height = unitConverter.EmusToPixelsFP(long.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo));//fixed point
                            break;
                        // A fill value not listed below falls through the inner switch and leaves
                        // _fillMode unchanged.
                        case "fill":
                            string s = reader.Value;
                            switch (s)
                            {
                                case "darken":
                                    _fillMode = GeometryFillMode.Darken;
                                    break;
                                case "darkenLess":
                                    _fillMode = GeometryFillMode.DarkenLess;
                                    break;
                                case "lighten":
                                    _fillMode = GeometryFillMode.Lighten;
                                    break;
                                case "lightenLess":
                                    _fillMode = GeometryFillMode.LightenLess;
                                    break;
                                case "none":
                                    _fillMode = GeometryFillMode.None;
                                    break;
                            }
                            break;
                        // stroke and extrusionOk go through OpenXmlHelper.ReadAttributeAsBoolean,
                        // so whatever spellings it accepts apply here too.
                        case "stroke":
                            _stroke = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "extrusionOk":
                            _3dExtrusion = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());
            }

            // Children are read only for a non-empty path; for <a:path/> the reader stays on the
            // element.
            if (!isEmptyElement)
            {
                bool end = false;
                // Loops until the path's own end tag. Each segment case must leave the reader past
                // its whole subtree, or a nested end tag would stop this loop early.
                while (!end && reader.Read())
                {
                    // Nodes other than elements and end elements, such as whitespace or comments,
                    // match no case and are skipped.
                    switch (reader.NodeType)
                    {
                        // Each recognised child builds exactly one segment and appends it;
                        // unrecognised children are skipped whole.
                        case XmlNodeType.Element:
                            switch (reader.LocalName)
                            {
                                case "arcTo":
                                    {
                                        // Captured again for the same reason as at the top,
                                        // because the attribute loop below moves the reader off
                                        // the element.
                                        isEmptyElement = reader.IsEmptyElement;
                                        var s = new GeometrySegment() { _type = GeometrySegmentType.ArcTo };
                                        reader.MoveToFirstAttribute();
                                        do
                                        {
                                            switch (reader.LocalName)
                                            {
                                                case "hR":
                                                    // hR and wR are read as plain coordinates, while
                                                    // stAng and swAng go through ImportDegrees. Each
                                                    // receives the shared guide storage by ref.
                                                    s._arcHeight.Import(reader.Value, ref storage, unitConverter);
                                                    break;
                                                case "stAng":
                                                    s._arcStartAngle.ImportDegrees(reader.Value, ref storage, unitConverter);
                                                    break;
                                                case "swAng":
                                                    s._arcSwingAngle.ImportDegrees(reader.Value, ref storage, unitConverter);
                                                    break;
                                                case "wR":
                                                    s._arcWidth.Import(reader.Value, ref storage, unitConverter);
                                                    break;
                                            }
                                        }
                                        while (reader.MoveToNextAttribute());
                                        // Any content inside arcTo is skipped, since the four
                                        // attributes above carry all the arc data.
                                        if (!isEmptyElement)
                                            OpenXmlHelper.IgnoreReadingElement(reader);
                                        // Appended only after all attributes are read, so the
                                        // stored segment holds the final values.
                                        _segments.Add(ref s);
                                    }
                                    break;
                                // close carries no data of its own; any content inside it is
                                // skipped after the segment is added.
                                case "close":
                                    _segments.Add(GeometrySegment.Close);
                                    if (reader.IsEmptyElement == false)
                                        OpenXmlHelper.IgnoreReadingElement(reader);
                                    break;
                                case "cubicBezTo":
                                    {
                                        // The pt children of cubicBezTo fill the three points in
                                        // document order.
                                        var s = new GeometrySegment() { _type = GeometrySegmentType.CubicBezierTo };
                                        var n = 0;
                                        bool done = false;
                                        while (!done && reader.Read())
                                        {
                                            switch (reader.NodeType)
                                            {
                                                case XmlNodeType.Element:
                                                    if (reader.LocalName == "pt")
                                                    {
                                                        // n counts the pt children seen so far. The first
                                                        // goes to _point1, the second to _point2, and the
                                                        // third and any later one to _point3. With four pt
                                                        // children the fourth overwrites the third; with
                                                        // fewer than three, the unfilled points keep their
                                                        // default values.
                                                        switch (n)
                                                        {
                                                            case 0:
                                                                s._point1.Import(reader, unitConverter, ref storage);
                                                                n = 1;
                                                                break;
                                                            case 1:
                                                                s._point2.Import(reader, unitConverter, ref storage);
                                                                n = 2;
                                                                break;
                                                            default:
                                                                s._point3.Import(reader, unitConverter, ref storage);
                                                                break;
                                                        }
                                                    }
                                                    else OpenXmlHelper.IgnoreReadingElement(reader);
                                                    break;
                                                // The first end tag seen here is taken as
                                                // cubicBezTo's own. That holds as long as
                                                // AdjPoint.Import and IgnoreReadingElement each
                                                // consume their child fully.
                                                case XmlNodeType.EndElement:
                                                    done = true;
                                                    break;
                                            }
                                        }
                                        // Added even if no pt child was found, in which case all
                                        // its points keep their default values.
                                        _segments.Add(ref s);
                                    }
                                    break;
                                case "lnTo":
                                    {
                                        // lnTo uses only _point1, so if several pt children
                                        // appear, the last one read wins.
                                        var s = new GeometrySegment() { _type = GeometrySegmentType.LineTo };
                                        bool done = false;
                                        while (!done && reader.Read())
                                        {
                                            switch (reader.NodeType)
                                            {
                                                case XmlNodeType.Element:
                                                    if (reader.LocalName == "pt")
                                                        s._point1.Import(reader, unitConverter, ref storage);
                                                    else OpenXmlHelper.IgnoreReadingElement(reader);
                                                    break;
                                                case XmlNodeType.EndElement:
                                                    done = true;
                                                    break;
                                            }
                                        }
                                        _segments.Add(ref s);
                                    }
                                    break;
                                case "moveTo":
                                    {
                                        // moveTo follows the same rule as lnTo: one point, and the
                                        // last pt child read wins.
                                        var s = new GeometrySegment() { _type = GeometrySegmentType.MoveTo };
                                        bool done = false;
                                        while (!done && reader.Read())
                                        {
                                            switch (reader.NodeType)
                                            {
                                                case XmlNodeType.Element:
                                                    if (reader.LocalName == "pt")
                                                        s._point1.Import(reader, unitConverter, ref storage);
                                                    else OpenXmlHelper.IgnoreReadingElement(reader);
                                                    break;
                                                case XmlNodeType.EndElement:
                                                    done = true;
                                                    break;
                                            }
                                        }
                                        _segments.Add(ref s);
                                    }
                                    break;
                                case "quadBezTo":
                                    {
                                        var s = new GeometrySegment() { _type = GeometrySegmentType.QuadraticBezierTo };
                                        // For quadBezTo, the first pt goes to _point1 and the
                                        // second and any later one to _point2. For example, three
                                        // pt children leave the third one in _point2.
                                        var n = 0;
                                        bool done = false;
                                        while (!done && reader.Read())
                                        {
                                            switch (reader.NodeType)
                                            {
                                                case XmlNodeType.Element:
                                                    if (reader.LocalName == "pt")
                                                    {
                                                        switch (n)
                                                        {
                                                            case 0:
                                                                s._point1.Import(reader, unitConverter, ref storage);
                                                                n = 1;
                                                                break;
                                                            default:
                                                                s._point2.Import(reader, unitConverter, ref storage);
                                                                break;
                                                        }
                                                    }
                                                    else
                                                        OpenXmlHelper.IgnoreReadingElement(reader);
                                                    break;
                                                case XmlNodeType.EndElement:
                                                    done = true;
                                                    break;
                                            }
                                        }
                                        _segments.Add(ref s);
                                    }
                                    break;
                                // Unknown children are skipped whole so that the outer loop stays
                                // aligned with the path's end tag.
                                default:
                                    {
                                        OpenXmlHelper.IgnoreReadingElement(reader);
                                    }
                                break;
                            }
                            break;
                        // This is the end tag of the path itself: stop, leaving the reader on it.
                        case XmlNodeType.EndElement:
                            end = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes one a:path element. Its attributes must come before the segment children, because
        /// XmlWriter rejects attributes once element content has been written.
        /// </summary>
        internal void Export(XmlWriter writer, ref ShapeGuideStorage shapeGuideStorage)
        {
            writer.WriteStartElement("a", "path", null);
            // Pixels are turned back into EMUs with UnitConverter.DefaultInternal, not with the
            // converter that Import received.
            var converter = UnitConverter.DefaultInternal;
            // A zero width or height writes no attribute, which matches the unscaled case in
            // EvaluatePoint.
            if (_width != 0)
            {
                var emus = converter.PixelsToEmus(_width);
                writer.WriteAttributeString("w", emus.ToString(SpreadsheetHelper.InvariantCultureInfo));
            }
            if (_height != 0)
            {
                var emus = converter.PixelsToEmus(_height);
                writer.WriteAttributeString("h", emus.ToString(SpreadsheetHelper.InvariantCultureInfo));
            }
            // Only the five listed modes write fill; any other _fillMode value leaves the
            // attribute out.
            switch (_fillMode)
            {
                case GeometryFillMode.None:
                    writer.WriteAttributeString("fill", "none");
                    break;
                case GeometryFillMode.Darken:
                    writer.WriteAttributeString("fill", "darken");
                    break;
                case GeometryFillMode.DarkenLess:
                    writer.WriteAttributeString("fill", "darkenLess");
                    break;
                case GeometryFillMode.Lighten:
                    writer.WriteAttributeString("fill", "lighten");
                    break;
                case GeometryFillMode.LightenLess:
                    writer.WriteAttributeString("fill", "lightenLess");
                    break;
            }
            // stroke and extrusionOk are written only when false, as "0"; true is left implicit.
            if (_stroke == false)
                writer.WriteAttributeString("stroke", "0");
            if (_3dExtrusion == false)
                writer.WriteAttributeString("extrusionOk", "0");

            // Reads the backing array directly and stops at _size, so slots beyond the used count
            // are never exported.
            var span = _segments._innerArray;
            for (int i = 0, size = _segments._size; i < size; i++)
                span[i].Export(writer, ref shapeGuideStorage);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Builder overloads: each one appends a single segment at the end of _segments, so call
        /// order is drawing order and export order. The AdjCoordinate overloads store the given
        /// coordinates as they are.
        /// </summary>
        internal void MoveTo(AdjCoordinate x, AdjCoordinate y)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.MoveTo,
                _point1 = { _x = x, _y = y },
            };
            _segments.Add(ref segment);
        }

        /// <summary>
        /// The ushort and double overloads wrap each number in an AdjCoordinate constructor, and
        /// which constructor runs depends on the argument's static type.
        /// </summary>
        internal void MoveTo(ushort x, ushort y)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.MoveTo,
                _point1 = { _x = new AdjCoordinate(x), _y = new AdjCoordinate(y) },
            };
            _segments.Add(ref segment);
        }

        internal void MoveTo(double x, double y)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.MoveTo,
                _point1 = { _x = new AdjCoordinate(x), _y = new AdjCoordinate(y) },
            };
            _segments.Add(ref segment);
        }

        /// <summary>
        /// LineTo mirrors MoveTo: it sets only _point1, with a different segment type.
        /// </summary>
        internal void LineTo(AdjCoordinate x, AdjCoordinate y)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.LineTo,
                _point1 = { _x = x, _y = y },
            };
            _segments.Add(ref segment);
        }

        internal void LineTo(ushort x, ushort y)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.LineTo,
                _point1 = { _x = new AdjCoordinate(x), _y = new AdjCoordinate(y) },
            };
            _segments.Add(ref segment);
        }

        internal void LineTo(double x, double y)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.LineTo,
                _point1 = { _x = new AdjCoordinate(x), _y = new AdjCoordinate(y) },
            };
            _segments.Add(ref segment);
        }

        /// <summary>
        /// ArcTo stores two radii and two angles. The fields it sets share bytes with _point1 and
        /// _point2 in GeometrySegment's explicit layout.
        /// </summary>
        internal void ArcTo(AdjCoordinate width, AdjCoordinate height, AdjCoordinate startAngle, AdjCoordinate swingAngle)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.ArcTo,
                _arcWidth = width,
                _arcHeight = height,
                _arcStartAngle = startAngle,
                _arcSwingAngle = swingAngle,
            };
            _segments.Add(ref segment);
        }

        /// <summary>
        /// The ushort and double ArcTo overloads cover all 16 combinations of the four parameters,
        /// so each argument reaches the AdjCoordinate constructor for its own type. Apart from that
        /// choice, they are identical.
        /// </summary>
        internal void ArcTo(ushort width, ushort height, ushort startAngle, ushort swingAngle)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.ArcTo,
                _arcWidth = new AdjCoordinate(width),
                _arcHeight = new AdjCoordinate(height),
                _arcStartAngle = new AdjCoordinate(startAngle),
                _arcSwingAngle = new AdjCoordinate(swingAngle),
            };
            _segments.Add(ref segment);
        }

        internal void ArcTo(ushort width, ushort height, ushort startAngle, double swingAngle)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.ArcTo,
                _arcWidth = new AdjCoordinate(width),
                _arcHeight = new AdjCoordinate(height),
                _arcStartAngle = new AdjCoordinate(startAngle),
                _arcSwingAngle = new AdjCoordinate(swingAngle),
            };
            _segments.Add(ref segment);
        }

        internal void ArcTo(ushort width, ushort height, double startAngle, ushort swingAngle)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.ArcTo,
                _arcWidth = new AdjCoordinate(width),
                _arcHeight = new AdjCoordinate(height),
                _arcStartAngle = new AdjCoordinate(startAngle),
                _arcSwingAngle = new AdjCoordinate(swingAngle),
            };
            _segments.Add(ref segment);
        }

        internal void ArcTo(ushort width, ushort height, double startAngle, double swingAngle)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.ArcTo,
                _arcWidth = new AdjCoordinate(width),
                _arcHeight = new AdjCoordinate(height),
                _arcStartAngle = new AdjCoordinate(startAngle),
                _arcSwingAngle = new AdjCoordinate(swingAngle),
            };
            _segments.Add(ref segment);
        }

        internal void ArcTo(ushort width, double height, ushort startAngle, ushort swingAngle)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.ArcTo,
                _arcWidth = new AdjCoordinate(width),
                _arcHeight = new AdjCoordinate(height),
                _arcStartAngle = new AdjCoordinate(startAngle),
                _arcSwingAngle = new AdjCoordinate(swingAngle),
            };
            _segments.Add(ref segment);
        }

        internal void ArcTo(ushort width, double height, ushort startAngle, double swingAngle)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.ArcTo,
                _arcWidth = new AdjCoordinate(width),
                _arcHeight = new AdjCoordinate(height),
                _arcStartAngle = new AdjCoordinate(startAngle),
                _arcSwingAngle = new AdjCoordinate(swingAngle),
            };
            _segments.Add(ref segment);
        }

        internal void ArcTo(ushort width, double height, double startAngle, ushort swingAngle)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.ArcTo,
                _arcWidth = new AdjCoordinate(width),
                _arcHeight = new AdjCoordinate(height),
                _arcStartAngle = new AdjCoordinate(startAngle),
                _arcSwingAngle = new AdjCoordinate(swingAngle),
            };
            _segments.Add(ref segment);
        }

        internal void ArcTo(ushort width, double height, double startAngle, double swingAngle)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.ArcTo,
                _arcWidth = new AdjCoordinate(width),
                _arcHeight = new AdjCoordinate(height),
                _arcStartAngle = new AdjCoordinate(startAngle),
                _arcSwingAngle = new AdjCoordinate(swingAngle),
            };
            _segments.Add(ref segment);
        }

        internal void ArcTo(double width, ushort height, ushort startAngle, ushort swingAngle)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.ArcTo,
                _arcWidth = new AdjCoordinate(width),
                _arcHeight = new AdjCoordinate(height),
                _arcStartAngle = new AdjCoordinate(startAngle),
                _arcSwingAngle = new AdjCoordinate(swingAngle),
            };
            _segments.Add(ref segment);
        }

        internal void ArcTo(double width, ushort height, ushort startAngle, double swingAngle)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.ArcTo,
                _arcWidth = new AdjCoordinate(width),
                _arcHeight = new AdjCoordinate(height),
                _arcStartAngle = new AdjCoordinate(startAngle),
                _arcSwingAngle = new AdjCoordinate(swingAngle),
            };
            _segments.Add(ref segment);
        }

        internal void ArcTo(double width, ushort height, double startAngle, ushort swingAngle)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.ArcTo,
                _arcWidth = new AdjCoordinate(width),
                _arcHeight = new AdjCoordinate(height),
                _arcStartAngle = new AdjCoordinate(startAngle),
                _arcSwingAngle = new AdjCoordinate(swingAngle),
            };
            _segments.Add(ref segment);
        }

        internal void ArcTo(double width, ushort height, double startAngle, double swingAngle)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.ArcTo,
                _arcWidth = new AdjCoordinate(width),
                _arcHeight = new AdjCoordinate(height),
                _arcStartAngle = new AdjCoordinate(startAngle),
                _arcSwingAngle = new AdjCoordinate(swingAngle),
            };
            _segments.Add(ref segment);
        }

        internal void ArcTo(double width, double height, ushort startAngle, ushort swingAngle)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.ArcTo,
                _arcWidth = new AdjCoordinate(width),
                _arcHeight = new AdjCoordinate(height),
                _arcStartAngle = new AdjCoordinate(startAngle),
                _arcSwingAngle = new AdjCoordinate(swingAngle),
            };
            _segments.Add(ref segment);
        }

        internal void ArcTo(double width, double height, ushort startAngle, double swingAngle)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.ArcTo,
                _arcWidth = new AdjCoordinate(width),
                _arcHeight = new AdjCoordinate(height),
                _arcStartAngle = new AdjCoordinate(startAngle),
                _arcSwingAngle = new AdjCoordinate(swingAngle),
            };
            _segments.Add(ref segment);
        }

        internal void ArcTo(double width, double height, double startAngle, ushort swingAngle)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.ArcTo,
                _arcWidth = new AdjCoordinate(width),
                _arcHeight = new AdjCoordinate(height),
                _arcStartAngle = new AdjCoordinate(startAngle),
                _arcSwingAngle = new AdjCoordinate(swingAngle),
            };
            _segments.Add(ref segment);
        }

        /// <summary>
        /// All-double form: every value goes through the double AdjCoordinate constructor.
        /// </summary>
        internal void ArcTo(double width, double height, double startAngle, double swingAngle)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.ArcTo,
                _arcWidth = new AdjCoordinate(width),
                _arcHeight = new AdjCoordinate(height),
                _arcStartAngle = new AdjCoordinate(startAngle),
                _arcSwingAngle = new AdjCoordinate(swingAngle),
            };
            _segments.Add(ref segment);
        }

        /// <summary>
        /// The three points go to _point1, _point2 and _point3 in argument order, which is the
        /// order Import fills them and Export writes them.
        /// </summary>
        internal void CubicBezierTo(AdjCoordinate x1, AdjCoordinate y1, AdjCoordinate x2, AdjCoordinate y2, AdjCoordinate x3, AdjCoordinate y3)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.CubicBezierTo,
                _point1 = { _x = x1, _y = y1 },
                _point2 = { _x = x2, _y = y2 },
                _point3 = { _x = x3, _y = y3 },
            };
            _segments.Add(ref segment);
        }

        internal void CubicBezierTo(ushort x1, ushort y1, ushort x2, ushort y2, ushort x3, ushort y3)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.CubicBezierTo,
                _point1 = { _x = new AdjCoordinate(x1), _y = new AdjCoordinate(y1) },
                _point2 = { _x = new AdjCoordinate(x2), _y = new AdjCoordinate(y2) },
                _point3 = { _x = new AdjCoordinate(x3), _y = new AdjCoordinate(y3) },
            };
            _segments.Add(ref segment);
        }

        internal void CubicBezierTo(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.CubicBezierTo,
                _point1 = { _x = new AdjCoordinate(x1), _y = new AdjCoordinate(y1) },
                _point2 = { _x = new AdjCoordinate(x2), _y = new AdjCoordinate(y2) },
                _point3 = { _x = new AdjCoordinate(x3), _y = new AdjCoordinate(y3) },
            };
            _segments.Add(ref segment);
        }

        /// <summary>
        /// The two points go to _point1 and _point2, matching the order of the pt children in
        /// quadBezTo.
        /// </summary>
        internal void QuadraticBezierTo(AdjCoordinate x1, AdjCoordinate y1, AdjCoordinate x2, AdjCoordinate y2)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.QuadraticBezierTo,
                _point1 = { _x = x1, _y = y1 },
                _point2 = { _x = x2, _y = y2 },
            };
            _segments.Add(ref segment);
        }

        internal void QuadraticBezierTo(ushort x1, ushort y1, ushort x2, ushort y2)
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.QuadraticBezierTo,
                _point1 = { _x = new AdjCoordinate(x1), _y = new AdjCoordinate(y1) },
                _point2 = { _x = new AdjCoordinate(x2), _y = new AdjCoordinate(y2) },
            };
            _segments.Add(ref segment);
        }

        /// <summary>
        /// Appends a segment with no coordinate data, which Export writes as an empty a:close
        /// element.
        /// </summary>
        internal void Close()
        {
            var segment = new GeometrySegment()
            {
                _type = GeometrySegmentType.Close
            };
            _segments.Add(ref segment);
        }

        /// <summary>
        /// Clears cached evaluation results in every coordinate a segment uses. The switch visits
        /// only the fields belonging to each segment type, because the other fields share the same
        /// bytes.
        /// </summary>
        internal void ResetCache()
        {
            int size = _segments._size;
            if (size != 0)
            {
                var span = _segments._innerArray;
                for (int x = 0; x != size; x++)
                {
                    // Taken by ref because segments are structs; resetting a copy would leave the
                    // stored segment's cache untouched.
                    ref var segment = ref span[x];
                    // Close segments have no coordinates and match no case, so nothing is reset
                    // for them.
                    switch (segment._type)
                    {
                        case GeometrySegmentType.MoveTo:
                        case GeometrySegmentType.LineTo:
                            segment._point1.ResetCache();
                            break;
                        case GeometrySegmentType.ArcTo:
                            segment._arcWidth.ResetCache();
                            segment._arcHeight.ResetCache();
                            segment._arcStartAngle.ResetCache();
                            segment._arcSwingAngle.ResetCache();
                            break;
                        case GeometrySegmentType.QuadraticBezierTo:
                            segment._point1.ResetCache();
                            segment._point2.ResetCache();
                            break;
                        case GeometrySegmentType.CubicBezierTo:
                            segment._point1.ResetCache();
                            segment._point2.ResetCache();
                            segment._point3.ResetCache();
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Explicit layout makes GeometrySegment a union. _type sits at offset 0, and the point fields
    /// and arc fields occupy the same bytes after it. Only the fields matching _type hold
    /// meaningful data, and writing one group overwrites the other.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct GeometrySegment
    {
        /// <summary>
        /// Static segment value that Import appends for each close element.
        /// </summary>
        internal static GeometrySegment Close;
        [FieldOffset(0)]
        internal GeometrySegmentType _type;
        /// <summary>
        /// _point1 starts at BYTES_OFFSET_OF_CUSTOM_DATA, the same offset as _arcWidth.
        /// </summary>
        [FieldOffset(BYTES_OFFSET_OF_CUSTOM_DATA)]
        internal AdjPoint _point1;
        /// <summary>
        /// _point2 starts at offset 28, the same offset as _arcStartAngle.
        /// </summary>
        [FieldOffset(28)]
        internal AdjPoint _point2;
        /// <summary>
        /// _point3 starts at offset 52, after both arc groups, and only cubic segments use it.
        /// </summary>
        [FieldOffset(52)]
        internal AdjPoint _point3;
        /// <summary>
        /// _arcWidth shares its start with _point1. _arcHeight and _arcSwingAngle start between the
        /// starts of _point1 and _point2, and of _point2 and _point3, respectively.
        /// </summary>
        [FieldOffset(BYTES_OFFSET_OF_CUSTOM_DATA)]
        internal AdjCoordinate _arcWidth;
        [FieldOffset(16)]
        internal AdjCoordinate _arcHeight;
        [FieldOffset(28)]
        internal AdjCoordinate _arcStartAngle;
        [FieldOffset(40)]
        internal AdjCoordinate _arcSwingAngle;

        /// <summary>
        /// Start offset shared by _point1 and _arcWidth, right after _type.
        /// </summary>
        private const int BYTES_OFFSET_OF_CUSTOM_DATA = 4;

        /// <summary>
        /// pointIndex 1 selects _point2 and 2 selects _point3. Any other value, including 0 or a
        /// negative number, selects _point1.
        /// </summary>
        internal DrawingPoint EvaluatePoint(Shape shape, ref DrawingRectangle shapeRect, ref Geometry geometry, int pointIndex)
        {
            AdjPoint point;
            switch (pointIndex)
            {
                case 1:
                    point = _point2;
                    break;
                case 2:
                    point = _point3;
                    break;
                default:
                    point = _point1;
                    break;
            }
            // Both coordinates are evaluated against the shape and its rectangle before any
            // scaling.
            var x = point._x.Evaluate(shape, ref shapeRect, true);
            var y = point._y.Evaluate(shape, ref shapeRect, true);

            var geometryW = geometry._width;
            // Scales from the path's own size to the shape rectangle, then offsets by the
            // rectangle's corner. With path width 100, rect width 200 and X 10, an x of 50 maps to
            // 50 * 200 / 100 + 10 = 110. Requiring both sizes to be nonzero also keeps the
            // divisions off zero.
            if (geometry._width != 0 && geometry._height != 0)
            {
                return new DrawingPoint(x * shapeRect.Width / geometryW + shapeRect.X, y * shapeRect.Height / geometry._height + shapeRect.Y);
            }
            else
            {
                // With no path size, coordinates are taken as already in the rectangle's units and
                // are only offset.
                return new DrawingPoint(x + shapeRect.X, y + shapeRect.Y);
            }
        }

        /// <summary>
        /// Reads the radii from _point1, which starts at the same offset as _arcWidth. They are
        /// scaled like EvaluatePoint but without adding the rectangle's position, since a radius is
        /// a length: with path height 60 and rect height 120, a radius of 30 becomes 60.
        /// </summary>
        internal void EvaluateArcRadius(Shape shape, ref DrawingRectangle shapeRect, ref Geometry geometry, out double radiusX, out double radiusY)
        {
            radiusX = _point1._x.Evaluate(shape, ref shapeRect, true);
            radiusY = _point1._y.Evaluate(shape, ref shapeRect, true);
            // If either path dimension is zero, the evaluated radii are returned unscaled.
            if (geometry._width != 0 && geometry._height != 0)
            {
                radiusX = radiusX * (shapeRect.Width / geometry._width);
                radiusY = radiusY * (shapeRect.Height / geometry._height);
            }
        }

        /// <summary>
        /// Writes the child element for this segment's type. Point-based types write one pt child
        /// per used point, arcTo writes its four values as attributes, and a _type outside the six
        /// cases writes nothing.
        /// </summary>
        internal void Export(XmlWriter writer, ref ShapeGuideStorage shapeGuideStorage)
        {
            switch (_type)
            {
                case GeometrySegmentType.Close:
                    writer.WriteStartElement("a", "close", null);
                    writer.WriteEndElement();
                    break;
                case GeometrySegmentType.MoveTo:
                    writer.WriteStartElement("a", "moveTo", null);
                    _point1.Export(writer, "pt", ref shapeGuideStorage);
                    writer.WriteEndElement();
                    break;
                case GeometrySegmentType.LineTo:
                    writer.WriteStartElement("a", "lnTo", null);
                    _point1.Export(writer, "pt", ref shapeGuideStorage);
                    writer.WriteEndElement();
                    break;
                case GeometrySegmentType.ArcTo:
                    writer.WriteStartElement("a", "arcTo", null);
                    // Each arc value is turned into attribute text by ToString, using the shared
                    // guide storage.
                    writer.WriteAttributeString("wR", _arcWidth.ToString(ref shapeGuideStorage));
                    writer.WriteAttributeString("hR", _arcHeight.ToString(ref shapeGuideStorage));
                    writer.WriteAttributeString("stAng", _arcStartAngle.ToString(ref shapeGuideStorage));
                    writer.WriteAttributeString("swAng", _arcSwingAngle.ToString(ref shapeGuideStorage));
                    writer.WriteEndElement();
                    break;
                case GeometrySegmentType.QuadraticBezierTo:
                    writer.WriteStartElement("a", "quadBezTo", null);
                    _point1.Export(writer, "pt", ref shapeGuideStorage);
                    _point2.Export(writer, "pt", ref shapeGuideStorage);
                    writer.WriteEndElement();
                    break;
                // Points are written in _point1, _point2, _point3 order, which is the order Import
                // assigns them on reading.
                case GeometrySegmentType.CubicBezierTo:
                    writer.WriteStartElement("a", "cubicBezTo", null);
                    _point1.Export(writer, "pt", ref shapeGuideStorage);
                    _point2.Export(writer, "pt", ref shapeGuideStorage);
                    _point3.Export(writer, "pt", ref shapeGuideStorage);
                    writer.WriteEndElement();
                    break;
            }
        }
    }
}
