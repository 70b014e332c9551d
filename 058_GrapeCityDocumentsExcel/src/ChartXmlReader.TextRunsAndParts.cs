/*
 * Parses DrawingML text markup from chart and drawing XML into model objects: run properties,
 * paragraph properties, line spacing, tab lists, paragraphs and runs. It also loads drawing parts
 * and chart user-shape parts and links their relationships to the parsed shapes. The element
 * readers share one pattern: read any attributes, move back to the element, then walk child
 * elements until the reader comes back up to the element's own depth. They return with the reader
 * on the element itself or on its closing tag, so the caller's next Read reaches the following
 * sibling. Loading runs in two passes: the part's XML is first parsed into shapes, and its
 * relationships are then matched to those shapes by relationship id, filling in chart models,
 * image bytes and hyperlink targets. Chart parts resolve their own style, color, user-shape and
 * image relationships in the same way.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Drawing;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using ShapeCollection = GrapeCity.Documents.Excel.Drawing.OOModels.ShapeCollection; // two imported namespaces hold this name: the one this file means

    internal partial class ChartXmlReader
    {
        /// <summary>
        /// Reads a run-properties element into a DrawingObjectOptions. Attributes are stored first,
        /// then child elements, each under the property its case names. A child that repeats
        /// overwrites the earlier value, so the last one wins. The reader must be positioned on the
        /// element's start tag when this is called.
        /// </summary>
        public static DrawingObjectOptions ReadRunProperties(XmlReader reader)
        {
            DrawingObjectOptions properties = new DrawingObjectOptions();
            // An empty element with no attributes carries nothing, so the default options are
            // returned with the reader still on that element.
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return properties;
            }
            // Each attribute is converted according to its target property's type.
            // ReadContentAsBoolean and ReadContentAsInt throw on text they cannot convert, and
            // that exception ends the whole read. Attributes not listed here are skipped.
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "kumimoji":
                        properties.Visible = reader.ReadContentAsBoolean();
                        break;

                    case "lang":
                        properties.Title = reader.ReadContentAsString();
                        break;

                    case "altLang":
                        properties.Description = reader.ReadContentAsString();
                        break;

                    case "sz":
                        properties.ZOrder = reader.ReadContentAsInt();
                        break;

                    case "b":
                        properties.Locked = reader.ReadContentAsBoolean();
                        break;

                    case "i":
                        properties.Hidden = reader.ReadContentAsBoolean();
                        break;

                    case "u":
                        // Enum.Parse matches the attribute text case-sensitively against the enum
                        // member names and throws ArgumentException when the value has no matching
                        // member.
                        properties.Transform = (UnderlineStyle) Enum.Parse(typeof(UnderlineStyle), reader.ReadContentAsString());
                        break;

                    case "strike":
                        properties.Crop = (StrikeStyle) Enum.Parse(typeof(StrikeStyle), reader.ReadContentAsString());
                        break;

                    case "kern":
                        properties.Rotation = new int?(reader.ReadContentAsInt());
                        break;

                    case "cap":
                        properties.Alignment = (CapsStyle) Enum.Parse(typeof(CapsStyle), reader.ReadContentAsString());
                        break;

                    case "spc":
                        properties.Margin = new int?(reader.ReadContentAsInt());
                        break;

                    case "normalizeH":
                        properties.Bordered = reader.ReadContentAsBoolean();
                        break;

                    case "baseline":
                        // The baseline value is handed to ReadAttributeValue and is not parsed to
                        // a number here.
                        properties.Data = ReadAttributeValue(reader);
                        break;

                    case "noProof":
                        properties.Selected = reader.ReadContentAsBoolean();
                        break;

                    case "dirty":
                        properties.Enabled = reader.ReadContentAsBoolean();
                        break;

                    case "err":
                        properties.Printable = reader.ReadContentAsBoolean();
                        break;

                    case "smtClean":
                        properties.Resizable = reader.ReadContentAsBoolean();
                        break;

                    case "smtId":
                        // uint.Parse throws on a negative, non-numeric or out-of-range value, for
                        // example "-1".
                        properties.Version = uint.Parse(reader.ReadContentAsString());
                        break;

                    case "bmk":
                        properties.Tag = reader.ReadContentAsString();
                        break;
                }
            }
            // The reader is still on the last attribute. Moving back to the element is needed so
            // that IsEmptyElement and Depth below describe the element and not an attribute node.
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return properties;
            }
            // The start tag's depth marks where this element ends. The flag is set when a step has
            // already advanced the reader, so that the loop skips its own Read and does not jump
            // over a node.
            int depth = reader.Depth;
            bool flag = false;
            while (flag || reader.Read())
            {
                flag = false;
                // Reaching this depth again means the reader is on this element's closing tag,
                // which ends its content.
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        // ln and uLn are both parsed by ReadLineProperties but are kept in
                        // separate properties, ParentLink and SourceLink.
                        case "ln":
                            properties.ParentLink = ReadLineProperties(reader);
                            break;

                        case "noFill":
                            properties.FillFormat = ReadNoFill(reader);
                            break;

                        case "solidFill":
                            properties.LineFormat = ReadSolidFill(reader);
                            break;

                        case "gradFill":
                            properties.EffectFormat = ReadGradientFill(reader);
                            break;

                        case "blipFill":
                            properties.Format = ReadBlipFill(reader);
                            break;

                        case "pattFill":
                            properties.TextFormat = ReadPatternFill(reader);
                            break;

                        case "grpFill":
                            properties.TextBodyFormat = ReadGroupFillMarker(reader);
                            break;

                        case "effectLst":
                            properties.HyperlinkInfo = ReadEffectList(reader);
                            break;

                        case "effectDag":
                            properties.AlternativeInfo = ReadEffectContainer(reader);
                            break;

                        case "highlight":
                            properties.Size = ReadColorChoice(reader);
                            break;

                        case "uLnTx":
                            properties.GlowInfo = ReadTabStopsNone(reader);
                            break;

                        case "uLn":
                            properties.SourceLink = ReadLineProperties(reader);
                            break;

                        case "uFillTx":
                            properties.ReflectionInfo = ReadEffectListNone(reader);
                            break;

                        case "uFill":
                            properties.RunFormatting = ReadFillProperties2(reader);
                            break;

                        // latin, ea, cs and sym are all read as text fonts into four separate
                        // slots, so each script keeps its own font.
                        case "latin":
                            properties.PrimaryImage = ReadTextFont(reader);
                            break;

                        case "ea":
                            properties.SecondaryImage = ReadTextFont(reader);
                            break;

                        case "cs":
                            properties.TertiaryImage = ReadTextFont(reader);
                            break;

                        case "sym":
                            properties.QuaternaryImage = ReadTextFont(reader);
                            break;

                        case "hlinkClick":
                            properties.LeftAnchor = ReadHyperlink(reader);
                            break;

                        case "hlinkMouseOver":
                            properties.RightAnchor = ReadHyperlink(reader);
                            break;

                        case "extLst":
                            properties.Placement = ReadExtensionList(reader);
                            break;
                    }
                }
                // A child reader may already have moved the reader onto this element's closing
                // tag. Checking again here stops the loop before the next Read would step past it
                // into the caller's content.
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            // When the loop ends, the reader rests on the closing tag, and this call leaves it
            // there. Callers then continue from the node that follows it.
            reader.MoveToElement();
            return properties;
        }

        /// <summary>
        /// Reads only the val attribute as the spacing percentage and ignores any child content.
        /// The value goes through ReadAttributeValue into Payload, and a repeated val overwrites
        /// the earlier one.
        /// </summary>
        public static ShapeDataHolder ReadSpacingPercent(XmlReader reader)
        {
            ShapeDataHolder holder = new ShapeDataHolder();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return holder;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    holder.Payload = ReadAttributeValue(reader);
                }
            }
            reader.MoveToElement();
            return holder;
        }

        /// <summary>
        /// Reads the val attribute as an int into Index. Text that is not an integer makes
        /// ReadContentAsInt throw.
        /// </summary>
        public static ShapeIndex2 ReadSpacingPoints(XmlReader reader)
        {
            ShapeIndex2 index = new ShapeIndex2();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return index;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    index.Index = reader.ReadContentAsInt();
                }
            }
            reader.MoveToElement();
            return index;
        }

        /// <summary>
        /// Reads a single tab stop: pos is stored as Level and algn as Format. An algn value that
        /// names no TabAlignment member throws.
        /// </summary>
        public static ListLevelItem ReadTabStop(XmlReader reader)
        {
            ListLevelItem item = new ListLevelItem();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return item;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "pos":
                        item.Level = reader.ReadContentAsInt();
                        break;

                    case "algn":
                        item.Format = (TabAlignment) Enum.Parse(typeof(TabAlignment), reader.ReadContentAsString());
                        break;
                }
            }
            reader.MoveToElement();
            return item;
        }

        /// <summary>
        /// Collects tab stops in document order, and each tab element appends one ListLevelItem.
        /// The collection has no attributes to read, so only children are walked.
        /// </summary>
        public static ListLevelCollection ReadTabList(XmlReader reader)
        {
            ListLevelCollection collection = new ListLevelCollection();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return collection;
            }
            // An empty tag that still has attributes gets past the first check, but it has no
            // children to walk, so it is skipped here.
            if (!reader.IsEmptyElement)
            {
                int depth = reader.Depth;
                bool flag = false;
                while (flag || reader.Read())
                {
                    flag = false;
                    if (reader.Depth <= depth)
                    {
                        break;
                    }
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.LocalName)
                        {
                            case "tab":
                                collection.Levels.Add(ReadTabStop(reader));
                                break;

                            case "dumy":
                                // ReadElementContentAsBoolean reads the element's text and leaves
                                // the reader on the node after its end tag. The flag then makes
                                // the next iteration look at that node without calling Read again.
                                collection.IsSet = reader.ReadElementContentAsBoolean();
                                flag = true;
                                break;
                        }
                    }
                    if (reader.Depth <= depth)
                    {
                        break;
                    }
                }
                reader.MoveToElement();
            }
            return collection;
        }

        /// <summary>
        /// Only an rPr child is used; all other children are passed over by the loop. If several
        /// rPr children appear, the last one read becomes Options.
        /// </summary>
        public static ShapeTextBody ReadParagraphMarkProperties(XmlReader reader)
        {
            ShapeTextBody body = new ShapeTextBody();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return body;
            }
            if (!reader.IsEmptyElement)
            {
                int depth = reader.Depth;
                bool flag = false;
                while (flag || reader.Read())
                {
                    flag = false;
                    if (reader.Depth <= depth)
                    {
                        break;
                    }
                    if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "rPr"))
                    {
                        body.Options = ReadRunProperties(reader);
                    }
                    if (reader.Depth <= depth)
                    {
                        break;
                    }
                }
                reader.MoveToElement();
            }
            return body;
        }

        /// <summary>
        /// Line spacing holds either a percentage (spcPct) or points (spcPts) child. If both are
        /// present, each is stored in its own property.
        /// </summary>
        public static ShapeGeometryInfo ReadLineSpacing(XmlReader reader)
        {
            ShapeGeometryInfo spacing = new ShapeGeometryInfo();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return spacing;
            }
            if (!reader.IsEmptyElement)
            {
                int depth = reader.Depth;
                bool flag = false;
                while (flag || reader.Read())
                {
                    flag = false;
                    if (reader.Depth <= depth)
                    {
                        break;
                    }
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.LocalName)
                        {
                            case "spcPct":
                                spacing.Geometry = ReadSpacingPercent(reader);
                                break;

                            case "spcPts":
                                spacing.Index = ReadSpacingPoints(reader);
                                break;
                        }
                    }
                    if (reader.Depth <= depth)
                    {
                        break;
                    }
                }
                reader.MoveToElement();
            }
            return spacing;
        }

        /// <summary>
        /// Reads paragraph properties: attributes first, then child elements such as spacing,
        /// bullet settings, the tab list, default run properties and extensions. As in
        /// ReadRunProperties, a repeated child overwrites the earlier one.
        /// </summary>
        public static ChartElementOptions ReadParagraphProperties(XmlReader reader)
        {
            ChartElementOptions properties = new ChartElementOptions();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return properties;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "marL":
                        properties.Count = new int?(reader.ReadContentAsInt());
                        break;

                    case "marR":
                        properties.Width = reader.ReadContentAsInt();
                        break;

                    case "lvl":
                        properties.Height = reader.ReadContentAsInt();
                        break;

                    case "indent":
                        properties.Offset = new int?(reader.ReadContentAsInt());
                        break;

                    case "algn":
                        // The parsed alignment is wrapped in a nullable, so Kind stays null
                        // whenever the algn attribute is absent.
                        properties.Kind = new ParagraphAlignment2?((ParagraphAlignment2) Enum.Parse(typeof(ParagraphAlignment2), reader.ReadContentAsString()));
                        break;

                    case "defTabSz":
                        properties.Depth = reader.ReadContentAsInt();
                        break;

                    case "rtl":
                        properties.Visible = reader.ReadContentAsBoolean();
                        break;

                    case "eaLnBrk":
                        properties.Enabled = reader.ReadContentAsBoolean();
                        break;

                    case "fontAlgn":
                        properties.Mode = (FontBaseline) Enum.Parse(typeof(FontBaseline), reader.ReadContentAsString());
                        break;

                    case "latinLnBrk":
                        properties.Locked = reader.ReadContentAsBoolean();
                        break;

                    case "hangingPunct":
                        properties.IsDefault = reader.ReadContentAsBoolean();
                        break;
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return properties;
            }
            int depth = reader.Depth;
            bool flag = false;
            while (flag || reader.Read())
            {
                flag = false;
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        // lnSpc, spcBef and spcAft share the same reader and fill Primary,
                        // Secondary and Tertiary respectively.
                        case "lnSpc":
                            properties.Primary = ReadLineSpacing(reader);
                            break;

                        case "spcBef":
                            properties.Secondary = ReadLineSpacing(reader);
                            break;

                        case "spcAft":
                            properties.Tertiary = ReadLineSpacing(reader);
                            break;

                        case "buClrTx":
                            properties.Cap = ReadBulletNone(reader);
                            break;

                        case "buClr":
                            properties.Size = ReadColorChoice(reader);
                            break;

                        case "buSzTx":
                            properties.Effects = ReadBulletFontNone(reader);
                            break;

                        case "buSzPct":
                            properties.Paint = ReadBoolValue2(reader);
                            break;

                        case "buSzPts":
                            properties.Stroke = ReadIntValue3(reader);
                            break;

                        case "buFontTx":
                            properties.Fill = ReadBulletColorNone(reader);
                            break;

                        case "buFont":
                            properties.Symbol = ReadTextFont(reader);
                            break;

                        case "buNone":
                            properties.Marker = ReadBulletSizeNone(reader);
                            break;

                        case "buAutoNum":
                            properties.LineSettings = ReadAutoNumber(reader);
                            break;

                        case "buChar":
                            properties.Label = ReadBulletChar(reader);
                            break;

                        case "buBlip":
                            properties.Caption = ReadBlipFill2(reader);
                            break;

                        case "tabLst":
                            properties.Options = ReadTabList(reader);
                            break;

                        case "defRPr":
                            properties.Target = ReadRunProperties(reader);
                            break;

                        case "extLst":
                            properties.Source = ReadExtensionList(reader);
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return properties;
        }

        /// <summary>
        /// Reads the id and type attributes into Label and Description, then walks the rPr, pPr and
        /// t children. A t element sets Name to its text.
        /// </summary>
        public static ChartSeriesData ReadTextParagraph(XmlReader reader)
        {
            ChartSeriesData data = new ChartSeriesData();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return data;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "id":
                        data.Label = reader.ReadContentAsString();
                        break;

                    case "type":
                        data.Description = reader.ReadContentAsString();
                        break;
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return data;
            }
            int depth = reader.Depth;
            bool flag = false;
            while (flag || reader.Read())
            {
                flag = false;
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "rPr":
                            data.Options = ReadRunProperties(reader);
                            break;

                        case "pPr":
                            data.ChartOptions = ReadParagraphProperties(reader);
                            break;

                        // The reader ends up past the t element's end tag, which may be this
                        // element's closing tag. The flag stops the next iteration from calling
                        // Read, and the depth check after the switch then ends the loop.
                        case "t":
                            data.Name = reader.ReadElementContentAsString();
                            flag = true;
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return data;
        }

        /// <summary>
        /// Reads a run's properties and text. Example: for a run at depth d holding an empty rPr
        /// and a t with text "Hi", Read moves to rPr at depth d+1, which is parsed and left in
        /// place. The next Read moves to t, whose text "Hi" becomes Name. That leaves the reader on
        /// the run's closing tag at depth d, so the second depth check ends the loop.
        /// </summary>
        public static DrawingNamedOptions ReadTextRun(XmlReader reader)
        {
            DrawingNamedOptions run = new DrawingNamedOptions();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return run;
            }
            if (!reader.IsEmptyElement)
            {
                int depth = reader.Depth;
                bool flag = false;
                while (flag || reader.Read())
                {
                    flag = false;
                    if (reader.Depth <= depth)
                    {
                        break;
                    }
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.LocalName)
                        {
                            case "rPr":
                                run.Options = ReadRunProperties(reader);
                                break;

                            case "t":
                                run.Name = reader.ReadElementContentAsString();
                                flag = true;
                                break;
                        }
                    }
                    if (reader.Depth <= depth)
                    {
                        break;
                    }
                }
                reader.MoveToElement();
            }
            return run;
        }

        /// <summary>
        /// Parses a worksheet's drawing part into the worksheet's drawing collection, then resolves
        /// the part's relationships against the shapes now in ShapeItems.
        /// </summary>
        internal static void LoadDrawingPart(IPackageEntry entry, Worksheet3 worksheet, IPackageArchive archive)
        {
            DrawingChangeNotifier notifier = worksheet.DrawingObjects as DrawingChangeNotifier;
            using (XmlReader reader = XmlReader.Create(entry.OpenStream()))
            {
                reader.MoveToContent();
                ShapeCollection collection = ReadAnchors(reader);
                // The group list is replaced as a whole, while the shapes are appended one by one
                // to the existing ShapeItems collection.
                notifier.ChartItems = collection.Groups;
                foreach (AnchoredShape shape in collection.Shapes)
                {
                    notifier.ShapeItems.Add(shape);
                }
            }
            // This runs after the reader has been disposed and all shapes have been added. Charts
            // and images are matched by relationship id, so every shape must already exist at this
            // point.
            ApplyRelationships(entry, archive, notifier.ShapeItems);
        }

        /// <summary>
        /// Reads a chart's user-shapes part. Sized segments and then range segments are copied both
        /// into the returned RichText and into a flat list used for relationship matching.
        /// </summary>
        internal static RichText ReadChartUserShapes(IPackageEntry entry, IPackageArchive archive)
        {
            RichText richText = new RichText();
            richText.Runs = new SegmentCollection();
            List<AnchoredShape> list = new List<AnchoredShape>();
            using (XmlReader reader = XmlReader.Create(entry.OpenStream()))
            {
                reader.MoveToContent();
                SegmentCollection segments = ReadDrawingAnchors(reader);
                foreach (SizedSegment sizedSegment in segments.SizedSegments)
                {
                    list.Add(sizedSegment);
                    richText.Runs.SizedSegments.Add(sizedSegment);
                }
                foreach (RangeSegment rangeSegment in segments.RangeSegments)
                {
                    list.Add(rangeSegment);
                    richText.Runs.RangeSegments.Add(rangeSegment);
                }
            }
            ApplyRelationships(entry, archive, list);
            // When the part holds no anchors at all, null is returned instead of an empty
            // RichText, so callers must expect null.
            return ((list.Count <= 0) ? null : richText);
        }

        /// <summary>
        /// Resolves one part's relationships against a list of shapes. Hyperlinks set captions,
        /// chart and chartEx types fill chart bindings, and image types fill image data. Both the
        /// transitional and the strict Open XML relationship type names are handled.
        /// </summary>
        private static void ApplyRelationships(IPackageEntry entry, IPackageArchive archive, IList<AnchoredShape> shapes)
        {
            IList<Relationship> list = XmlHelper.GetRelationships(archive, entry);
            // A part with no relationships needs no further work.
            if (list == null)
            {
                return;
            }
            string partName = entry.Name;
            string fileName;
            // The folder of the source part is the base used to resolve each relative target. A
            // part name without a separator has no folder, so nothing is resolved.
            int index = XmlHelper.FindLastSeparator(partName, out fileName);
            if (index == -1)
            {
                return;
            }
            string folder = partName.Remove(index);
            foreach (Relationship relationship in list)
            {
                string name = XmlHelper.ResolveRelativePath(folder, relationship.Target);
                // A hyperlink target is an address and not a package part, so it is applied before
                // path resolution: every object that CollectNamedDrawingObjects yields for this id
                // gets the raw target as its Caption.
                if (relationship.Type == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink")
                {
                    foreach (TextBodyProperties properties in CollectNamedDrawingObjects(relationship.Id, shapes))
                    {
                        properties.Caption = relationship.Target;
                    }
                    continue;
                }
                // A target that cannot be resolved into a part name is skipped.
                if (name == null)
                {
                    continue;
                }
                IPackageEntry targetEntry = archive.OpenEntry(name);
                if (targetEntry == null)
                {
                    // A missing part is skipped unless it is a transitional image whose resolved
                    // name contains a double slash. In that case each "//" is collapsed to "/" and
                    // the part is looked up once more.
                    if ((relationship.Type != "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image") || !name.Contains("//"))
                    {
                        continue;
                    }
                    name = name.Replace("//", "/");
                    targetEntry = archive.OpenEntry(name);
                    if (targetEntry == null)
                    {
                        continue;
                    }
                }
                switch (relationship.Type)
                {
                    case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart":
                    case "http://schemas.microsoft.com/office/2014/relationships/chartEx":
                        {
                            // The chart part is parsed only when at least one shape refers to this
                            // id. One ChartPartModel instance is then assigned to every matching
                            // binding, so those bindings share it.
                            List<ChartSeriesBinding> bindings = FindChartsByReference(relationship.Id, shapes);
                            if ((bindings != null) && (bindings.Count > 0))
                            {
                                ChartPartModel chart = ReadChartPart(targetEntry, archive);
                                foreach (ChartSeriesBinding binding in bindings)
                                {
                                    binding.Binding.Value = chart;
                                }
                            }
                            break;
                        }

                    case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image":
                        // Each matching ImageData gets its own GetPartBytes result, and its format
                        // is taken from the target's extension through GetImageFormat.
                        foreach (GrapeCity.Documents.Excel.Drawing.OOModels.ImageData image in CollectNamedShapeRefs(relationship.Id, shapes))
                        {
                            if (image != null)
                            {
                                image.Bytes = XmlHelper.GetPartBytes(targetEntry, archive);
                                string extension = Path.GetExtension(relationship.Target);
                                image.Format = GetImageFormat(extension);
                            }
                        }
                        break;
                }
                // Strict type names never equal the transitional ones in the switch above. A
                // relationship is therefore handled either there or here, never in both places.
                if (relationship.Type.StartsWith("http://purl.oclc.org/ooxml/officeDocument/relationships/"))
                {
                    if ((relationship.Type == "http://purl.oclc.org/ooxml/officeDocument/relationships/chart") || (relationship.Type == "http://purl.oclc.org/ooxml/officeDocument/relationships/chartEx"))
                    {
                        List<ChartSeriesBinding> bindings = FindChartsByReference(relationship.Id, shapes);
                        if ((bindings != null) && (bindings.Count > 0))
                        {
                            ChartPartModel chart = ReadChartPart(targetEntry, archive);
                            foreach (ChartSeriesBinding binding in bindings)
                            {
                                binding.Binding.Value = chart;
                            }
                        }
                    }
                    else if (relationship.Type == "http://purl.oclc.org/ooxml/officeDocument/relationships/image")
                    {
                        foreach (GrapeCity.Documents.Excel.Drawing.OOModels.ImageData image in CollectNamedShapeRefs(relationship.Id, shapes))
                        {
                            if (image != null)
                            {
                                image.Bytes = XmlHelper.GetPartBytes(targetEntry, archive);
                                string extension = Path.GetExtension(relationship.Target);
                                image.Format = GetImageFormat(extension);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps a file extension to an image format, ignoring case. For example, ".JPG" lower-cases
        /// to ".jpg" and yields jpg. ".jpeg" and ".jpg" map to separate members, and any extension
        /// not listed, including an empty one, falls back to png.
        /// </summary>
        public static ImageFileFormat GetImageFormat(string extension)
        {
            ImageFileFormat format = ImageFileFormat.png;
            switch (extension.ToLowerInvariant())
            {
                case ".png":
                    format = ImageFileFormat.png;
                    break;

                case ".jpeg":
                    format = ImageFileFormat.jpeg;
                    break;

                case ".jpg":
                    format = ImageFileFormat.jpg;
                    break;

                case ".emf":
                    format = ImageFileFormat.emf;
                    break;

                case ".wmf":
                    format = ImageFileFormat.wmf;
                    break;

                case ".svg":
                    format = ImageFileFormat.svg;
                    break;
            }
            return format;
        }

        /// <summary>
        /// Parses a chart part and then resolves the chart's own relationships. Style and color
        /// parts are applied only when HasExtendedChartKind returns true for the chart's container.
        /// </summary>
        private static ChartPartModel ReadChartPart(IPackageEntry entry, IPackageArchive archive)
        {
            using (XmlReader reader = XmlReader.Create(entry.OpenStream()))
            {
                reader.MoveToContent();
                ChartPartModel chart = ReadChartSpace(reader);
                ApplyChartRelationships(entry, archive, chart, ChartTypeHelper.HasExtendedChartKind(chart.Background.Container));
                return chart;
            }
        }

        private static GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions ReadChartStylePart(IPackageEntry entry, IPackageArchive archive)
        {
            using (XmlReader reader = XmlReader.Create(entry.OpenStream()))
            {
                reader.MoveToContent();
                return ReadChartSpace2(reader);
            }
        }

        /// <summary>
        /// Resolves a chart part's relationships: color style, chart style, user shapes and images.
        /// The color and style parts are read only when applyStyles is true; user shapes and images
        /// are read in either case.
        /// </summary>
        private static void ApplyChartRelationships(IPackageEntry entry, IPackageArchive archive, ChartPartModel chart, bool applyStyles)
        {
            IList<Relationship> list = XmlHelper.GetRelationships(archive, entry);
            if (list == null)
            {
                return;
            }
            string partName = entry.Name;
            // The base folder is everything before the last '/' in the chart part's name.
            string folder = partName.Remove(partName.LastIndexOf('/'));
            foreach (Relationship relationship in list)
            {
                string name = XmlHelper.ResolveRelativePath(folder, relationship.Target);
                if (name == null)
                {
                    continue;
                }
                IPackageEntry targetEntry = archive.OpenEntry(name);
                if (targetEntry == null)
                {
                    continue;
                }
                switch (relationship.Type)
                {
                    case "http://schemas.microsoft.com/office/2011/relationships/chartColorStyle":
                        if (applyStyles)
                        {
                            chart.ColorScheme = ChartXmlReaders.ReadColorTransform(targetEntry, archive);
                        }
                        break;

                    case "http://schemas.microsoft.com/office/2011/relationships/chartStyle":
                        if (applyStyles)
                        {
                            chart.ChartArea = ReadChartStylePart(targetEntry, archive);
                        }
                        break;

                    case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartUserShapes":
                        // ReadChartUserShapes returns null when the part has no shapes, so Text
                        // can be null afterwards.
                        chart.Text = ReadChartUserShapes(targetEntry, archive);
                        break;

                    case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image":
                        {
                            List<IFormatHolder> holders = CollectNamedShapesInContainer(relationship.Id, chart);
                            if (holders.Count > 0)
                            {
                                // One ImageData is built for the relationship and the same
                                // instance is given to every matching holder.
                                GrapeCity.Documents.Excel.Drawing.OOModels.ImageData item = new GrapeCity.Documents.Excel.Drawing.OOModels.ImageData();
                                item.Bytes = XmlHelper.GetPartBytes(targetEntry, archive);
                                string extension = Path.GetExtension(relationship.Target);
                                item.Format = GetImageFormat(extension);
                                foreach (IFormatHolder holder in holders)
                                {
                                    // A holder without Format or Details has no place to keep an
                                    // image and is skipped.
                                    if (((holder != null) && (holder.Format != null)) && (holder.Format.Details != null))
                                    {
                                        holder.Format.Details.Image = item;
                                    }
                                }
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Gathers the series bindings of every chart shape whose binding label equals the
        /// relationship id. Each top-level shape is checked first by its own geometry and otherwise
        /// by its grouping's referenced geometry. Direct ShapeGeometry children of its group are
        /// also checked, one level down only. The result may be empty but is not null.
        /// </summary>
        public static List<ChartSeriesBinding> FindChartsByReference(string relationId, IList<AnchoredShape> shapes)
        {
            List<ChartSeriesBinding> list1 = new List<ChartSeriesBinding>();
            using (IEnumerator<AnchoredShape> enumerator = shapes.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    AnchoredShape current = enumerator.Current;
                    if (MatchesRelationId(relationId, current.Geometry))
                    {
                        list1.Add(current.Geometry.Content.Series);
                    }
                    else if ((current.Grouping != null) && MatchesRelationId(relationId, current.Grouping.Reference.Geometry))
                    {
                        list1.Add(current.Grouping.Reference.Geometry.Content.Series);
                    }
                    // This check runs whether or not the shape itself matched, so a shape and its
                    // group children can each add a binding.
                    if (current.Group != null && current.Group.Children != null)
                    {
                        foreach (var child in current.Group.Children)
                        {
                            if (child is ShapeGeometry geometry)
                            {
                                if (MatchesRelationId(relationId, geometry))
                                {
                                    list1.Add(geometry.Content.Series);
                                }
                            }
                        }
                    }
                }
            }
            return list1;
        }

        /// <summary>
        /// Walks the chain from geometry to content, series and binding, returning false at the
        /// first null link. Otherwise the binding's Label is compared with the relationship id
        /// using ordinal string equality.
        /// </summary>
        private static bool MatchesRelationId(string relationId, ShapeGeometry geometry)
        {
            return (((geometry != null) && (geometry.Content != null)) && (((geometry.Content.Series != null) && (geometry.Content.Series.Binding != null)) && (geometry.Content.Series.Binding.Label == relationId)));
        }

        /// <summary>
        /// Gathers image slots that refer to the relationship id, searching nested groups
        /// recursively. A missing ImageData is created and attached to its shape first, so when the
        /// caller fills in the returned objects, the shapes see the change.
        /// </summary>
        private static List<GrapeCity.Documents.Excel.Drawing.OOModels.ImageData> CollectImages(GroupedShape group, string relationId)
        {
            List<GrapeCity.Documents.Excel.Drawing.OOModels.ImageData> list1 = new List<GrapeCity.Documents.Excel.Drawing.OOModels.ImageData>();
            using (IEnumerator<ShapeBase3> enumerator = group.Children.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ShapeBase3 current = enumerator.Current;
                    // A ShapeDefinition matches through LayoutInfo.Format.Details.Text and
                    // contributes at most one image.
                    if (current is ShapeDefinition)
                    {
                        ShapeDefinition definition = current as ShapeDefinition;
                        if ((((definition != null) && (definition.LayoutInfo != null)) && ((definition.LayoutInfo.Format != null) && (definition.LayoutInfo.Format.Details != null))) && (definition.LayoutInfo.Format.Details.Text == relationId))
                        {
                            if (definition.LayoutInfo.Format.Details.Image == null)
                            {
                                definition.LayoutInfo.Format.Details.Image = new GrapeCity.Documents.Excel.Drawing.OOModels.ImageData();
                            }
                            list1.Add(definition.LayoutInfo.Format.Details.Image);
                        }
                        continue;
                    }
                    if (current is ShapeChart)
                    {
                        ShapeChart chart = current as ShapeChart;
                        if (((chart != null) && (chart.Effects != null)) && (chart.Effects.Details != null))
                        {
                            if (chart.Effects.Details.Text == relationId)
                            {
                                if (chart.Effects.Details.Image == null)
                                {
                                    chart.Effects.Details.Image = new GrapeCity.Documents.Excel.Drawing.OOModels.ImageData();
                                }
                                list1.Add(chart.Effects.Details.Image);
                            }
                            // Among the font items, only the first styled model whose Description
                            // matches is used. The break stops the search, so one chart
                            // contributes at most two images: one from Details and one from a font
                            // item.
                            if (chart.Effects.Details.Font != null)
                            {
                                foreach (OoModelBase model in chart.Effects.Details.Font.Items)
                                {
                                    OoStyledModel styled = model as OoStyledModel;
                                    if (styled != null && styled.Description == relationId)
                                    {
                                        if (styled.Style == null)
                                        {
                                            styled.Style = new GrapeCity.Documents.Excel.Drawing.OOModels.ImageData();
                                        }
                                        list1.Add(styled.Style);
                                        break;
                                    }
                                }
                            }
                        }
                        continue;
                    }
                    // Nested groups are searched by recursion, and their matches are appended
                    // after those found earlier at this level.
                    if (current is GroupedShape)
                    {
                        foreach (GrapeCity.Documents.Excel.Drawing.OOModels.ImageData image in CollectImages(current as GroupedShape, relationId))
                        {
                            list1.Add(image);
                        }
                    }
                }
            }
            return list1;
        }
    }
}
