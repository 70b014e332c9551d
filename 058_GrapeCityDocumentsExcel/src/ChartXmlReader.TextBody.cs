/*
 * Parses chart-drawing XML from a forward-only XmlReader into OOModels objects: anchor lists,
 * anchors, AlternateContent wrappers, and text bodies with their body properties, list styles,
 * paragraphs, bullets, fonts and fills. Each reader expects the cursor on its element's start tag.
 * It copies the attributes it knows, then walks the child elements by depth and hands each known
 * name to the matching reader. When it returns, the cursor is on the element's end tag, or still
 * on the start tag for an empty or attribute-only element, so the caller's next Read moves on to
 * the following node. Unknown children are not skipped as a block: the loop keeps reading through
 * their descendants, so a known name nested inside one is still dispatched. ReadAnchors sits on
 * top: it collects anchors, unwraps AlternateContent to the anchor inside its Choice, and filters
 * each anchor through ShouldKeepAnchor.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Drawing;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using ShapeCollection = GrapeCity.Documents.Excel.Drawing.OOModels.ShapeCollection; // two imported namespaces hold this name: the one this file means
    using ShapeImageData = GrapeCity.Documents.Excel.Drawing.OOModels.ShapeImageData; // two imported namespaces hold this name: the one this file means
    using TwoCellAnchor = GrapeCity.Documents.Excel.Drawing.OOModels.TwoCellAnchor; // two imported namespaces hold this name: the one this file means

    internal partial class ChartXmlReader
    {
        /// <summary>
        /// Reads an AlternateContent element. The Choice branch is read by ReadDrawingRoot into
        /// Reference, and the Fallback branch is read by ReadShape into a ShapeWrapper in
        /// Container. On return the cursor is on the AlternateContent end tag, or still on the
        /// start tag when the element is empty.
        /// </summary>
        private static ShapeGroup2 ReadAlternateContent(XmlReader r)
        {
            ShapeGroup2 x = new ShapeGroup2();
            // An empty <AlternateContent/> gives a group with neither Reference nor Container set,
            // and the cursor does not move.
            if (r.IsEmptyElement)
            {
                return x;
            }
            int num = r.Depth;
            // flag records that a child element has been seen. After that, the top check ends the
            // loop at the closing tag. With no element children, the bottom check ends it on the
            // closing tag instead.
            bool flag = false;
            while (r.Read())
            {
                if (r.Depth <= num && flag)
                {
                    break;
                }
                if (r.NodeType == XmlNodeType.Element)
                {
                    flag = true;
                    switch (r.LocalName)
                    {
                        case "Choice":
                        {
                            // A repeated Choice overwrites the earlier one, so only the last
                            // Choice is kept.
                            x.Reference = ReadDrawingRoot(r);
                            break;
                        }
                        case "Fallback":
                        {
                            // Each Fallback gets a new ShapeWrapper, which replaces any earlier
                            // Container.
                            x.Container = new ShapeWrapper();
                            x.Container.Shape = ReadShape(r);
                            break;
                        }
                    }
                }
                if (r.Depth <= num)
                {
                    break;
                }
            }
            return x;
        }

        /// <summary>
        /// Reads one Choice branch. Its Requires attribute goes to Identifier. The children
        /// graphicFrame, twoCellAnchor, oneCellAnchor and pic go to Geometry, TwoCellAnchor,
        /// OneCellAnchor and Chart. ReadAnchors later takes the anchor found here out of the group.
        /// </summary>
        private static ShapeReference3 ReadDrawingRoot(XmlReader r)
        {
            ShapeReference3 x = new ShapeReference3();
            // An attribute-less empty element returns at once. When attributes exist, they are
            // read first and the emptiness test is repeated below.
            if (r.IsEmptyElement && !r.HasAttributes)
            {
                return x;
            }
            // Only Requires is kept; the loop steps over every other attribute.
            while (r.MoveToNextAttribute())
            {
                if (r.LocalName == "Requires")
                {
                    x.Identifier = r.ReadContentAsString();
                }
            }
            // MoveToElement brings the cursor back from the last attribute to the start tag, since
            // IsEmptyElement and Depth must be read there.
            r.MoveToElement();
            if (r.IsEmptyElement)
            {
                return x;
            }
            // num is this element's depth. Children sit at num + 1 and deeper, so the first node
            // back at num is the closing tag.
            int num = r.Depth;
            bool flag = false;
            while (flag || r.Read())
            {
                flag = false;
                // This check runs before dispatch so that the closing tag is never treated as a
                // child.
                if (r.Depth <= num)
                {
                    break;
                }
                if (r.NodeType == XmlNodeType.Element)
                {
                    switch (r.LocalName)
                    {
                        case "graphicFrame":
                        {
                            x.Geometry = ReadGraphicFrame2(r);
                            break;
                        }
                        case "twoCellAnchor":
                        {
                            x.TwoCellAnchor = ReadTwoCellAnchor(r);
                            break;
                        }
                        case "oneCellAnchor":
                        {
                            x.OneCellAnchor = ReadOneCellAnchor(r);
                            break;
                        }
                        case "pic":
                        {
                            x.Chart = ReadPicture(r);
                            break;
                        }
                    }
                }
                // This check runs again after dispatch in case a child reader left the cursor at
                // or above this element's depth. Without it, the next Read would move outside the
                // element.
                if (r.Depth <= num)
                {
                    break;
                }
            }
            r.MoveToElement();
            return x;
        }

        /// <summary>
        /// Reads a oneCellAnchor. 'from' becomes a cell marker and 'ext' an extent. sp, grpSp,
        /// graphicFrame, cxnSp, pic, AlternateContent and clientData each fill one member. Each
        /// child reader leaves the cursor on its child's end tag, and a repeated child overwrites
        /// the earlier value.
        /// </summary>
        public static OneCellAnchor ReadOneCellAnchor(XmlReader r)
        {
            OneCellAnchor x = new OneCellAnchor();
            if (r.IsEmptyElement)
            {
                return x;
            }
            int num = r.Depth;
            bool flag = false;
            // flag lets one pass run without calling Read, so the node the cursor already stands
            // on is looked at again. Only the AlternateContent case sets it.
            while (flag || r.Read())
            {
                flag = false;
                if (r.Depth <= num)
                {
                    break;
                }
                if (r.NodeType == XmlNodeType.Element)
                {
                    switch (r.LocalName)
                    {
                        // 'from' is assigned through the OneCellAnchor type itself, as x.Group,
                        // and 'ext' likewise as x.Connector.
                        case "from":
                        {
                            x.Group = ReadCellMarker(r);
                            break;
                        }
                        case "ext":
                        {
                            x.Connector = ReadExtent(r);
                            break;
                        }
                        // The casts here and in the grpSp and cxnSp cases bind to the members as
                        // AnchoredShape declares them. If OneCellAnchor hides those names, the
                        // 'from' and 'ext' values stay in separate members from these.
                        case "sp":
                        {
                            ((AnchoredShape)x).Definition = ReadShape(r);
                            break;
                        }
                        case "grpSp":
                        {
                            ((AnchoredShape)x).Group = ReadGroupShape(r);
                            break;
                        }
                        case "graphicFrame":
                        {
                            x.Geometry = ReadGraphicFrame2(r);
                            break;
                        }
                        case "cxnSp":
                        {
                            ((AnchoredShape)x).Connector = ReadConnector(r);
                            break;
                        }
                        case "pic":
                        {
                            x.Chart = ReadPicture(r);
                            break;
                        }
                        // ReadAlternateContent returns on the AlternateContent end tag, so for a
                        // non-empty element flag makes the next pass inspect that end tag instead
                        // of reading first. For an empty <AlternateContent/> the cursor is still
                        // on the start tag and flag stays false.
                        case "AlternateContent":
                        {
                            x.Grouping = ReadAlternateContent(r);
                            flag = !r.IsEmptyElement;
                            break;
                        }
                        case "clientData":
                        {
                            // clientData is read by ReadSheetPrintOptions and stored in
                            // Visibility.
                            x.Visibility = ReadSheetPrintOptions(r);
                            break;
                        }
                    }
                }
                if (r.Depth <= num)
                {
                    break;
                }
            }
            // After a normal exit the cursor is on the anchor's end tag, so the caller's next Read
            // reaches the following sibling.
            r.MoveToElement();
            return x;
        }

        /// <summary>
        /// Uses the same depth walk and AlternateContent flag handling as ReadOneCellAnchor. Here
        /// 'pos' is read by ReadOffset into x.Definition and 'ext' into x.Group, while sp and grpSp
        /// go through the AnchoredShape casts. cxnSp is assigned through x without a cast.
        /// </summary>
        public static AbsoluteAnchor ReadAbsoluteAnchor(XmlReader r)
        {
            AbsoluteAnchor x = new AbsoluteAnchor();
            if (r.IsEmptyElement)
            {
                return x;
            }
            int num = r.Depth;
            bool flag = false;
            while (flag || r.Read())
            {
                flag = false;
                if (r.Depth <= num)
                {
                    break;
                }
                if (r.NodeType == XmlNodeType.Element)
                {
                    switch (r.LocalName)
                    {
                        case "pos":
                        {
                            x.Definition = ReadOffset(r);
                            break;
                        }
                        case "ext":
                        {
                            x.Group = ReadExtent(r);
                            break;
                        }
                        case "sp":
                        {
                            ((AnchoredShape)x).Definition = ReadShape(r);
                            break;
                        }
                        case "grpSp":
                        {
                            ((AnchoredShape)x).Group = ReadGroupShape(r);
                            break;
                        }
                        case "graphicFrame":
                        {
                            x.Geometry = ReadGraphicFrame2(r);
                            break;
                        }
                        case "cxnSp":
                        {
                            x.Connector = ReadConnector(r);
                            break;
                        }
                        case "pic":
                        {
                            x.Chart = ReadPicture(r);
                            break;
                        }
                        case "AlternateContent":
                        {
                            x.Grouping = ReadAlternateContent(r);
                            flag = !r.IsEmptyElement;
                            break;
                        }
                        case "clientData":
                        {
                            x.Visibility = ReadSheetPrintOptions(r);
                            break;
                        }
                    }
                }
                if (r.Depth <= num)
                {
                    break;
                }
            }
            r.MoveToElement();
            return x;
        }

        /// <summary>
        /// Reads an anchor list into a ShapeCollection. Each twoCellAnchor, oneCellAnchor and
        /// absoluteAnchor child becomes a candidate, and an AlternateContent child is unwrapped to
        /// the anchor in its Choice. Candidates that pass ShouldKeepAnchor go to Shapes in document
        /// order; the rest are dropped.
        /// </summary>
        public static ShapeCollection ReadAnchors(XmlReader r)
        {
            ShapeCollection x = new ShapeCollection();
            if (r.IsEmptyElement && !r.HasAttributes)
            {
                return x;
            }
            if (r.IsEmptyElement)
            {
                return x;
            }
            int num = r.Depth;
            bool flag = false;
            while (flag || r.Read())
            {
                flag = false;
                if (r.Depth <= num)
                {
                    break;
                }
                if (r.NodeType == XmlNodeType.Element)
                {
                    // item is reset for each element, so an element not in the switch adds
                    // nothing.
                    AnchoredShape item = null;
                    switch (r.LocalName)
                    {
                        case "twoCellAnchor":
                        {
                            item = ReadTwoCellAnchor(r);
                            break;
                        }
                        case "oneCellAnchor":
                        {
                            item = ReadOneCellAnchor(r);
                            break;
                        }
                        case "absoluteAnchor":
                        {
                            item = ReadAbsoluteAnchor(r);
                            break;
                        }
                        case "AlternateContent":
                        {
                            // The Choice's TwoCellAnchor is preferred, and its OneCellAnchor is
                            // used only when no TwoCellAnchor was read. With no Choice, Reference
                            // is null and the ?. chain yields null.
                            ShapeGroup2 group = ReadAlternateContent(r);
                            item = group.Reference?.TwoCellAnchor;
                            if (item == null)
                            {
                                item = group.Reference?.OneCellAnchor;
                            }
                            // A found anchor keeps the whole group as its Parent, so the Fallback
                            // stays reachable from it. A group whose Choice holds neither anchor
                            // kind goes to Groups, and nothing is added to Shapes for it.
                            if (item != null)
                            {
                                item.Parent = group;
                            }
                            else
                            {
                                x.Groups.Add(group);
                            }
                            break;
                        }
                    }
                    if (item != null)
                    {
                        // Series data is computed for each anchor and passed in. A Grouping
                        // without drawable content only drops an anchor that has no series.
                        bool flag2 = ChartTypeHelper.HasSeriesData(item);
                        // continue skips both the Add and the bottom depth check. The cursor is on
                        // the dropped anchor's end tag, so the loop's Read goes on to the next
                        // sibling.
                        if (!ShouldKeepAnchor(item, flag2))
                        {
                            continue;
                        }
                        x.Shapes.Add(item);
                    }
                }
                if (r.Depth <= num)
                {
                    break;
                }
            }
            // The cursor stays on the collection's end tag for the caller.
            r.MoveToElement();
            return x;
        }

        /// <summary>
        /// Parses an XML string and returns the last twoCellAnchor found at any depth under its
        /// root. It returns null when there is none or when the root is empty.
        /// </summary>
        private static TwoCellAnchor ReadTwoCellAnchorFromString(string xml)
        {
            TwoCellAnchor result = null;
            using (XmlReader xmlReader = XmlReader.Create(new StringReader(xml)))
            {
                // On a new reader no node is current yet. For a root not named Choice or Fallback,
                // this call reads only the first node of the string and stops there, because that
                // node is already at depth 0. The returned group is discarded; only the cursor
                // move is used.
                ReadAlternateContent(xmlReader);
                // An empty root cannot hold an anchor, so null is returned at once.
                if (xmlReader.IsEmptyElement)
                {
                    return null;
                }
                int depth = xmlReader.Depth;
                bool flag = false;
                // flag turns true at the first element read. After that the loop ends on the
                // root's closing tag; with no child elements it ends when Read reaches the end of
                // input.
                while (xmlReader.Read())
                {
                    if (xmlReader.Depth <= depth && flag)
                    {
                        break;
                    }
                    if (xmlReader.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    flag = true;
                    // Each match overwrites result, so with several twoCellAnchor elements the
                    // last one is returned.
                    if (xmlReader.LocalName == "twoCellAnchor")
                    {
                        result = ReadTwoCellAnchor(xmlReader);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true when the anchor's list t.Chart.Effect.EffectBody.Color.Items holds at least
        /// one OoTransformModel. A null t, Chart, Effect, Color or Items, or an empty list, gives
        /// false.
        /// </summary>
        private static bool ContainsChartReference(AnchoredShape t)
        {
            List<OoModelBase> list = null;
            if (t != null && t.Chart != null && t.Chart.Effect != null && t.Chart.Effect.EffectBody.Color != null && t.Chart.Effect.EffectBody.Color.Items != null)
            {
                list = t.Chart.Effect.EffectBody.Color.Items;
            }
            else
            {
                return false;
            }
            foreach (OoModelBase item in list)
            {
                if (item is OoTransformModel)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Decides whether ReadAnchors keeps an anchor. It is dropped when it has no series data
        /// and its Grouping fails HasDrawableContent. It is also dropped when its graphic frame has
        /// Content.Series set but neither Binding nor Reference on that series. Example: an anchor
        /// with series data and an empty Grouping passes the first test, and is kept unless the
        /// second test applies.
        /// </summary>
        private static bool ShouldKeepAnchor(AnchoredShape t, bool hasSeriesData)
        {
            if (!hasSeriesData && t.Grouping != null && !HasDrawableContent(t.Grouping))
            {
                return false;
            }
            // Each link of Geometry.Content.Series is null-checked first, so an anchor without a
            // graphic frame or series is never dropped by this test.
            if (t.Geometry != null && t.Geometry.Content != null && t.Geometry.Content.Series != null && t.Geometry.Content.Series.Binding == null && t.Geometry.Content.Series.Reference == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads a text paragraph. pPr fills PrimaryLayer and endParaRPr fills SecondaryLayer. r,
        /// br and fld are read by ReadTextRun, ReadParagraphMarkProperties and ReadTextParagraph
        /// and appended to Items, so their order in Items matches the XML.
        /// </summary>
        public static ShapeLayers ReadParagraph(XmlReader r)
        {
            ShapeLayers x = new ShapeLayers();
            // An empty paragraph returns the new object with or without attributes. Attributes of
            // this element are never read here.
            if (r.IsEmptyElement && !r.HasAttributes)
            {
                return x;
            }
            if (r.IsEmptyElement)
            {
                return x;
            }
            int num = r.Depth;
            bool flag = false;
            while (flag || r.Read())
            {
                flag = false;
                if (r.Depth <= num)
                {
                    break;
                }
                if (r.NodeType == XmlNodeType.Element)
                {
                    switch (r.LocalName)
                    {
                        case "pPr":
                        {
                            x.PrimaryLayer = ReadParagraphProperties(r);
                            break;
                        }
                        case "r":
                        {
                            x.Items.Add(ReadTextRun(r));
                            break;
                        }
                        case "br":
                        {
                            x.Items.Add(ReadParagraphMarkProperties(r));
                            break;
                        }
                        case "fld":
                        {
                            x.Items.Add(ReadTextParagraph(r));
                            break;
                        }
                        case "endParaRPr":
                        {
                            x.SecondaryLayer = ReadRunProperties(r);
                            break;
                        }
                    }
                }
                if (r.Depth <= num)
                {
                    break;
                }
            }
            r.MoveToElement();
            return x;
        }

        /// <summary>
        /// Reads a list style. defPPr fills Layer1 and each lvlNpPr fills Layer N+1, so lvl1pPr
        /// lands in Layer2 and lvl9pPr in Layer10. extLst goes to StyleRef, and levels that are
        /// absent keep the constructor's value.
        /// </summary>
        public static ShapeStyleSet ReadListStyle(XmlReader r)
        {
            ShapeStyleSet x = new ShapeStyleSet();
            if (r.IsEmptyElement && !r.HasAttributes)
            {
                return x;
            }
            if (r.IsEmptyElement)
            {
                return x;
            }
            int num = r.Depth;
            bool flag = false;
            while (flag || r.Read())
            {
                flag = false;
                if (r.Depth <= num)
                {
                    break;
                }
                if (r.NodeType == XmlNodeType.Element)
                {
                    switch (r.LocalName)
                    {
                        case "defPPr":
                        {
                            x.Layer1 = ReadParagraphProperties(r);
                            break;
                        }
                        case "lvl1pPr":
                        {
                            x.Layer2 = ReadParagraphProperties(r);
                            break;
                        }
                        case "lvl2pPr":
                        {
                            x.Layer3 = ReadParagraphProperties(r);
                            break;
                        }
                        case "lvl3pPr":
                        {
                            x.Layer4 = ReadParagraphProperties(r);
                            break;
                        }
                        case "lvl4pPr":
                        {
                            x.Layer5 = ReadParagraphProperties(r);
                            break;
                        }
                        case "lvl5pPr":
                        {
                            x.Layer6 = ReadParagraphProperties(r);
                            break;
                        }
                        case "lvl6pPr":
                        {
                            x.Layer7 = ReadParagraphProperties(r);
                            break;
                        }
                        case "lvl7pPr":
                        {
                            x.Layer8 = ReadParagraphProperties(r);
                            break;
                        }
                        case "lvl8pPr":
                        {
                            x.Layer9 = ReadParagraphProperties(r);
                            break;
                        }
                        case "lvl9pPr":
                        {
                            x.Layer10 = ReadParagraphProperties(r);
                            break;
                        }
                        case "extLst":
                        {
                            x.StyleRef = ReadExtensionList(r);
                            break;
                        }
                    }
                }
                if (r.Depth <= num)
                {
                    break;
                }
            }
            r.MoveToElement();
            return x;
        }

        /// <summary>
        /// Attribute-only reader. fontScale goes to Maximum and lnSpcReduction to Minimum, both
        /// through ReadAttributeValue. No child elements are read.
        /// </summary>
        public static PlotLimits ReadNormAutofit(XmlReader r)
        {
            PlotLimits x = new PlotLimits();
            if (r.IsEmptyElement && !r.HasAttributes)
            {
                return x;
            }
            while (r.MoveToNextAttribute())
            {
                string localName = r.LocalName;
                switch (localName)
                {
                    case "fontScale":
                    {
                        x.Maximum = ReadAttributeValue(r);
                        break;
                    }
                    case "lnSpcReduction":
                    {
                        x.Minimum = ReadAttributeValue(r);
                        break;
                    }
                }
            }
            // The cursor goes back to the start tag, and the caller's Read continues from there.
            r.MoveToElement();
            return x;
        }

        /// <summary>
        /// Marker element: only its presence matters, so a new object is returned without reading
        /// attributes or moving the cursor.
        /// </summary>
        public static SimpleCloneable ReadSpAutoFit(XmlReader r)
        {
            SimpleCloneable x = new SimpleCloneable();
            return x;
        }

        /// <summary>
        /// Marker element handled like spAutoFit: a new object, with the cursor left where it is.
        /// </summary>
        public static OtherCloneable ReadNoAutofit(XmlReader r)
        {
            OtherCloneable x = new OtherCloneable();
            return x;
        }

        /// <summary>
        /// Reads bodyPr: attributes first, then child elements, each copied into a
        /// ShapeTextProperties member. Member names do not follow attribute names; for example
        /// spcFirstLastPara goes to AutoSize, anchorCtr to Italic and upright to SmallCaps. The
        /// switch is the only record of which attribute lands where.
        /// </summary>
        public static ShapeTextProperties ReadBodyProperties(XmlReader r)
        {
            ShapeTextProperties x = new ShapeTextProperties();
            if (r.IsEmptyElement && !r.HasAttributes)
            {
                return x;
            }
            while (r.MoveToNextAttribute())
            {
                string localName = r.LocalName;
                switch (localName)
                {
                    case "rot":
                    {
                        // rot, the four insets, numCol and spcCol use ReadContentAsInt, which
                        // throws on text that is not an integer. lIns="91440", for example, stores
                        // 91440 with no unit conversion.
                        x.Rotation = r.ReadContentAsInt();
                        break;
                    }
                    case "spcFirstLastPara":
                    {
                        // ReadContentAsBoolean accepts the XML Schema forms true, false, 1 and 0.
                        x.AutoSize = r.ReadContentAsBoolean();
                        break;
                    }
                    case "vertOverflow":
                    {
                        // Enum.Parse matches the text against member names case-sensitively and
                        // throws ArgumentException when no member has that name. vertOverflow
                        // fills HorizontalOverflow and horzOverflow fills VerticalOverflow.
                        x.HorizontalOverflow = (TextOverflowMode)Enum.Parse(typeof(TextOverflowMode), r.ReadContentAsString());
                        break;
                    }
                    case "horzOverflow":
                    {
                        x.VerticalOverflow = (TextClipMode)Enum.Parse(typeof(TextClipMode), r.ReadContentAsString());
                        break;
                    }
                    case "vert":
                    {
                        // vert is parsed as TextDirection2 and stored in HorizontalAlignment; wrap
                        // below goes to Capitalization.
                        x.HorizontalAlignment = (Drawing.OOModels.TextDirection2)Enum.Parse(typeof(Drawing.OOModels.TextDirection2), r.ReadContentAsString());
                        break;
                    }
                    case "wrap":
                    {
                        x.Capitalization = (TextWrapMode)Enum.Parse(typeof(TextWrapMode), r.ReadContentAsString());
                        break;
                    }
                    case "lIns":
                    {
                        x.LeftInset = r.ReadContentAsInt();
                        break;
                    }
                    case "tIns":
                    {
                        x.TopInset = r.ReadContentAsInt();
                        break;
                    }
                    case "rIns":
                    {
                        x.RightInset = r.ReadContentAsInt();
                        break;
                    }
                    case "bIns":
                    {
                        x.BottomInset = r.ReadContentAsInt();
                        break;
                    }
                    case "numCol":
                    {
                        x.Columns = r.ReadContentAsInt();
                        break;
                    }
                    case "spcCol":
                    {
                        x.ColumnSpacing = r.ReadContentAsInt();
                        break;
                    }
                    case "rtlCol":
                    {
                        x.Rtl = r.ReadContentAsBoolean();
                        break;
                    }
                    case "fromWordArt":
                    {
                        x.Kerning = r.ReadContentAsBoolean();
                        break;
                    }
                    case "anchor":
                    {
                        x.Anchor = (VerticalAnchor2)Enum.Parse(typeof(VerticalAnchor2), r.ReadContentAsString());
                        break;
                    }
                    case "anchorCtr":
                    {
                        x.Italic = r.ReadContentAsBoolean();
                        break;
                    }
                    case "forceAA":
                    {
                        x.Strikethrough = r.ReadContentAsBoolean();
                        break;
                    }
                    case "upright":
                    {
                        x.SmallCaps = r.ReadContentAsBoolean();
                        break;
                    }
                    case "compatLnSpc":
                    {
                        x.Superscript = r.ReadContentAsBoolean();
                        break;
                    }
                }
            }
            r.MoveToElement();
            // An empty <bodyPr .../> can return only after its attributes have been read;
            // otherwise its children are read below.
            if (r.IsEmptyElement)
            {
                return x;
            }
            int num = r.Depth;
            bool flag = false;
            while (flag || r.Read())
            {
                flag = false;
                if (r.Depth <= num)
                {
                    break;
                }
                if (r.NodeType == XmlNodeType.Element)
                {
                    switch (r.LocalName)
                    {
                        case "prstTxWarp":
                        {
                            x.ShapeStyle = ReadPresetTextWarp(r);
                            break;
                        }
                        // noAutofit, normAutofit and spAutoFit each have their own member (Fill,
                        // Line, Effects), so if more than one appears, all of them are kept.
                        case "noAutofit":
                        {
                            x.Fill = ReadNoAutofit(r);
                            break;
                        }
                        case "normAutofit":
                        {
                            x.Line = ReadNormAutofit(r);
                            break;
                        }
                        case "spAutoFit":
                        {
                            x.Effects = ReadSpAutoFit(r);
                            break;
                        }
                        case "scene3d":
                        {
                            // scene3d goes to Geometry, sp3d to Transform, flatTx to Text through
                            // ReadPoint3D2, and extLst to Layout.
                            x.Geometry = ReadScene3D(r);
                            break;
                        }
                        case "sp3d":
                        {
                            x.Transform = ReadShape3D(r);
                            break;
                        }
                        case "flatTx":
                        {
                            x.Text = ReadPoint3D2(r);
                            break;
                        }
                        case "extLst":
                        {
                            x.Layout = ReadExtensionList(r);
                            break;
                        }
                    }
                }
                if (r.Depth <= num)
                {
                    break;
                }
            }
            r.MoveToElement();
            return x;
        }

        /// <summary>
        /// Reads a text body. bodyPr goes to Shape through ReadBodyProperties and lstStyle to
        /// Binding through ReadListStyle. Each p is appended to Items through ReadParagraph, in
        /// document order.
        /// </summary>
        public static ShapeContainer ReadTextBody2(XmlReader r)
        {
            ShapeContainer x = new ShapeContainer();
            if (r.IsEmptyElement && !r.HasAttributes)
            {
                return x;
            }
            if (r.IsEmptyElement)
            {
                return x;
            }
            int num = r.Depth;
            bool flag = false;
            while (flag || r.Read())
            {
                flag = false;
                if (r.Depth <= num)
                {
                    break;
                }
                if (r.NodeType == XmlNodeType.Element)
                {
                    switch (r.LocalName)
                    {
                        case "bodyPr":
                        {
                            x.Shape = ReadBodyProperties(r);
                            break;
                        }
                        case "lstStyle":
                        {
                            x.Binding = ReadListStyle(r);
                            break;
                        }
                        case "p":
                        {
                            x.Items.Add(ReadParagraph(r));
                            break;
                        }
                    }
                }
                if (r.Depth <= num)
                {
                    break;
                }
            }
            r.MoveToElement();
            return x;
        }

        /// <summary>
        /// Marker element: a new object is returned and the cursor is not moved.
        /// </summary>
        public static ShapeOutlineOptions ReadBulletNone(XmlReader r)
        {
            ShapeOutlineOptions x = new ShapeOutlineOptions();
            return x;
        }

        /// <summary>
        /// Marker element: a new object is returned and the cursor is not moved.
        /// </summary>
        public static ShapeEffectOptions2 ReadBulletFontNone(XmlReader r)
        {
            ShapeEffectOptions2 x = new ShapeEffectOptions2();
            return x;
        }

        /// <summary>
        /// Reads the val attribute into Value through ReadAttributeValue. Other attributes are
        /// ignored, and without val, Value keeps its default.
        /// </summary>
        public static FlaggedEvfValue ReadBoolValue2(XmlReader r)
        {
            FlaggedEvfValue x = new FlaggedEvfValue();
            if (r.IsEmptyElement && !r.HasAttributes)
            {
                return x;
            }
            while (r.MoveToNextAttribute())
            {
                if (r.LocalName == "val")
                {
                    x.Value = ReadAttributeValue(r);
                }
            }
            r.MoveToElement();
            return x;
        }

        /// <summary>
        /// val is parsed with ReadContentAsInt into Number, and text that is not an integer throws.
        /// Without val, Number keeps its default.
        /// </summary>
        public static FlaggedIntValue ReadIntValue3(XmlReader r)
        {
            FlaggedIntValue x = new FlaggedIntValue();
            if (r.IsEmptyElement && !r.HasAttributes)
            {
                return x;
            }
            while (r.MoveToNextAttribute())
            {
                if (r.LocalName == "val")
                {
                    x.Number = r.ReadContentAsInt();
                }
            }
            r.MoveToElement();
            return x;
        }

        /// <summary>
        /// Marker element: a new object is returned and the cursor is not moved.
        /// </summary>
        public static ShapeMargins ReadBulletColorNone(XmlReader r)
        {
            ShapeMargins x = new ShapeMargins();
            return x;
        }

        /// <summary>
        /// type is parsed by Enum.Parse into LineStyle and startAt as an int into Weight. A type
        /// text that names no AutoNumberScheme member throws; startAt="3" stores 3.
        /// </summary>
        public static ShapeLine2 ReadAutoNumber(XmlReader r)
        {
            ShapeLine2 x = new ShapeLine2();
            if (r.IsEmptyElement && !r.HasAttributes)
            {
                return x;
            }
            while (r.MoveToNextAttribute())
            {
                string localName = r.LocalName;
                switch (localName)
                {
                    case "type":
                    {
                        x.LineStyle = (AutoNumberScheme)Enum.Parse(typeof(AutoNumberScheme), r.ReadContentAsString());
                        break;
                    }
                    case "startAt":
                    {
                        x.Weight = r.ReadContentAsInt();
                        break;
                    }
                }
            }
            r.MoveToElement();
            return x;
        }

        /// <summary>
        /// The char attribute text is stored as it is in AlternativeText.
        /// </summary>
        public static ShapeAltText2 ReadBulletChar(XmlReader r)
        {
            ShapeAltText2 x = new ShapeAltText2();
            if (r.IsEmptyElement && !r.HasAttributes)
            {
                return x;
            }
            while (r.MoveToNextAttribute())
            {
                if (r.LocalName == "char")
                {
                    x.AlternativeText = r.ReadContentAsString();
                }
            }
            r.MoveToElement();
            return x;
        }

        /// <summary>
        /// Reads only blip elements, each into Border. Because the loop walks all descendants, a
        /// blip nested at any depth inside is read too, and the last one wins.
        /// </summary>
        public static ShapeBorder ReadBlipFill2(XmlReader r)
        {
            ShapeBorder x = new ShapeBorder();
            if (r.IsEmptyElement && !r.HasAttributes)
            {
                return x;
            }
            if (r.IsEmptyElement)
            {
                return x;
            }
            int num = r.Depth;
            bool flag = false;
            while (flag || r.Read())
            {
                flag = false;
                if (r.Depth <= num)
                {
                    break;
                }
                if (r.NodeType == XmlNodeType.Element && r.LocalName == "blip")
                {
                    x.Border = ReadBlip(r);
                }
                if (r.Depth <= num)
                {
                    break;
                }
            }
            r.MoveToElement();
            return x;
        }

        /// <summary>
        /// Marker element: a new object is returned and the cursor is not moved.
        /// </summary>
        public static ShapeShadow ReadBulletSizeNone(XmlReader r)
        {
            ShapeShadow x = new ShapeShadow();
            return x;
        }

        /// <summary>
        /// Reads a font element's attributes into a ShapeImageData.
        /// </summary>
        public static ShapeImageData ReadTextFont(XmlReader r)
        {
            ShapeImageData x = new ShapeImageData();
            if (r.IsEmptyElement && !r.HasAttributes)
            {
                return x;
            }
            while (r.MoveToNextAttribute())
            {
                string localName = r.LocalName;
                switch (localName)
                {
                    case "typeface":
                    {
                        // typeface is stored as text in ImageName.
                        x.ImageName = r.ReadContentAsString();
                        break;
                    }
                    case "panose":
                    {
                        // panose is kept as the UTF-8 bytes of its attribute text, not decoded, so
                        // an ASCII value of n characters gives n bytes.
                        x.ImageBytes = Encoding.UTF8.GetBytes(r.ReadContentAsString());
                        break;
                    }
                    case "pitchFamily":
                    {
                        // sbyte.Parse throws OverflowException outside -128..127, so "128" fails
                        // while "0" stores 0; charset below is parsed the same way into Level.
                        x.Compression = sbyte.Parse(r.ReadContentAsString());
                        break;
                    }
                    case "charset":
                    {
                        x.Level = sbyte.Parse(r.ReadContentAsString());
                        break;
                    }
                }
            }
            r.MoveToElement();
            return x;
        }

        /// <summary>
        /// Marker element: a new object is returned and the cursor is not moved.
        /// </summary>
        public static ShapeGlow ReadTabStopsNone(XmlReader r)
        {
            ShapeGlow x = new ShapeGlow();
            return x;
        }

        /// <summary>
        /// Marker element: a new object is returned and the cursor is not moved.
        /// </summary>
        public static ShapeReflection ReadEffectListNone(XmlReader r)
        {
            ShapeReflection x = new ShapeReflection();
            return x;
        }

        /// <summary>
        /// Reads a fill group. noFill, solidFill, gradFill, blipFill, pattFill and grpFill each go
        /// to their own member: Font, Color, Highlight, Spacing, Outline and Shadow. Repeating a
        /// kind overwrites that member.
        /// </summary>
        public static ShapeRunFormatting ReadFillProperties2(XmlReader r)
        {
            ShapeRunFormatting x = new ShapeRunFormatting();
            if (r.IsEmptyElement && !r.HasAttributes)
            {
                return x;
            }
            if (r.IsEmptyElement)
            {
                return x;
            }
            int num = r.Depth;
            bool flag = false;
            while (flag || r.Read())
            {
                flag = false;
                if (r.Depth <= num)
                {
                    break;
                }
                if (r.NodeType == XmlNodeType.Element)
                {
                    switch (r.LocalName)
                    {
                        case "noFill":
                        {
                            x.Font = ReadNoFill(r);
                            break;
                        }
                        case "solidFill":
                        {
                            x.Color = ReadSolidFill(r);
                            break;
                        }
                        case "gradFill":
                        {
                            x.Highlight = ReadGradientFill(r);
                            break;
                        }
                        case "blipFill":
                        {
                            // blipFill here goes through ReadBlipFill, not ReadBlipFill2.
                            x.Spacing = ReadBlipFill(r);
                            break;
                        }
                        case "pattFill":
                        {
                            x.Outline = ReadPatternFill(r);
                            break;
                        }
                        case "grpFill":
                        {
                            x.Shadow = ReadGroupFillMarker(r);
                            break;
                        }
                    }
                }
                if (r.Depth <= num)
                {
                    break;
                }
            }
            r.MoveToElement();
            return x;
        }
    }
}
