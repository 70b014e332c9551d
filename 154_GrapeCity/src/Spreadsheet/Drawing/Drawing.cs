/*
 * Defines the value types that carry a drawing object's placement, identity and 2-D transform
 * between the worksheet model and DrawingML XML. AnchorPoint holds either a cell-relative anchor
 * (row, column and offsets) or, when its column is negative, a plain position.
 * NonVisualDrawingProperties reads and writes the cNvPr element: its attributes, a click hyperlink
 * resolved through the package part's relationships, and an extension whose spid value is handed
 * back to the caller. Transform2D reads and writes the xfrm element, keeping rotation in the
 * file's integer units and converting offsets and extents through a UnitConverter. For a non-empty
 * element, each Import reads up to that element's own end tag.
 */
using System;
using System.Xml;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Drawing
{
    public struct AnchorPoint
    {
        // Fields
        public static AnchorPoint Origin;
        /// <summary>
        /// Marker value whose column of -1 makes IsPosition true and IsAnchorPoint false.
        /// </summary>
        internal static readonly AnchorPoint Empty;
        private int _column;
        private int _row;
        private double _columnOffset;
        private double _rowOffset;

        // Methods
        static AnchorPoint()
        {
            Empty = new AnchorPoint(-1, 0, -1, 0);
        }

        /// <summary>
        /// Arguments come row first, then column; nothing is range-checked, so a negative column is
        /// stored as given and turns the value into a position.
        /// </summary>
        public AnchorPoint(int row, double rowOffset, int column, double columnOffset)
        {
            Row = row;
            RowOffset = rowOffset;
            Column = column;
            ColumnOffset = columnOffset;
        }

        // Properties
        public int Column
        {
            readonly get
            {
                return _column;
            }

            set
            {
                _column = value;
            }
        }

        public int Row
        {
            readonly get
            {
                return _row;
            }

            set
            {
                _row = value;
            }
        }

        public double ColumnOffset
        {
            readonly get
            {
                return _columnOffset;
            }

            set
            {
                _columnOffset = value;
            }
        }

        public double RowOffset
        {
            readonly get
            {
                return _rowOffset;
            }

            set
            {
                _rowOffset = value;
            }
        }

        /// <summary>
        /// IsAnchorPoint and IsPosition are exact complements that look only at Column; Row plays
        /// no part.
        /// </summary>
        internal bool IsAnchorPoint()
        {
            return Column >= 0;
        }

        internal bool IsPosition()
        {
            return Column < 0;
        }
    }

    internal struct NonVisualDrawingProperties
    {
        // Fields
        internal uint _id;
        internal bool _hidden;
        internal string _name;
        internal string _descr;
        internal string _title;
        internal Hyperlink _hyperlink;

        // Methods
        internal string Import(XmlReader reader, PackagePart packagePart, Worksheet worksheet, DrawingObject shape)
        {
            // Stays null unless a matching extension supplies a compatExt spid; that value is what
            // the method returns.
            var hlinkClickId = (string)null;
            // Read before moving to the attributes, because XmlReader reports IsEmptyElement as
            // false once it sits on an attribute node.
            var isEmptyElement = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    string localName;
                    if ((localName = reader.LocalName) != null)
                    {
                        if (!(localName == "id"))
                        {
                            if (!(localName == "name"))
                            {
                                if (!(localName == "descr"))
                                {
                                    if (!(localName == "hidden"))
                                    {
                                        if (localName == "title")
                                        {
                                            _title = reader.Value;
                                        }
                                    }
                                    else
                                    {
                                        _hidden = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                    }
                                }
                                else
                                {
                                    _descr = reader.Value;
                                }
                            }
                            else
                            {
                                _name = reader.Value;
                            }
                        }
                        else
                        {
                            // Parsed as an unsigned integer, so a negative, non-numeric or
                            // oversized id throws instead of being stored.
                            _id = uint.Parse(reader.Value);
                        }
                    }
                }
                while (reader.MoveToNextAttribute());
            }
            // Each child is consumed whole before the loop reads on, so the first EndElement seen
            // here is cNvPr's own closing tag.
            if (!isEmptyElement)
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        break;
                    }
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    switch (reader.LocalName)
                    {
                        case "hlinkClick":
                            // Captured again before the attribute walk, for the same reason as on
                            // cNvPr.
                            isEmptyElement = reader.IsEmptyElement;
                            if (reader.MoveToFirstAttribute())
                            {
                                // The Hyperlink object is created only when hlinkClick has
                                // attributes. Because it is handed on by reference, a tooltip read
                                // after the id still reaches the registered object. A tooltip on
                                // an element with no usable relationship id is dropped along with
                                // the object.
                                var hyperlink = new Hyperlink(HyperlinkType.Shape);
                                do
                                {
                                    var localName2 = reader.LocalName;
                                    switch (localName2)
                                    {
                                        case "id":
                                            // Only an id in the relationships namespace (r:id) is
                                            // resolved; an id in any other namespace is ignored.
                                            if (reader.NamespaceURI == "http://schemas.openxmlformats.org/officeDocument/2006/relationships")
                                            {
                                                var id = reader.Value;
                                                if (!string.IsNullOrEmpty(id))
                                                {
                                                    var rel = packagePart.GetRelationship(id);
                                                    if (rel.RelationshipType == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink")
                                                    {
                                                        // Internal targets become SubAddress and external
                                                        // ones Address, which mirrors Export choosing the
                                                        // target mode by whether Address is empty.
                                                        if (rel.TargetMode == TargetMode.Internal)
                                                        {
                                                            hyperlink.SubAddress = rel.TargetUri;
                                                        }
                                                        else
                                                        {
                                                            hyperlink.Address = rel.TargetUri;
                                                        }
                                                        // With a worksheet, the link is registered through
                                                        // the worksheet's Drawing; without one, it is
                                                        // written directly onto the shape's _cNvPr field.
                                                        if (worksheet != null)
                                                        {
                                                            worksheet.Drawing.AddHyperlink(shape, hyperlink);
                                                        }
                                                        else
                                                        {
                                                            shape._cNvPr._hyperlink = hyperlink;
                                                        }
                                                    }
                                                }
                                            }
                                            break;
                                        case "tooltip":
                                            hyperlink.ScreenTip = reader.Value;
                                            break;
                                    }
                                } while (reader.MoveToNextAttribute());
                            }
                            // Any child content of hlinkClick is skipped; only its attributes are
                            // used.
                            if (!isEmptyElement)
                            {
                                OpenXmlHelper.IgnoreReadingElement(reader);
                            }
                            break;
                        // Hover hyperlinks are not imported.
                        case "hlinkHover":
                            OpenXmlHelper.IgnoreReadingElement(reader);
                            break;
                        case "extLst":
                            // Walks the ext children of extLst until extLst's own end tag.
                            while (reader.Read())
                            {
                                var nodeType = reader.NodeType;
                                if (nodeType == XmlNodeType.EndElement)
                                {
                                    break;
                                }
                                if (nodeType != XmlNodeType.Element)
                                {
                                    continue;
                                }
                                // An empty child has no end tag to consume, so it is passed over
                                // without a skip call.
                                isEmptyElement = reader.IsEmptyElement;
                                if (isEmptyElement)
                                {
                                    continue;
                                }
                                if (reader.LocalName == "ext")
                                {
                                    var uri = reader.GetAttribute("uri");
                                    // Only an ext whose uri equals this identifier, compared
                                    // case-insensitively, is examined; every other ext is skipped
                                    // whole further down.
                                    if (string.Equals(uri, "{63B3BB69-23CF-44E3-9099-C40C66FF867C}", StringComparison.OrdinalIgnoreCase))
                                    {
                                        var extClosed = false;
                                        // Reads the ext's children. The EndElement that stops this
                                        // loop is the ext's own closing tag.
                                        while (reader.Read())
                                        {
                                            var nodeType2 = reader.NodeType;
                                            if (nodeType2 == XmlNodeType.EndElement)
                                            {
                                                extClosed = true;
                                                break;
                                            }
                                            if (nodeType2 == XmlNodeType.Element)
                                            {
                                                if (reader.LocalName == "compatExt")
                                                {
                                                    isEmptyElement = reader.IsEmptyElement;
                                                    // When several compatExt elements appear, the last
                                                    // spid read is the one returned.
                                                    hlinkClickId = reader.GetAttribute("spid");
                                                    if (!isEmptyElement)
                                                    {
                                                        OpenXmlHelper.IgnoreReadingElement(reader);
                                                    }
                                                }
                                                else
                                                {
                                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                                }
                                            }
                                        }
                                        // The ext has already been closed here, so skipping past
                                        // it would consume content that follows it. If the reader
                                        // ran out before the end tag, control falls through to the
                                        // skip call below.
                                        if (extClosed)
                                        {
                                            continue;
                                        }
                                    }
                                }
                                OpenXmlHelper.IgnoreReadingElement(reader);
                            }
                            break;
                        default:
                            OpenXmlHelper.IgnoreReadingElement(reader);
                            break;
                    }
                }
            }
            return hlinkClickId;
        }

        internal void Export(XmlWriter writer, PackagePart packagePart, Shape shape, ref int rId, string drawingPrefix)
        {
            writer.WriteStartElement(drawingPrefix, "cNvPr", null);
            // The id is formatted with the invariant culture so that it always round-trips through
            // uint.Parse in Import.
            writer.WriteAttributeString("id", _id.ToString(SpreadsheetHelper.InvariantCultureInfo));
            writer.WriteAttributeString("name", _name);
            if (_descr != null)
            {
                writer.WriteAttributeString("descr", _descr);
            }
            // Hidden output is decided by the shape, not by the _hidden value read on import.
            if (shape.IsExportAsHidden())
            {
                writer.WriteAttributeString("hidden", "1");
            }
            // Title is omitted when null or empty, while descr is written whenever it is non-null,
            // even if empty.
            if (!string.IsNullOrEmpty(_title))
            {
                writer.WriteAttributeString("title", _title);
            }
            var hyperlink = _hyperlink;
            if (hyperlink != null)
            {
                string id;
                // Post-increments the caller's counter. If rId is 3, the relationship gets "rId3"
                // and the caller continues with 4, so each hyperlink in a part receives a distinct
                // id.
                var rId2 = rId;
                rId = rId + 1;
                id = "rId" + rId2.ToString(SpreadsheetHelper.InvariantCultureInfo);
                TargetMode linkTarget;
                var url = hyperlink.Address;
                // An empty Address means an in-workbook link, stored as an internal relationship
                // to SubAddress. Otherwise the external target is NavigationAddress rather than
                // Address.
                if (string.IsNullOrEmpty(url))
                {
                    linkTarget = TargetMode.Internal;
                    url = hyperlink.SubAddress;
                }
                else
                {
                    linkTarget = TargetMode.External;
                    url = hyperlink.NavigationAddress;
                }
                packagePart.CreateRelationship(url, linkTarget, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink", id);
                writer.WriteStartElement("a:hlinkClick");
                // Written in the relationships namespace so that it reads back as r:id, the form
                // Import resolves.
                writer.WriteAttributeString("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", id);
                var screenTip = hyperlink.ScreenTip;
                if (!string.IsNullOrEmpty(screenTip))
                {
                    writer.WriteAttributeString("tooltip", screenTip);
                }
                writer.WriteEndElement();
            }
            // The shape writes any further cNvPr children before the element is closed.
            shape.ExportCNvPr(writer, packagePart);
            writer.WriteEndElement();
        }
    }

    internal struct Transform2D
    {
        // Fields

        private int _rotation;
        /// <summary>
        /// The flip flags, offsets and extents are stored as read; only rotation is converted
        /// between forms.
        /// </summary>
        internal bool _flipH;
        internal bool _flipV;
        internal Point _offset;
        internal Point _extents;
        internal Point _childOffset;
        internal Point _childExtents;

        // Methods
        internal void Reset()
        {
            // Clears only rotation and flips; offsets and extents keep their values.
            _rotation = 0;
            _flipH = _flipV = false;
        }

        // Properties
        public double Rotation
        {
            get
            {
                // Stored in 60000ths of a degree, so 5400000 reads back as 90.
                return _rotation / 60000d;
            }

            set
            {
                // Rounds away from zero: 45.5 degrees gives 2730000, and 0.0000125 degrees (0.75
                // units) gives 1.
                _rotation = (int)Math.Round(value * 60000d, MidpointRounding.AwayFromZero);
            }
        }

        internal double RotationInRadians
        {
            get
            {
                // 10800000 units is 180 degrees, or π radians, so 5400000 gives π/2.
                return _rotation * (Math.PI / 10800000d);
            }
        }

        internal void Import(XmlReader reader, UnitConverter unitConverter)
        {
            // Read before the attribute walk, because it is false on an attribute node.
            var isEmptyElement = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    string localName;
                    if ((localName = reader.LocalName) != null)
                    {
                        if (!(localName == "rot"))
                        {
                            if (!(localName == "flipH"))
                            {
                                if (localName == "flipV")
                                {
                                    _flipV = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                }
                            }
                            else
                            {
                                _flipH = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            }
                        }
                        else
                        {
                            // Kept in raw file units; the Rotation property does the degree
                            // conversion.
                            _rotation = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                        }
                    }
                }
                while (reader.MoveToNextAttribute());
            }
            // Returns at the first EndElement, which is xfrm's own end tag, since every child is
            // consumed whole.
            if (!isEmptyElement)
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.LocalName)
                            {
                                case "off":
                                    // Point is read in place through the field, so the parsed
                                    // values land in this struct's copy.
                                    _offset.ReadXml(reader, unitConverter);
                                    break;
                                case "ext":
                                    _extents.ReadXml(reader, unitConverter);
                                    break;
                                case "chOff":
                                    _childOffset.ReadXml(reader, unitConverter);
                                    break;
                                case "chExt":
                                    _childExtents.ReadXml(reader, unitConverter);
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
        }

        internal void Export(XmlWriter writer, UnitConverter unitConverter, string prefix)
        {
            writer.WriteStartElement(prefix, "xfrm", null);
            // Rotation and flips are written only when they differ from zero or false, which
            // Import also treats as their absent state.
            if (_rotation != 0)
            {
                writer.WriteAttributeString("rot", _rotation.ToString(SpreadsheetHelper.InvariantCultureInfo));
            }
            if (_flipH)
            {
                writer.WriteAttributeString("flipH", "1");
            }
            if (_flipV)
            {
                writer.WriteAttributeString("flipV", "1");
            }
            // The offset is always written with the "a" prefix, whatever prefix was used for xfrm
            // itself.
            ExportOffsetExtent(writer, unitConverter, "a", "off");
            // The child pair is written only when the child extent's x is non-zero; chOff is then
            // written even if it is zero.
            if (_childExtents.x != 0d)
            {
                _childOffset.WriteXml(writer, unitConverter, "a", "chOff", false);
                _childExtents.WriteXml(writer, unitConverter, "a", "chExt", true);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Lets callers choose the prefix and the offset tag name. The extent element is always
        /// named "ext".
        /// </summary>
        internal void ExportOffsetExtent(XmlWriter writer, UnitConverter unitConverter, string prefix, string offsetTagName)
        {
            _offset.WriteXml(writer, unitConverter, prefix, offsetTagName, false);
            _extents.WriteXml(writer, unitConverter, prefix, "ext", true);
        }

        internal bool IsEmpty()
        {
            // True only when rotation, both flips and all four points are at their zero defaults.
            var point = new Point(0, 0);
            return _rotation == 0 && !_flipH && !_flipV
                && _offset.Equals(point) && _extents.Equals(point) && _childOffset.Equals(point) && _childExtents.Equals(point);
        }
    }
}
