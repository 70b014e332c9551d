/*
 * Parses Office Open XML drawing markup for shapes from an XmlReader into model objects: guide
 * lists, adjust handles, connection sites, paths and their segments, preset and custom geometry,
 * and line ends, joins, dashes and outline properties, up to the top-level shape properties. Each
 * reader is handed the XmlReader positioned on its element's start tag and copies the attributes
 * it recognises. For elements with children, it then reads forward until the depth falls back to
 * the starting level, sending each recognised child local name to the matching reader and stepping
 * over the rest. Higher readers build on lower ones: ReadShapeProperties2 calls
 * ReadCustomGeometry, which calls ReadPathList, ReadGeometryPath and ReadPathSegment, with
 * ReadPoint at the bottom. The only shared state is the reader's position, so each method finishes
 * on its own start or closing tag, where the caller's loop can continue with its next Read.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
    internal partial class ChartXmlReader
    {
        /// <summary>
        /// Collects every gd child, in document order, into Items through ReadNamedFormula, and
        /// sets IsEnabled from a dumy child's boolean text. ReadCustomGeometry uses it for both
        /// avLst and gdLst, and the preset readers use it for avLst, so one list type holds adjust
        /// values and guide formulas alike.
        /// </summary>
        public static NameValueList ReadGuideList(XmlReader reader)
        {
            NameValueList result = new NameValueList();
            // An empty element has no children to read, so the fresh list is returned unchanged
            // whether or not attributes are present. The reader stays on the start tag, and the
            // caller's next Read moves past it.
            if (reader.IsEmptyElement)
            {
                if (!reader.HasAttributes)
                {
                    return result;
                }

                return result;
            }
            // This is the depth of the start tag. Children sit one level deeper, so the first node
            // read back at this depth or shallower is the closing tag, and reaching it ends the
            // loop. For example, a list at depth 3 reads its gd nodes at depth 4 and stops on its
            // own end tag at depth 3.
            int depth = reader.Depth;
            // skipRead is set when a handler has already moved the reader to the next node. The
            // loop must then examine that node instead of calling Read, which would skip it.
            bool skipRead = false;
            // Read returns false at the end of the stream, which also ends the loop.
            while (skipRead || reader.Read())
            {
                skipRead = false;
                if (reader.Depth <= depth)
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "gd":
                            result.Items.Add(ReadNamedFormula(reader));
                            break;
                        case "dumy":
                            // ReadElementContentAsBoolean consumes the whole dumy element and
                            // leaves the reader on the node after it, hence skipRead. The text
                            // must be an xs:boolean value such as true, false, 1 or 0, or the call
                            // throws.
                            result.IsEnabled = reader.ReadElementContentAsBoolean();
                            skipRead = true;
                            break;
                    }
                }

                // The depth is checked again after dispatch because a handler may have left the
                // reader on this element's closing tag. Breaking here stops the loop before it
                // reads on into the parent's content.
                if (reader.Depth <= depth)
                {
                    break;
                }
            }

            // If the reader sits on an attribute, this moves it back to the owning element; on an
            // end tag it has no effect.
            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Reads a point's x attribute into Address and its y attribute into DisplayText as raw
        /// strings. No numeric parsing is done, so any text is accepted and no format error can
        /// arise here. Child content is not read, and the reader is left on the element's start
        /// tag.
        /// </summary>
        public static LinkTarget ReadPoint(XmlReader reader)
        {
            LinkTarget result = new LinkTarget();
            // The attribute walk runs for any element that is non-empty or carries attributes. For
            // an empty element without attributes, MoveToNextAttribute would find nothing anyway.
            if (!reader.IsEmptyElement || reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case "x":
                            result.Address = reader.ReadContentAsString();
                            break;
                        case "y":
                            result.DisplayText = reader.ReadContentAsString();
                            break;
                    }
                }
            }

            // MoveToNextAttribute leaves the reader on the last attribute, where Depth is one
            // deeper and IsEmptyElement is false. Moving back to the element restores the values
            // the caller's loop compares against.
            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Copies the rect's l, t, r and b attributes, as strings, into Family, Size, Color and
        /// Style respectively. A missing attribute leaves that field as a new FontSettings has it.
        /// </summary>
        public static FontSettings ReadTextRect(XmlReader reader)
        {
            FontSettings result = new FontSettings();
            if (!reader.IsEmptyElement || reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case "l":
                            result.Family = reader.ReadContentAsString();
                            break;
                        case "t":
                            result.Size = reader.ReadContentAsString();
                            break;
                        case "r":
                            result.Color = reader.ReadContentAsString();
                            break;
                        case "b":
                            result.Style = reader.ReadContentAsString();
                            break;
                    }
                }
            }

            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Reads an ahXY handle: gdRefX is stored in FontFamily and gdRefY in FontStyle, both as
        /// strings, and a pos child is read through ReadPoint into Link. Because Link is assigned
        /// rather than appended, a second pos would replace the first.
        /// </summary>
        public static TextStyle ReadAdjustHandleXY(XmlReader reader)
        {
            TextStyle result = new TextStyle();
            if (!reader.IsEmptyElement || reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case "gdRefX":
                            result.FontFamily = reader.ReadContentAsString();
                            break;
                        case "gdRefY":
                            result.FontStyle = reader.ReadContentAsString();
                            break;
                        case "minY":
                            break;
                        case "maxY":
                            break;
                    }
                }
            }

            reader.MoveToElement();
            // This check must come after MoveToElement, because IsEmptyElement is always false
            // while the reader is on an attribute. An empty handle has no pos child, so Link stays
            // as the constructor left it.
            if (reader.IsEmptyElement)
            {
                return result;
            }
            // With the handle at depth 4, its pos child arrives at depth 5, and the handle's end
            // tag at depth 4 stops the loop.
            int depth = reader.Depth;
            bool skipRead = false;
            while (skipRead || reader.Read())
            {
                skipRead = false;
                if (reader.Depth <= depth)
                {
                    break;
                }

                // Any element named pos beneath this one, at whatever depth, is read into Link,
                // and other nodes are stepped over one Read at a time. ReadPoint returns on the
                // pos start tag, so the next Read moves past it.
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "pos")
                {
                    result.Link = ReadPoint(reader);
                }

                if (reader.Depth <= depth)
                {
                    break;
                }
            }

            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// The polar counterpart of ReadAdjustHandleXY, using the same depth-bounded loop: gdRefR
        /// goes to FontFamily and gdRefAng to FontStyle as strings, and a pos child goes to Link
        /// through ReadPoint.
        /// </summary>
        public static ParagraphStyle ReadAdjustHandlePolar(XmlReader reader)
        {
            ParagraphStyle result = new ParagraphStyle();
            if (!reader.IsEmptyElement || reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case "gdRefR":
                            result.FontFamily = reader.ReadContentAsString();
                            break;
                        case "gdRefAng":
                            result.FontStyle = reader.ReadContentAsString();
                            break;
                        case "minAng":
                            break;
                        case "maxAng":
                            break;
                    }
                }
            }

            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return result;
            }
            int depth = reader.Depth;
            bool skipRead = false;
            while (skipRead || reader.Read())
            {
                skipRead = false;
                if (reader.Depth <= depth)
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "pos")
                {
                    result.Link = ReadPoint(reader);
                }

                if (reader.Depth <= depth)
                {
                    break;
                }
            }

            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Reads a cxn site: the ang attribute is kept as an unparsed string in Name, and a pos
        /// child becomes Link through ReadPoint. Because the angle is not parsed, a literal number
        /// and any other text are stored the same way.
        /// </summary>
        public static LinkedStyle ReadConnectionSite(XmlReader reader)
        {
            LinkedStyle result = new LinkedStyle();
            if (!reader.IsEmptyElement || reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName == "ang")
                    {
                        result.Name = reader.ReadContentAsString();
                    }
                }
            }

            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return result;
            }
            int depth = reader.Depth;
            bool skipRead = false;
            while (skipRead || reader.Read())
            {
                skipRead = false;
                if (reader.Depth <= depth)
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "pos")
                {
                    result.Link = ReadPoint(reader);
                }

                if (reader.Depth <= depth)
                {
                    break;
                }
            }

            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Splits ahLst children by kind: each ahXY becomes a TextStyle and each ahPolar a
        /// ParagraphStyle. Order is kept within each kind, but the interleaving between the two
        /// kinds is not recorded.
        /// </summary>
        public static StyleList ReadAdjustHandleList(XmlReader reader)
        {
            StyleList result = new StyleList();
            if (reader.IsEmptyElement)
            {
                if (!reader.HasAttributes)
                {
                    return result;
                }

                return result;
            }
            // The two lists are created only for a non-empty element, so an empty ahLst returns
            // the StyleList without these assignments.
            result.TextStyles = new List<TextStyle>();
            result.ParagraphStyles = new List<ParagraphStyle>();
            int depth = reader.Depth;
            bool skipRead = false;
            while (skipRead || reader.Read())
            {
                skipRead = false;
                if (reader.Depth <= depth)
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "ahXY":
                            // Each handle reader finishes on its own closing tag or start tag. The
                            // following depth check therefore does not break, and the next Read
                            // moves on to the next sibling.
                            result.TextStyles.Add(ReadAdjustHandleXY(reader));
                            break;
                        case "ahPolar":
                            result.ParagraphStyles.Add(ReadAdjustHandlePolar(reader));
                            break;
                    }
                }

                if (reader.Depth <= depth)
                {
                    break;
                }
            }

            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Appends each cxn child to LinkedStyles through ReadConnectionSite, in document order. A
        /// dumy child sets IsEnabled, and skipRead accounts for the advance that
        /// ReadElementContentAsBoolean makes.
        /// </summary>
        public static StyleSet ReadConnectionSiteList(XmlReader reader)
        {
            StyleSet result = new StyleSet();
            if (reader.IsEmptyElement)
            {
                if (!reader.HasAttributes)
                {
                    return result;
                }

                return result;
            }
            int depth = reader.Depth;
            bool skipRead = false;
            while (skipRead || reader.Read())
            {
                skipRead = false;
                if (reader.Depth <= depth)
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "cxn":
                            result.LinkedStyles.Add(ReadConnectionSite(reader));
                            break;
                        case "dumy":
                            result.IsEnabled = reader.ReadElementContentAsBoolean();
                            skipRead = true;
                            break;
                    }
                }

                if (reader.Depth <= depth)
                {
                    break;
                }
            }

            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Parses id into Width and idx into Height with int.Parse. It throws FormatException for
        /// non-integer text and OverflowException outside the Int32 range; for example,
        /// idx="4294967296" overflows.
        /// </summary>
        public static SizePair ReadShapeIdRef(XmlReader reader)
        {
            SizePair result = new SizePair();
            if (!reader.IsEmptyElement || reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case "id":
                            result.Width = int.Parse(reader.ReadContentAsString());
                            break;
                        case "idx":
                            result.Height = int.Parse(reader.ReadContentAsString());
                            break;

                    }
                }
            }

            reader.MoveToElement();
            return result;
        }

        public static CellTextStyle ReadArcTo(XmlReader reader)
        {
            CellTextStyle result = new CellTextStyle();
            if (!reader.IsEmptyElement || reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case "wR":
                        case "hR":
                        case "stAng":
                        case "swAng":
                            {
                                break;
                            }
                    }
                }
            }

            reader.MoveToElement();
            return result;
        }

        public static OptionalExtension ReadPathClose(XmlReader reader)
        {
            OptionalExtension result = new OptionalExtension();
            if (reader.IsEmptyElement)
            {
                if (!reader.HasAttributes)
                {
                    return result;
                }
            }
            else
            {
                return result;
            }

            return result;
        }

        /// <summary>
        /// Reads one path element. w and h become Offset and Length as 64-bit integers, fill is
        /// parsed by name into Kind, and stroke and extrusionOk become IsVisible and IsLocked.
        /// Every drawing-command child is then appended to Items in document order, so the command
        /// sequence is preserved exactly as written.
        /// </summary>
        public static Drawing.OOModels.SeriesEntry ReadGeometryPath(XmlReader reader)
        {
            Drawing.OOModels.SeriesEntry result = new Drawing.OOModels.SeriesEntry();
            if (!reader.IsEmptyElement || reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case "w":
                            // ReadContentAsLong throws when the text is not an integer, for
                            // example w="1.5".
                            result.Offset = reader.ReadContentAsLong();
                            break;
                        case "h":
                            result.Length = reader.ReadContentAsLong();
                            break;
                        case "fill":
                            // Enum.Parse matches the text against member names case-sensitively
                            // and also accepts numeric strings. It throws ArgumentException when
                            // the text is neither, and that exception passes up through every
                            // reader above this one. The same holds for each Enum.Parse in this
                            // class.
                            result.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), reader.ReadContentAsString());
                            break;
                        case "stroke":
                            // ReadContentAsBoolean takes xs:boolean text, so stroke="0" gives
                            // false, stroke="1" gives true, and other text throws.
                            result.IsVisible = reader.ReadContentAsBoolean();
                            break;
                        case "extrusionOk":
                            result.IsLocked = reader.ReadContentAsBoolean();
                            break;
                    }
                }
            }

            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return result;
            }
            int depth = reader.Depth;
            bool skipRead = false;
            while (skipRead || reader.Read())
            {
                skipRead = false;
                if (reader.Depth <= depth)
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "close":
                            result.Items.Add(ReadPathClose(reader));
                            break;
                        case "moveTo":
                            // The four point-based commands share one model type, so the segment
                            // kind is passed in and stored with each entry to keep moveTo, lnTo
                            // and the Bezier forms apart.
                            result.Items.Add(ReadPathSegment(reader, PathSegmentType.PathMove));
                            break;
                        case "lnTo":
                            result.Items.Add(ReadPathSegment(reader, PathSegmentType.PathLine));
                            break;
                        case "arcTo":
                            result.Items.Add(ReadArcTo(reader));
                            break;
                        case "quadBezTo":
                            result.Items.Add(ReadPathSegment(reader, PathSegmentType.PathQuadBez));
                            break;
                        case "cubicBezTo":
                            result.Items.Add(ReadPathSegment(reader, PathSegmentType.PathCubicBez));
                            break;
                    }
                }

                if (reader.Depth <= depth)
                {
                    break;
                }
            }

            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Builds one point-based path command. Range records the command kind supplied by
        /// ReadGeometryPath, and each pt child is appended to Values through ReadPoint. For
        /// example, a cubicBezTo with three pt children yields three entries in that order. The
        /// number of points is not checked against the kind.
        /// </summary>
        private static DataSeries2 ReadPathSegment(XmlReader reader, PathSegmentType segmentType)
        {
            DataSeries2 result = new DataSeries2();
            result.Range = segmentType;
            // An empty command element carries no points, so the entry keeps its kind and Values
            // stays as the constructor created it.
            if (reader.IsEmptyElement)
            {
                if (!reader.HasAttributes)
                {
                    return result;
                }

                return result;
            }
            int depth = reader.Depth;
            bool skipRead = false;
            while (skipRead || reader.Read())
            {
                skipRead = false;
                if (reader.Depth <= depth)
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "pt":
                            // Only pt children are collected. ReadPoint returns on the pt start
                            // tag, and the next Read continues to the following point or to this
                            // command's end tag.
                            result.Values.Add(ReadPoint(reader));
                            break;
                    }
                }

                if (reader.Depth <= depth)
                {
                    break;
                }
            }

            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Returns a new list holding one SeriesEntry per path child, in order. An empty pathLst
        /// yields an empty list rather than null, so callers can iterate the result without a null
        /// check.
        /// </summary>
        public static List<Drawing.OOModels.SeriesEntry> ReadPathList(XmlReader reader)
        {
            List<Drawing.OOModels.SeriesEntry> result = new List<Drawing.OOModels.SeriesEntry>();
            if (reader.IsEmptyElement)
            {
                if (!reader.HasAttributes)
                {
                    return result;
                }

                return result;
            }
            int depth = reader.Depth;
            bool skipRead = false;
            while (skipRead || reader.Read())
            {
                skipRead = false;
                if (reader.Depth <= depth)
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "path":
                            // ReadGeometryPath finishes on the path's closing tag, or on its start
                            // tag when the path is empty, so the next Read reaches the next path
                            // or the end of pathLst.
                            result.Add(ReadGeometryPath(reader));
                            break;
                    }
                }

                if (reader.Depth <= depth)
                {
                    break;
                }
            }

            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Reads prstGeom: prst is parsed by name into AutoShapeType2 and stored in Range, and an
        /// avLst child replaces Items with the list returned by ReadGuideList.
        /// </summary>
        public static PlotOptions ReadPresetGeometry(XmlReader reader)
        {
            PlotOptions result = new PlotOptions();
            if (!reader.IsEmptyElement || reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName == "prst")
                    {
                        // The attribute text must exactly match an AutoShapeType2 member name, or
                        // be numeric. Otherwise ArgumentException propagates to the caller.
                        result.Range = (AutoShapeType2)Enum.Parse(typeof(AutoShapeType2), reader.ReadContentAsString());
                    }
                }
            }

            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return result;
            }
            int depth = reader.Depth;
            bool skipRead = false;
            while (skipRead || reader.Read())
            {
                skipRead = false;
                if (reader.Depth <= depth)
                {
                    break;
                }

                // avLst is the only child read here. Because Items is assigned, a later avLst
                // would replace an earlier one.
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "avLst")
                {
                    result.Items = ReadGuideList(reader);
                }

                if (reader.Depth <= depth)
                {
                    break;
                }
            }

            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Mirrors ReadPresetGeometry for a text warp: prst is parsed into TextWarpShape and stored
        /// in Range, and an avLst child is read into Items through ReadGuideList.
        /// </summary>
        public static FormatOptions ReadPresetTextWarp(XmlReader reader)
        {
            FormatOptions result = new FormatOptions();
            if (!reader.IsEmptyElement || reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName == "prst")
                    {
                        result.Range = (TextWarpShape)Enum.Parse(typeof(TextWarpShape), reader.ReadContentAsString());
                    }
                }
            }

            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return result;
            }
            int depth = reader.Depth;
            bool skipRead = false;
            while (skipRead || reader.Read())
            {
                skipRead = false;
                if (reader.Depth <= depth)
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "avLst")
                {
                    result.Items = ReadGuideList(reader);
                }

                if (reader.Depth <= depth)
                {
                    break;
                }
            }

            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Reads custGeom into a ChartModel by sending each known child to its reader: avLst to
        /// Items, gdLst to SecondaryItems, ahLst to PlotDetails, cxnLst to LegendDetails, rect to
        /// TitleText and pathLst to Entries. Each field is assigned, not appended, so a repeated
        /// child replaces the earlier result.
        /// </summary>
        public static ChartModel ReadCustomGeometry(XmlReader reader)
        {
            ChartModel result = new ChartModel();
            if (reader.IsEmptyElement)
            {
                if (!reader.HasAttributes)
                {
                    return result;
                }

                return result;
            }
            // With custGeom at depth 2, its lists arrive at depth 3. Nested gd, cxn or path nodes
            // are consumed by the child readers, which stop on their own end tags at depth 3, so
            // this loop resumes with the next sibling.
            int depth = reader.Depth;
            bool skipRead = false;
            while (skipRead || reader.Read())
            {
                skipRead = false;
                if (reader.Depth <= depth)
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "avLst":
                            result.Items = ReadGuideList(reader);
                            break;
                        case "gdLst":
                            result.SecondaryItems = ReadGuideList(reader);
                            break;
                        case "ahLst":
                            result.PlotDetails = ReadAdjustHandleList(reader);
                            break;
                        case "cxnLst":
                            result.LegendDetails = ReadConnectionSiteList(reader);
                            break;
                        case "rect":
                            result.TitleText = ReadTextRect(reader);
                            break;
                        case "pathLst":
                            result.Entries = ReadPathList(reader);
                            break;
                    }
                }

                if (reader.Depth <= depth)
                {
                    break;
                }
            }

            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Reads a headEnd or tailEnd: type, w and len are each parsed by name into LineEndType,
        /// LineEndSize and LineEndLength and stored in Value, Mode and Kind. An absent attribute
        /// leaves its field at the ValueTracker default.
        /// </summary>
        public static ValueTracker ReadLineEnd(XmlReader reader)
        {
            ValueTracker result = new ValueTracker();
            if (!reader.IsEmptyElement || reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case "type":
                            result.Value = (LineEndType)Enum.Parse(typeof(LineEndType), reader.ReadContentAsString());
                            break;
                        case "w":
                            result.Mode = (LineEndSize)Enum.Parse(typeof(LineEndSize), reader.ReadContentAsString());
                            break;
                        case "len":
                            result.Kind = (LineEndLength)Enum.Parse(typeof(LineEndLength), reader.ReadContentAsString());
                            break;
                    }
                }
            }

            reader.MoveToElement();
            return result;
        }

        public static MarkerOptions2 ReadLineBevelJoin(XmlReader reader)
        {
            MarkerOptions2 result = new MarkerOptions2();
            if (reader.IsEmptyElement)
            {
                if (!reader.HasAttributes)
                {
                    return result;
                }
            }
            else
            {
                return result;
            }

            return result;
        }

        public static GrapeCity.Documents.Excel.Drawing.OOModels.DataOptions ReadLineRoundJoin(XmlReader reader)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.DataOptions result = new GrapeCity.Documents.Excel.Drawing.OOModels.DataOptions();
            if (reader.IsEmptyElement)
            {
                if (!reader.HasAttributes)
                {
                    return result;
                }
            }
            else
            {
                return result;
            }

            return result;
        }

        /// <summary>
        /// Reads the lim attribute of a miter join into Border; no other attribute is examined.
        /// </summary>
        public static BorderOptions ReadLineMiterJoin(XmlReader reader)
        {
            BorderOptions result = new BorderOptions();
            if (!reader.IsEmptyElement || reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName == "lim")
                    {
                        // ReadAttributeValue is called while the reader sits on the lim attribute
                        // node, not on the element.
                        result.Border = ReadAttributeValue(reader);
                    }
                }
            }

            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// The val attribute is parsed by name into LineDashStyle2 and stored in Format. An unknown
        /// name throws ArgumentException.
        /// </summary>
        public static FormatHolder ReadPresetLineDash(XmlReader reader)
        {
            FormatHolder result = new FormatHolder();
            if (!reader.IsEmptyElement || reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName == "val")
                    {
                        result.Format = (LineDashStyle2)Enum.Parse(typeof(LineDashStyle2), reader.ReadContentAsString());
                    }
                }
            }

            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Reads one ds stop: d goes to First and sp to Second, each through ReadAttributeValue
        /// while the reader is on that attribute.
        /// </summary>
        public static RangePair ReadDashStop(XmlReader reader)
        {
            RangePair result = new RangePair();
            if (!reader.IsEmptyElement || reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case "d":
                            result.First = ReadAttributeValue(reader);
                            break;
                        case "sp":
                            result.Second = ReadAttributeValue(reader);
                            break;
                    }
                }
            }

            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Collects ds stops into Ranges in document order, which keeps the sequence of dash and
        /// space lengths. A dumy child sets IsEnabled.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.RangeList ReadCustomLineDash(XmlReader reader)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.RangeList result = new GrapeCity.Documents.Excel.Drawing.OOModels.RangeList();
            if (reader.IsEmptyElement)
            {
                if (!reader.HasAttributes)
                {
                    return result;
                }

                return result;
            }
            int depth = reader.Depth;
            bool skipRead = false;
            while (skipRead || reader.Read())
            {
                skipRead = false;
                if (reader.Depth <= depth)
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "ds":
                            // ReadDashStop returns on the ds start tag, so the loop's next Read
                            // advances to the following stop.
                            result.Ranges.Add(ReadDashStop(reader));
                            break;
                        case "dumy":
                            result.IsEnabled = reader.ReadElementContentAsBoolean();
                            skipRead = true;
                            break;
                    }
                }

                if (reader.Depth <= depth)
                {
                    break;
                }
            }

            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Reads ln. The w attribute becomes SeriesIndex as a 64-bit integer, and cap, cmpd and
        /// algn are parsed into LineCapStyle2, LineCompoundType and PenAlignment. Child elements
        /// then fill separate fields per fill type, dash kind, join kind and line end, and the
        /// extLst child goes to DataLabels through ReadExtensionList.
        /// </summary>
        public static ChartSeriesOptions3 ReadLineProperties(XmlReader reader)
        {
            ChartSeriesOptions3 result = new ChartSeriesOptions3();
            if (!reader.IsEmptyElement || reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case "w":
                            // ReadContentAsLong throws when the text is not an integer, for
                            // example w="1.5", and that exception leaves this method.
                            result.SeriesIndex = reader.ReadContentAsLong();
                            break;
                        case "cap":
                            result.Kind = (LineCapStyle2)Enum.Parse(typeof(LineCapStyle2), reader.ReadContentAsString());
                            break;
                        case "cmpd":
                            result.Mode = (LineCompoundType)Enum.Parse(typeof(LineCompoundType), reader.ReadContentAsString());
                            break;
                        case "algn":
                            result.AxisKind = (PenAlignment)Enum.Parse(typeof(PenAlignment), reader.ReadContentAsString());
                            break;
                    }
                }
            }

            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return result;
            }
            int depth = reader.Depth;
            bool skipRead = false;
            while (skipRead || reader.Read())
            {
                skipRead = false;
                if (reader.Depth <= depth)
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Each fill, dash and join kind lands in its own field, and this code does not
                    // enforce that only one of them is present. If a document holds two fill
                    // kinds, both fields are set.
                    switch (reader.LocalName)
                    {
                        case "noFill":
                            result.Title = ReadNoFill(reader);
                            break;
                        case "solidFill":
                            result.PlotArea = ReadSolidFill(reader);
                            break;
                        case "gradFill":
                            result.Legend = ReadGradientFill(reader);
                            break;
                        case "pattFill":
                            result.Axis = ReadPatternFill(reader);
                            break;
                        case "prstDash":
                            result.LineOptions = ReadPresetLineDash(reader);
                            break;
                        case "custDash":
                            result.FillOptions = ReadCustomLineDash(reader);
                            break;
                        case "round":
                            result.MarkerOptions = ReadLineRoundJoin(reader);
                            break;
                        case "bevel":
                            result.DataOptions = ReadLineBevelJoin(reader);
                            break;
                        case "miter":
                            result.BorderOptions = ReadLineMiterJoin(reader);
                            break;
                        case "headEnd":
                            // headEnd and tailEnd are read by the same method and told apart only
                            // by the field they are stored in: ValueTrackerA for the head and
                            // ValueTrackerB for the tail.
                            result.ValueTrackerA = ReadLineEnd(reader);
                            break;
                        case "tailEnd":
                            result.ValueTrackerB = ReadLineEnd(reader);
                            break;
                        case "extLst":
                            result.DataLabels = ReadExtensionList(reader);
                            break;
                    }
                }

                if (reader.Depth <= depth)
                {
                    break;
                }
            }

            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Stores cellRange in Name and spid in Title, both as unparsed strings.
        /// </summary>
        public static ShapeNameInfo ReadShapeCellRange(XmlReader reader)
        {
            ShapeNameInfo result = new ShapeNameInfo();
            if (!reader.IsEmptyElement || reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case "cellRange":
                            result.Name = reader.ReadContentAsString();
                            break;
                        case "spid":
                            result.Title = reader.ReadContentAsString();
                            break;
                    }
                }
            }

            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Stores the id attribute as a string in Description; no numeric check is made.
        /// </summary>
        public static ShapeDescription ReadShapeIdentity(XmlReader reader)
        {
            ShapeDescription result = new ShapeDescription();
            if (!reader.IsEmptyElement || reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName == "id")
                    {
                        result.Description = reader.ReadContentAsString();
                    }
                }
            }

            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Reads the top-level shape property element. bwMode is parsed into ColorMode, then each
        /// recognised child is handed to its reader and stored in its own ChartOptions3 field.
        /// Geometry comes from custGeom through ReadCustomGeometry or from prstGeom through
        /// ReadPresetGeometry, and the outline comes from ln through ReadLineProperties. Fills,
        /// effects, 3D settings and extensions come from their own readers.
        /// </summary>
        public static ChartOptions3 ReadShapeProperties2(XmlReader reader)
        {
            ChartOptions3 result = new ChartOptions3();
            if (!reader.IsEmptyElement || reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName == "bwMode")
                    {
                        result.ColorMode = (ColorMode)Enum.Parse(typeof(ColorMode), reader.ReadContentAsString());
                    }
                }
            }

            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return result;
            }
            int depth = reader.Depth;
            bool skipRead = false;
            while (skipRead || reader.Read())
            {
                skipRead = false;
                if (reader.Depth <= depth)
                {
                    break;
                }

                // Only LocalName is compared, so an element of the same name in any namespace is
                // treated alike. Unrecognised children are walked node by node, and a descendant
                // whose name matches a case is dispatched as if it were a direct child, because
                // the switch tests names, not depth.
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "xfrm":
                            result.Title = ReadTransform2D(reader);
                            break;
                        case "custGeom":
                            // custGeom and prstGeom go to different fields, so a document carrying
                            // both sets ChartModel and PlotOptions together.
                            result.ChartModel = ReadCustomGeometry(reader);
                            break;
                        case "prstGeom":
                            result.PlotOptions = ReadPresetGeometry(reader);
                            break;
                        case "noFill":
                            result.LegendOptions = ReadNoFill(reader);
                            break;
                        case "solidFill":
                            result.LineFormat = ReadSolidFill(reader);
                            break;
                        case "gradFill":
                            result.ShadowFormat = ReadGradientFill(reader);
                            break;
                        case "blipFill":
                            result.Format = ReadBlipFill(reader);
                            break;
                        case "pattFill":
                            result.GlowFormat = ReadPatternFill(reader);
                            break;
                        case "grpFill":
                            result.ReflectionFormat = ReadGroupFillMarker(reader);
                            break;
                        case "ln":
                            // ln is read into SoftEdgeFormat. ReadLineProperties consumes the
                            // whole ln subtree, including its fills, so a solidFill inside ln
                            // never reaches this switch's solidFill case.
                            result.SoftEdgeFormat = ReadLineProperties(reader);
                            break;
                        case "effectLst":
                            result.SeriesOptions = ReadEffectList(reader);
                            break;
                        case "effectDag":
                            result.StyleOptions = ReadEffectContainer(reader);
                            break;
                        case "scene3d":
                            result.ShapeObject = ReadScene3D(reader);
                            break;
                        case "sp3d":
                            result.LayoutOptions = ReadShape3D(reader);
                            break;
                        case "extLst":
                            result.AnchorOptions = ReadExtensionList(reader);
                            break;
                    }
                }

                if (reader.Depth <= depth)
                {
                    break;
                }
            }

            // The loop normally stops on the closing tag, where MoveToElement changes nothing, and
            // the caller's next Read moves on to the following sibling.
            reader.MoveToElement();
            return result;
        }
    }
}
