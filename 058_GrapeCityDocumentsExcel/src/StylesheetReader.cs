/*
 * Reads the styles part of a package archive in one forward pass with an XmlReader and loads
 * fonts, fills, borders, number formats, parent and cell format records, named cell styles,
 * differential formats, colors, table styles and slicer styles into an ISheetCore. ReadStylesheet
 * walks the document and hands each recognised section to a reader method. Most section readers
 * record reader.Depth on entry and stop at the first node at that depth or shallower, which leaves
 * the reader on the section's end tag so the outer loop goes on from there. Leaf readers such as
 * ReadColor, ReadFont, ReadFill and ReadBorder build value objects, and the section readers pass
 * them to the sheet's Add and Set methods in file order. Once the whole part is read,
 * ReconcileCellStyles renames and registers the named styles against the sheet's format records.
 * Default cell styles are created only when the part had no cellStyles section.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Globalization;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Holds no state of its own. Everything it reads goes into the ISheetCore passed in, and the
    /// only other shared state is the position of the one XmlReader that every method advances in
    /// turn.
    /// </summary>
    internal static class StylesheetReader
    {
        /// <summary>
        /// Does nothing at all when the archive has no xl/styles.xml entry. Otherwise it clears the
        /// sheet's cache, parses every section, reconciles the named styles, adds default cell
        /// styles if needed, and finally bounds-checks the parent index stored in each cell format.
        /// </summary>
        internal static void ReadStylesheet(IPackageArchive archive, ISheetCore sheet)
        {
            IPackageEntry entry = archive.OpenEntry("xl/styles.xml");
            if (entry != null)
            {
                // Runs before any section is added, and only when a styles part exists, so a
                // missing part leaves the cache untouched.
                sheet.ClearCache();
                // Records whether a cellStyles element appeared at all. An empty cellStyles
                // element still counts, and this flag alone decides whether
                // CreateDefaultCellStyles runs.
                bool hasCellStyles = false;
                using (XmlReader xmlReader = XmlReader.Create(entry.OpenStream()))
                {
                    // This is the one pass over the whole part. Section readers advance this same
                    // reader, so once one returns on its end tag, this Read moves past that tag to
                    // the next sibling.
                    while (xmlReader.Read())
                    {
                        // Only start tags dispatch. Names are compared by LocalName, so any
                        // namespace prefix on these top-level section names is ignored.
                        if (xmlReader.NodeType == XmlNodeType.Element)
                        {
                            if (xmlReader.LocalName == "fonts")
                            {
                                // Sections are handled in the order they appear in the file.
                                // Fonts, fills and borders therefore reach the sheet's Add methods
                                // in file order.
                                ReadFonts(sheet, xmlReader);
                            }
                            else if (xmlReader.LocalName == "fills")
                            {
                                ReadFills(sheet, xmlReader);
                            }
                            else if (xmlReader.LocalName == "numFmts")
                            {
                                ReadNumberFormats(sheet, xmlReader);
                            }
                            else if (xmlReader.LocalName == "borders")
                            {
                                ReadBorders(sheet, xmlReader);
                            }
                            else if (xmlReader.LocalName == "cellStyleXfs")
                            {
                                ReadCellStyleXfs(sheet, xmlReader);
                            }
                            else if (xmlReader.LocalName == "cellXfs")
                            {
                                ReadCellXfs(sheet, xmlReader);
                            }
                            else if (xmlReader.LocalName == "cellStyles")
                            {
                                ReadCellStyles(sheet, xmlReader);
                                // Set after the section is read. An empty cellStyles element makes
                                // ReadCellStyles return without changes, but it still counts as
                                // present here.
                                hasCellStyles = true;
                            }
                            else if (xmlReader.LocalName == "dxfs")
                            {
                                // Each top-level dxf goes to AddColumnStyle, one call per entry in
                                // file order. An empty dxfs element yields an empty list, so
                                // nothing is added.
                                List<CellFormat3> list = ReadDifferentialFormats(xmlReader);
                                foreach (var format in list)
                                {
                                    sheet.AddColumnStyle(format);
                                }
                            }
                            else if (xmlReader.LocalName == "colors")
                            {
                                // Handles mruColors and indexedColors. Either one can replace the
                                // sheet's ColorList or CustomPalette.
                                ReadColors(sheet, xmlReader);
                            }
                            else if (xmlReader.LocalName == "tableStyles")
                            {
                                // Table style parsing is delegated, with the reader left on the
                                // tableStyles start tag.
                                ReadTableStyles(sheet, xmlReader);
                            }
                            else if (xmlReader.LocalName == "extLst")
                            {
                                // This inner loop has no exit of its own and reads until the
                                // reader is exhausted. Every element after extLst, at any depth,
                                // is matched only against dxfs, slicerStyles and timelineStyles,
                                // and the outer loop ends when this one does.
                                while (xmlReader.Read())
                                {
                                    if (xmlReader.NodeType == XmlNodeType.Element)
                                    {
                                        string localName;
                                        if ((localName = xmlReader.LocalName) != null)
                                        {
                                            // A dxfs here is routed by its prefixed Name: x14:dxfs
                                            // entries go to AddRowStyle and x15:dxfs entries go to
                                            // AddSheetStyle, both with false. A dxfs with any
                                            // other prefix is passed over.
                                            if (!(localName == "dxfs"))
                                            {
                                                if (!(localName == "slicerStyles"))
                                                {
                                                    if (localName == "timelineStyles")
                                                    {
                                                        // The whole timelineStyles element is kept as raw
                                                        // markup text in Caption. ReadOuterXml also moves
                                                        // the reader to the node after the element's end
                                                        // tag.
                                                        sheet.Caption = xmlReader.ReadOuterXml();
                                                    }
                                                }
                                                else
                                                {
                                                    // Reads the default slicer style name and each named
                                                    // slicer style's elements into the sheet's default
                                                    // style table.
                                                    ReadSlicerStyles(sheet, xmlReader);
                                                }
                                            }
                                            else
                                            {
                                                // When ReadDifferentialFormats returns, the reader
                                                // is on the x14:dxfs end tag. The x15:dxfs test
                                                // below therefore cannot match the same element a
                                                // second time.
                                                if (xmlReader.Name == "x14:dxfs")
                                                {
                                                    List<CellFormat3> list2 = ReadDifferentialFormats(xmlReader);
                                                    foreach (var format in list2)
                                                    {
                                                        sheet.AddRowStyle(format, false);
                                                    }
                                                }
                                                if (xmlReader.Name == "x15:dxfs")
                                                {
                                                    List<CellFormat3> list3 = ReadDifferentialFormats(xmlReader);
                                                    foreach (var format in list3)
                                                    {
                                                        sheet.AddSheetStyle(format, false);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Runs once, after the whole part has been read, because it needs NamedStyles,
                    // DefaultStyleIndex, StyleIndexByName and the style records from cellStyleXfs
                    // all filled in.
                    StylesheetReader.ReconcileCellStyles(sheet);
                }
                // The sheet builds its default cell styles only when the file had no cellStyles
                // element. Reconciliation has already run at this point, so the defaults are not
                // reconciled.
                if (!hasCellStyles)
                {
                    sheet.CreateDefaultCellStyles();
                }
                // In CellXfs the NumFormatId field holds each xf's xfId attribute, as read in
                // ReadCellXfs. Any value at or beyond StyleFormatCount is reset to 0. Example:
                // with StyleFormatCount 3, an xf read with xfId="5" ends with 0, while xfId="2" is
                // kept.
                int styleFormatCount = sheet.StyleFormatCount;
                for (int i = 0; i < sheet.CellXfs.Length; i++)
                {
                    if (sheet.CellXfs[i].NumFormatId >= styleFormatCount)
                    {
                        sheet.CellXfs[i].NumFormatId = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Visits the first DefaultStyleIndex entries of NamedStyles; ReadCellStyles sets that
        /// count to the number of cellStyle elements read. A style with BuiltinId 0 or more is
        /// matched to a format record whose NumberFormatId equals that id, first in NamedStyleMap
        /// and then in AllNamedStyles. On a match the style takes the record's name, and its
        /// StyleIndexByName entry moves to the new key. A style with a negative BuiltinId keeps its
        /// own name, which is copied onto the format record at its XfId. Example: builtinId 3
        /// matching a record named "Comma" renames the style to "Comma".
        /// </summary>
        public static void ReconcileCellStyles(ISheetCore sheet)
        {
            for (int i = 0; i < sheet.DefaultStyleIndex; i++)
            {
                // Each change to this local style is written back into NamedStyles[i] right after
                // the rename, so the array holds the new name.
                StyleRecord style = sheet.NamedStyles[i];
                if (style.BuiltinId >= 0)
                {
                    foreach (KeyValuePair<string, FormatRecord> entry in sheet.NamedStyleMap)
                    {
                        FormatRecord format = entry.Value;
                        if (style.BuiltinId == format.NumberFormatId)
                        {
                            // If the style's current name has no index entry, the search through
                            // this map stops without renaming the style.
                            if (!sheet.StyleIndexByName.ContainsKey(style.Name))
                            {
                                break;
                            }
                            // The index is moved, not copied: the old key is removed and the new
                            // key is added or overwritten. If two styles are renamed to the same
                            // name, the later one's index is the one kept.
                            int styleIndex = sheet.StyleIndexByName[style.Name];
                            sheet.StyleIndexByName.Remove(style.Name);
                            if (!sheet.StyleIndexByName.ContainsKey(format.Name))
                            {
                                sheet.StyleIndexByName.Add(format.Name, styleIndex);
                            }
                            else
                            {
                                sheet.StyleIndexByName[format.Name] = styleIndex;
                            }
                            style.Name = format.Name;
                            sheet.NamedStyles[i] = style;
                            // The format record is fetched by the style's XfId. It is given the
                            // new name, the builtin id as its NumberFormatId, and the
                            // customBuiltin value as IsHidden.
                            FormatRecord record = sheet.GetStyleRecord(style.XfId);
                            record.Name = style.Name;
                            record.NumberFormatId = style.BuiltinId;
                            record.IsHidden = style.CustomBuiltin;
                            // Removing first keeps Add from meeting an existing key for the new
                            // name. The break right after ends the enumeration, so the map is not
                            // walked further once it has been changed.
                            sheet.NamedStyleMap.Remove(style.Name);
                            sheet.NamedStyleMap.Add(style.Name, record);
                            break;
                        }
                    }
                    // This second search runs for the same style even after a match above, now
                    // using the possibly updated style.Name. On a match it also calls
                    // AddHyperlinkStyle with the matched record's NumberFormatId.
                    foreach (FormatRecord namedStyle in sheet.AllNamedStyles)
                    {
                        if (style.BuiltinId == namedStyle.NumberFormatId)
                        {
                            if (!sheet.StyleIndexByName.ContainsKey(style.Name))
                            {
                                break;
                            }
                            int styleIndex2 = sheet.StyleIndexByName[style.Name];
                            sheet.StyleIndexByName.Remove(style.Name);
                            if (!sheet.StyleIndexByName.ContainsKey(namedStyle.Name))
                            {
                                sheet.StyleIndexByName.Add(namedStyle.Name, styleIndex2);
                            }
                            else
                            {
                                sheet.StyleIndexByName[namedStyle.Name] = styleIndex2;
                            }
                            style.Name = namedStyle.Name;
                            sheet.NamedStyles[i] = style;
                            sheet.AddHyperlinkStyle(namedStyle.NumberFormatId, true);
                            break;
                        }
                    }
                }
                else
                {
                    // A negative BuiltinId is the -1 that ReadCellStyles gives to styles without a
                    // builtinId attribute. The record at XfId takes the style's name and is passed
                    // to TryAddNamedStyle with true.
                    FormatRecord record2 = sheet.GetStyleRecord(style.XfId);
                    record2.Name = style.Name;
                    sheet.TryAddNamedStyle(record2, true);
                }
            }
        }
        private static void ReadTableStyles(ISheetCore sheet, XmlReader reader)
        {
            TableXmlLoader.ReadTableStyles(reader, sheet);
        }

        /// <summary>
        /// Reads the defaultSlicerStyle attribute into the default style table. It then hands every
        /// following node to ReadSlicerStyle until the slicerStyles end tag. Nodes nested in styles
        /// that were not found are handed over too, and ReadSlicerStyle ignores any element whose
        /// name attribute finds no style.
        /// </summary>
        private static void ReadSlicerStyles(ISheetCore sheet, XmlReader reader)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                // When the reader is on an element, MoveToNextAttribute steps onto its first
                // attribute, so this loop visits every attribute of slicerStyles.
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName == "defaultSlicerStyle")
                    {
                        sheet.NameStyleTable.DefaultStyleTable.SlicerStyle = reader.ReadContentAsString();
                    }
                }
            }
            // Returns from the attribute nodes to the slicerStyles element before its content is
            // read.
            reader.MoveToElement();
            while (reader.Read())
            {
                // The end of the section is found by end-tag name, not by depth. Nested end tags
                // with other names, such as slicerStyle, are passed to ReadSlicerStyle, which
                // ignores non-elements.
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "slicerStyles")
                {
                    break;
                }

                ReadSlicerStyle(sheet, reader);
            }
        }

        /// <summary>
        /// Looks up the style by its name attribute in DefaultStyleTable.Context. When a style is
        /// found, it gets ShowColumnStripes = true and its slicerStyleElements children are read
        /// into it. When none is found, the element is left for the caller's loop to walk through.
        /// </summary>
        private static void ReadSlicerStyle(ISheetCore sheet, XmlReader reader)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                TableStyleDefinition style = null;
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName == "name")
                    {
                        string name = reader.ReadContentAsString();
                        // Only the value of the last name attribute counts, and a null lookup
                        // result means the element is skipped.
                        style = sheet.NameStyleTable.DefaultStyleTable.Context[name];
                    }
                }
                if (style != null)
                {
                    style.ShowColumnStripes = true;
                    // The reader must be back on the element so that ReadSlicerStyleElements
                    // starts reading from the style's own children.
                    reader.MoveToElement();
                    StylesheetReader.ReadSlicerStyleElements(style, sheet, reader);
                }
            }
        }

        /// <summary>
        /// Consumes nodes until the slicerStyleElements end tag. Each slicerStyleElement start tag
        /// becomes a TableStyleElement2 tied to the sheet's NameStyleTable, with its type and dxfId
        /// read from attributes.
        /// </summary>
        private static void ReadSlicerStyleElements(TableStyleDefinition style, ISheetCore sheet, XmlReader reader)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "slicerStyleElements")
                {
                    break;
                }
                if (reader.LocalName == "slicerStyleElement")
                {
                    TableStyleElement2 element = new TableStyleElement2(sheet.NameStyleTable, false);
                    while (reader.MoveToNextAttribute())
                    {
                        string localName;
                        if ((localName = reader.LocalName) != null)
                        {
                            if (!(localName == "type"))
                            {
                                if (localName == "dxfId")
                                {
                                    // dxfId is read as an integer. It indexes the differential
                                    // formats, which is why elements without a usable one are
                                    // dropped below.
                                    element.DxfIndex = reader.ReadContentAsInt();
                                }
                            }
                            else
                            {
                                // The type text is parsed case-sensitively into
                                // InternalTableStyleElement and then mapped to the public element
                                // type. Text that names no member makes Enum.Parse throw.
                                InternalTableStyleElement value = (InternalTableStyleElement)Enum.Parse(typeof(InternalTableStyleElement), reader.ReadContentAsString());
                                element.ElementType = TableStyleElementMapper.ToTableStyleElementType(value);
                            }
                        }
                    }
                    // An element is added only if its DxfIndex is zero or more after reading, so
                    // the style keeps only entries that point at a differential format.
                    if (element.DxfIndex >= 0)
                    {
                        style.Elements.Add(element);
                    }
                    // Returns from the last attribute to the element, so the next Read moves on to
                    // the node after it.
                    reader.MoveToElement();
                }
            }
        }
        /// <summary>
        /// Reads mruColors into ColorList and indexedColors into CustomPalette. The depth is taken
        /// on the colors start tag, and an empty colors element leaves both properties unchanged.
        /// </summary>
        private static void ReadColors(ISheetCore sheet, XmlReader reader)
        {
            int depth = reader.Depth;
            if (!reader.IsEmptyElement)
            {
                while (reader.Read())
                {
                    // Children are deeper than the start tag and the end tag is at the same depth.
                    // This test therefore stops exactly at the colors end tag.
                    if (reader.Depth <= depth)
                    {
                        return;
                    }
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName == "mruColors")
                        {
                            // The result is assigned even when it is null. An mruColors element
                            // with no color children therefore clears ColorList.
                            sheet.ColorList = StylesheetReader.ReadMruColors(reader);
                        }
                        else if (reader.LocalName == "indexedColors")
                        {
                            sheet.CustomPalette = StylesheetReader.ReadIndexedColors(reader);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Collects every color child through ReadColor in file order. It returns null rather than
        /// an empty array when the element is empty or holds no color children, for example for
        /// &lt;mruColors/&gt;.
        /// </summary>
        private static ExcelColor[] ReadMruColors(XmlReader reader)
        {
            List<ExcelColor> list = new List<ExcelColor>();
            if (reader.IsEmptyElement)
            {
                return null;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "color")
                    {
                        ExcelColor item = StylesheetReader.ReadColor(reader);
                        list.Add(item);
                    }
                }
            }
            if (list.Count > 0)
            {
                return list.ToArray();
            }
            return null;
        }
        /// <summary>
        /// Builds one StyleRecord per cellStyle and records each name's position in
        /// StyleIndexByName as it goes. NamedStyles and DefaultStyleIndex are replaced only when
        /// the end tag is reached and at least one style was read. Example: cellStyle elements
        /// named Normal, Good and Normal give 3 records, StyleIndexByName["Normal"] = 2 and
        /// ["Good"] = 1, and DefaultStyleIndex 3.
        /// </summary>
        private static void ReadCellStyles(ISheetCore sheet, XmlReader reader)
        {
            List<StyleRecord> list = new List<StyleRecord>();
            if (reader.IsEmptyElement)
            {
                return;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    if (list.Count > 0)
                    {
                        sheet.NamedStyles = list.ToArray();
                        sheet.DefaultStyleIndex = list.Count;
                    }
                    return;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "cellStyle")
                    {
                        // BuiltinId starts at -1, so a style without a builtinId attribute stays
                        // negative. ReconcileCellStyles treats that as a custom style.
                        StyleRecord item = new StyleRecord
                        {
                            BuiltinId = -1
                        };
                        // Values are read with ReadContentAsInt and ReadContentAsBoolean, which
                        // follow XML Schema forms. For example, hidden="1" and hidden="true" both
                        // give true, and a non-numeric xfId throws.
                        if (reader.MoveToFirstAttribute())
                        {
                            do
                            {
                                string localName;
                                if ((localName = reader.LocalName) != null)
                                {
                                    if (!(localName == "name"))
                                    {
                                        if (!(localName == "xfId"))
                                        {
                                            if (!(localName == "builtinId"))
                                            {
                                                if (!(localName == "customBuiltin"))
                                                {
                                                    if (!(localName == "hidden"))
                                                    {
                                                        if (localName == "iLevel")
                                                        {
                                                            item.Level = reader.ReadContentAsInt();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        item.Hidden = reader.ReadContentAsBoolean();
                                                    }
                                                }
                                                else
                                                {
                                                    item.CustomBuiltin = reader.ReadContentAsBoolean();
                                                }
                                            }
                                            else
                                            {
                                                item.BuiltinId = reader.ReadContentAsInt();
                                            }
                                        }
                                        else
                                        {
                                            item.XfId = reader.ReadContentAsInt();
                                        }
                                    }
                                    else
                                    {
                                        item.Name = reader.ReadContentAsString();
                                    }
                                }
                            }
                            while (reader.MoveToNextAttribute());
                            // The reader goes back to the cellStyle element after the attributes,
                            // so the next Read leaves that element rather than an attribute.
                            reader.MoveToElement();
                        }
                        // The value stored is list.Count before the add, which is the index this
                        // record gets in NamedStyles. A repeated name keeps the last position.
                        if (sheet.StyleIndexByName.ContainsKey(item.Name))
                        {
                            sheet.StyleIndexByName[item.Name] = list.Count;
                        }
                        else
                        {
                            sheet.StyleIndexByName.Add(item.Name, list.Count);
                        }
                        list.Add(item);
                    }
                }
            }
        }
        /// <summary>
        /// Each font child is parsed by ReadFont and added with AddFont(font, false) in file order.
        /// Other children are passed over, and an empty fonts element adds nothing.
        /// </summary>
        private static void ReadFonts(ISheetCore sheet, XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                return;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    return;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "font")
                    {
                        FontStyle2 font = StylesheetReader.ReadFont(reader);
                        sheet.AddFont(font, false);
                    }
                }
            }
        }
        /// <summary>
        /// Builds a FontStyle2 from the child elements of the current element. Each recognised
        /// child stores its value and sets its FontParts flag, so Flags records which parts were
        /// present. An empty element returns a font with no flags. It is used both for the fonts
        /// section and for font entries inside dxf formats.
        /// </summary>
        public static FontStyle2 ReadFont(XmlReader reader)
        {
            FontStyle2 font = new FontStyle2();
            if (reader.IsEmptyElement)
            {
                return font;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "sz")
                    {
                        // sz, name, rFont, family, charset and scheme are read from their val
                        // attribute, and MoveToElement then returns to the child element. Example:
                        // <sz val="11"/> gives Size 11 and sets the Size flag.
                        reader.MoveToAttribute("val");
                        font.Size = reader.ReadContentAsDouble();
                        font.Flags |= FontParts.Size;
                        reader.MoveToElement();
                    }
                    else if (reader.LocalName == "color")
                    {
                        font.Color = StylesheetReader.ReadColor(reader);
                        font.Flags |= FontParts.Color;
                    }
                    else if (reader.LocalName == "name" || reader.LocalName == "rFont")
                    {
                        // Both a name child and an rFont child are read into Name, with the same
                        // Name flag.
                        reader.MoveToAttribute("val");
                        font.Name = reader.ReadContentAsString();
                        font.Flags |= FontParts.Name;
                        reader.MoveToElement();
                    }
                    else if (reader.LocalName == "family")
                    {
                        reader.MoveToAttribute("val");
                        font.Family = reader.ReadContentAsInt();
                        font.Flags |= FontParts.Family;
                        reader.MoveToElement();
                    }
                    else if (reader.LocalName == "charset")
                    {
                        reader.MoveToAttribute("val");
                        font.CharSet = reader.ReadContentAsInt();
                        font.Flags |= FontParts.CharSet;
                        reader.MoveToElement();
                    }
                    else if (reader.LocalName == "scheme")
                    {
                        reader.MoveToAttribute("val");
                        // Parsed ignoring case. A val that names no ThemeFont member makes
                        // Enum.Parse throw.
                        font.Scheme = (ThemeFont)Enum.Parse(typeof(ThemeFont), reader.ReadContentAsString(), true);
                        font.Flags |= FontParts.Scheme;
                        reader.MoveToElement();
                    }
                    else if (reader.LocalName == "b")
                    {
                        // b, i, strike, outline, shadow, condense and extend all go through
                        // ParseBoolean on val, where a missing val means true. For example, <b/>
                        // gives Bold true and <b val="0"/> gives false.
                        font.Bold = StylesheetReader.ParseBoolean(reader.GetAttribute("val"));
                        font.Flags |= FontParts.Bold;
                    }
                    else if (reader.LocalName == "i")
                    {
                        font.Italic = StylesheetReader.ParseBoolean(reader.GetAttribute("val"));
                        font.Flags |= FontParts.Italic;
                    }
                    else if (reader.LocalName == "u")
                    {
                        if (reader.MoveToAttribute("val"))
                        {
                            string underline = reader.ReadContentAsString();
                            // The first letter is upper-cased before a case-sensitive Enum.Parse.
                            // For example, "double" becomes "Double" and "singleAccounting"
                            // becomes "SingleAccounting". Other letters are left as they are.
                            font.Underline = (UnderlineType)Enum.Parse(typeof(UnderlineType), char.ToUpperInvariant(underline[0]).ToString() + underline.Substring(1));
                            reader.MoveToElement();
                        }
                        else
                        {
                            // An underline element without a val attribute means a single
                            // underline.
                            font.Underline = UnderlineType.Single;
                        }
                        font.Flags |= FontParts.Underline;
                    }
                    else if (reader.LocalName == "strike")
                    {
                        font.Strike = StylesheetReader.ParseBoolean(reader.GetAttribute("val"));
                        font.Flags |= FontParts.Strike;
                    }
                    else if (reader.LocalName == "vertAlign")
                    {
                        // Only "superscript" and "subscript" are matched, exactly; any other val,
                        // such as "baseline", gives Baseline. Without a val attribute the
                        // VertAlign flag is still set, but the property keeps its default.
                        if (reader.MoveToAttribute("val"))
                        {
                            string vertAlign = reader.ReadContentAsString();
                            if (vertAlign == "superscript")
                            {
                                font.VertAlign = ScriptPosition.Superscript;
                            }
                            else if (vertAlign == "subscript")
                            {
                                font.VertAlign = ScriptPosition.Subscript;
                            }
                            else
                            {
                                font.VertAlign = ScriptPosition.Baseline;
                            }
                            reader.MoveToElement();
                        }
                        font.Flags |= FontParts.VertAlign;
                    }
                    else if (reader.LocalName == "outline")
                    {
                        font.Outline = StylesheetReader.ParseBoolean(reader.GetAttribute("val"));
                        font.Flags |= FontParts.Outline;
                    }
                    else if (reader.LocalName == "shadow")
                    {
                        font.Shadow = StylesheetReader.ParseBoolean(reader.GetAttribute("val"));
                        font.Flags |= FontParts.Shadow;
                    }
                    else if (reader.LocalName == "condense")
                    {
                        font.Condense = StylesheetReader.ParseBoolean(reader.GetAttribute("val"));
                        font.Flags |= FontParts.Condense;
                    }
                    else if (reader.LocalName == "extend")
                    {
                        font.Extend = StylesheetReader.ParseBoolean(reader.GetAttribute("val"));
                        font.Flags |= FontParts.Extend;
                    }
                }
            }
            return font;
        }
        /// <summary>
        /// A null value, meaning the attribute is absent, counts as true. "1" and "true" in any
        /// letter case are true, and anything else, including "0" and "false", is false.
        /// </summary>
        private static bool ParseBoolean(string value)
        {
            return value == null || value == "1" || value.ToLowerInvariant() == "true";
        }
        /// <summary>
        /// Each fill is parsed by ReadFill and added with AddFill(fill, false) in file order. A
        /// fill that yields null, because it has neither a patternFill nor a gradientFill child, is
        /// not added at all.
        /// </summary>
        private static void ReadFills(ISheetCore sheet, XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                return;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    return;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "fill")
                    {
                        StyleBase fill = StylesheetReader.ReadFill(reader);
                        if (fill != null)
                        {
                            PatternFillStyle patternFill = fill as PatternFillStyle;
                            // For solid fills the two colors are swapped after parsing, so the
                            // file's fgColor ends up in Background and its bgColor in Foreground.
                            // Example: a solid patternFill with fgColor rgb="FFFF0000" leaves that
                            // red in Background.
                            if (patternFill != null && patternFill.PatternType == FillPattern.Solid)
                            {
                                ExcelColor color = patternFill.Background;
                                patternFill.Background = patternFill.Foreground;
                                patternFill.Foreground = color;
                            }

                            // A fill that explicitly states patternType="none" loses any bgColor
                            // it had: the color is reset and its flag is cleared. Without an
                            // explicit patternType the PatterType flag is unset and the test
                            // fails. The swap above never applies here, since it only affects
                            // Solid.
                            if (patternFill != null && (patternFill.Flags & FillParts.PatterType) == FillParts.PatterType
                                && patternFill.PatternType == FillPattern.None && (patternFill.Flags & FillParts.Background) == FillParts.Background)
                            {
                                patternFill.Background = default(ExcelColor);
                                patternFill.Flags &= ~FillParts.Background;
                            }
                            sheet.AddFill(fill, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a PatternFillStyle for a patternFill child, a GradientFillStyle for a
        /// gradientFill child, or null when neither appears. If both appear, the later one wins. An
        /// empty fill element gives a PatternFillStyle with no flags. It also serves fill entries
        /// inside dxf formats.
        /// </summary>
        private static StyleBase ReadFill(XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                return new PatternFillStyle();
            }
            StyleBase result = null;
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "patternFill")
                    {
                        PatternFillStyle patternFill = new PatternFillStyle();
                        if (reader.MoveToFirstAttribute())
                        {
                            do
                            {
                                if (reader.LocalName == "patternType")
                                {
                                    string patternType = reader.ReadContentAsString();
                                    // TryParse ignores case and writes straight into the
                                    // PatternType field. On failure that field gets the enum's
                                    // default and the PatterType flag stays clear.
                                    if (Enum.TryParse<FillPattern>(patternType, true, out patternFill.PatternType))
                                    {
                                        patternFill.Flags |= FillParts.PatterType;
                                    }
                                }
                            }
                            while (reader.MoveToNextAttribute());
                            reader.MoveToElement();
                        }
                        // An empty patternFill returns at once and leaves the reader on that tag.
                        // The caller's next Read then reaches the fill end tag, which it steps
                        // past.
                        if (reader.IsEmptyElement)
                        {
                            result = patternFill;
                            break;
                        }
                        int depth2 = reader.Depth;
                        while (reader.Read())
                        {
                            if (reader.Depth <= depth2)
                            {
                                // result is set only when the patternFill end tag is reached. The
                                // outer loop then goes on to the fill end tag, where a later
                                // gradientFill sibling could still replace it.
                                result = patternFill;
                                break;
                            }
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                // fgColor and bgColor each set only their own flag. A color the
                                // file omits keeps its flag clear, which the none-pattern check in
                                // ReadFills relies on.
                                if (reader.LocalName == "fgColor")
                                {
                                    patternFill.Foreground = StylesheetReader.ReadColor(reader);
                                    patternFill.Flags |= FillParts.Foreground;
                                }
                                else if (reader.LocalName == "bgColor")
                                {
                                    patternFill.Background = StylesheetReader.ReadColor(reader);
                                    patternFill.Flags |= FillParts.Background;
                                }
                            }
                        }
                    }
                    else if (reader.LocalName == "gradientFill")
                    {
                        // Reading left, right, top or bottom sets FillType to Path, and reading
                        // degree sets it to Linear, each at the moment that attribute is read, so
                        // attribute order decides. Example: type="path" degree="90" ends Linear
                        // with Degree 90, while degree="90" left="0.5" ends Path.
                        GradientFillStyle gradientFill = new GradientFillStyle();
                        if (reader.MoveToFirstAttribute())
                        {
                            do
                            {
                                string localName;
                                if ((localName = reader.LocalName) != null)
                                {
                                    if (!(localName == "type"))
                                    {
                                        if (!(localName == "left"))
                                        {
                                            if (!(localName == "right"))
                                            {
                                                if (!(localName == "top"))
                                                {
                                                    if (!(localName == "bottom"))
                                                    {
                                                        if (localName == "degree")
                                                        {
                                                            gradientFill.FillType = GradientFillType.Linear;
                                                            gradientFill.Degree = reader.ReadContentAsDouble();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        gradientFill.FillType = GradientFillType.Path;
                                                        gradientFill.Bottom = reader.ReadContentAsDouble();
                                                    }
                                                }
                                                else
                                                {
                                                    gradientFill.FillType = GradientFillType.Path;
                                                    gradientFill.Top = reader.ReadContentAsDouble();
                                                }
                                            }
                                            else
                                            {
                                                gradientFill.FillType = GradientFillType.Path;
                                                gradientFill.Right = reader.ReadContentAsDouble();
                                            }
                                        }
                                        else
                                        {
                                            gradientFill.FillType = GradientFillType.Path;
                                            gradientFill.Left = reader.ReadContentAsDouble();
                                        }
                                    }
                                    else
                                    {
                                        // The type text is parsed ignoring case. Text that names
                                        // no GradientFillType member makes Enum.Parse throw.
                                        gradientFill.FillType = (GradientFillType)Enum.Parse(typeof(GradientFillType), reader.ReadContentAsString(), true);
                                    }
                                }
                            }
                            while (reader.MoveToNextAttribute());
                            reader.MoveToElement();
                        }
                        // An empty gradientFill returns with Stops never assigned. Only a
                        // gradientFill with content receives a list, even if that list is empty.
                        if (reader.IsEmptyElement)
                        {
                            result = gradientFill;
                            break;
                        }
                        int depth3 = reader.Depth;
                        List<GradientStop5> list = new List<GradientStop5>();
                        while (reader.Read())
                        {
                            if (reader.Depth <= depth3)
                            {
                                // Stops are attached in file order, and only when the gradientFill
                                // end tag is reached.
                                gradientFill.Stops = list;
                                result = gradientFill;
                                break;
                            }
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                if (reader.LocalName == "stop")
                                {
                                    GradientStop5 item = StylesheetReader.ReadGradientStop(reader);
                                    list.Add(item);
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the position attribute and the stop's color child. Without a position attribute,
        /// Position keeps the value the GradientStop5 constructor gave it. A second color child
        /// would replace the first.
        /// </summary>
        private static GradientStop5 ReadGradientStop(XmlReader reader)
        {
            GradientStop5 result = new GradientStop5();
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    if (reader.LocalName == "position")
                    {
                        result.Position = reader.ReadContentAsDouble();
                    }
                }
                while (reader.MoveToNextAttribute());
                // The reader is put back on the stop element so that IsEmptyElement tests the
                // element and not an attribute.
                reader.MoveToElement();
            }
            if (!reader.IsEmptyElement)
            {
                int depth = reader.Depth;
                while (reader.Read())
                {
                    if (reader.Depth <= depth)
                    {
                        break;
                    }
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName == "color")
                        {
                            result.Color = StylesheetReader.ReadColor(reader);
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Each numFmt is stored with SetNumberFormat under its numFmtId. A missing numFmtId stores
        /// the entry under 0, and a missing formatCode leaves FormatCode at its default.
        /// </summary>
        private static void ReadNumberFormats(ISheetCore sheet, XmlReader reader)
        {
            int depth = reader.Depth;
            if (reader.IsEmptyElement)
            {
                return;
            }
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    return;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "numFmt")
                    {
                        NumberFormatState format = default(NumberFormatState);
                        int numFmtId = 0;
                        if (reader.MoveToFirstAttribute())
                        {
                            do
                            {
                                string localName;
                                if ((localName = reader.LocalName) != null)
                                {
                                    if (!(localName == "numFmtId"))
                                    {
                                        if (localName == "formatCode")
                                        {
                                            // The code is first passed through
                                            // XmlNameEscaper.Unescape, then every CR and LF is
                                            // removed. For example, "0.00\r\n%" becomes "0.00%".
                                            // Format codes inside dxf entries skip both steps.
                                            format.FormatCode = StylesheetReader.RemoveLineBreaks(XmlNameEscaper.Unescape(reader.ReadContentAsString()));
                                        }
                                    }
                                    else
                                    {
                                        numFmtId = reader.ReadContentAsInt();
                                    }
                                }
                            }
                            while (reader.MoveToNextAttribute());
                        }
                        sheet.SetNumberFormat(numFmtId, format);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every carriage return and line feed and leaves all other characters as they are.
        /// </summary>
        private static string RemoveLineBreaks(string value)
        {
            return value.Replace("\r", string.Empty).Replace("\n", string.Empty);
        }

        /// <summary>
        /// Each border child is parsed by ReadBorder and added with AddBorder(borders, false) in
        /// file order. An empty borders element adds nothing.
        /// </summary>
        private static void ReadBorders(ISheetCore sheet, XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                return;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    return;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "border")
                    {
                        CellBorders borders = StylesheetReader.ReadBorder(reader);
                        sheet.AddBorder(borders, false);
                    }
                }
            }
        }
        /// <summary>
        /// Reads the diagonalUp, diagonalDown and outline attributes, then one BorderEdge per edge
        /// child, setting a BorderEdges bit for each item found. A present attribute always sets
        /// its EdgeFlags bit, but it sets the property only when true. Example: diagonalUp="0" sets
        /// the DiagonalUp flag and leaves DiagonalUp at its default.
        /// </summary>
        private static CellBorders ReadBorder(XmlReader reader)
        {
            CellBorders borders = new CellBorders();
            if (reader.MoveToAttribute("diagonalUp"))
            {
                if( reader.ReadContentAsBoolean())
                    borders.DiagonalUp = true;

                borders.EdgeFlags |= BorderEdges.DiagonalUp;
            }
            if (reader.MoveToAttribute("diagonalDown"))
            {
                if (reader.ReadContentAsBoolean())
                    borders.DiagonalDown = true;

                borders.EdgeFlags |= BorderEdges.DiagonalDown;
            }
            if (reader.MoveToAttribute("outline"))
            {
                if(reader.ReadContentAsBoolean())
                    borders.Outline = true;

                borders.EdgeFlags |= BorderEdges.Outline;
            }
            // IsEmptyElement is false on an attribute node, so the reader must return to the
            // border element first. Otherwise an empty border element would be read as if it had
            // children.
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return borders;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // start and end children are read as the left and right edges, with the same
                    // flags as left and right.
                    if (reader.LocalName == "left" || reader.LocalName == "start")
                    {
                        borders.LeftBorder = StylesheetReader.ReadBorderEdge(reader);
                        borders.EdgeFlags |= BorderEdges.Left;
                    }
                    else if (reader.LocalName == "right" || reader.LocalName == "end")
                    {
                        borders.RightBorder = StylesheetReader.ReadBorderEdge(reader);
                        borders.EdgeFlags |= BorderEdges.Right;
                    }
                    else if (reader.LocalName == "top")
                    {
                        borders.TopBorder = StylesheetReader.ReadBorderEdge(reader);
                        borders.EdgeFlags |= BorderEdges.Top;
                    }
                    else if (reader.LocalName == "bottom")
                    {
                        borders.BottomBorder = StylesheetReader.ReadBorderEdge(reader);
                        borders.EdgeFlags |= BorderEdges.Bottom;
                    }
                    else if (reader.LocalName == "horizontal")
                    {
                        borders.HorizontalBorder = StylesheetReader.ReadBorderEdge(reader);
                        borders.EdgeFlags |= BorderEdges.Horizontal;
                    }
                    else if (reader.LocalName == "vertical")
                    {
                        borders.VerticalBorder = StylesheetReader.ReadBorderEdge(reader);
                        borders.EdgeFlags |= BorderEdges.Vertical;
                    }
                    else if (reader.LocalName == "diagonal")
                    {
                        borders.DiagonalBorder = StylesheetReader.ReadBorderEdge(reader);
                        borders.EdgeFlags |= BorderEdges.Diagonal;
                    }
                }
            }
            return borders;
        }
        /// <summary>
        /// PartFlags starts with Style already set, so the Style part counts as present even when
        /// there is no style attribute. A style value that parses also gets an automatic color
        /// (Kind Auto, Value 1) with the Color flag, and a color child replaces it. Style text that
        /// fails to parse leaves LineStyle at its default and adds no color.
        /// </summary>
        private static BorderEdge ReadBorderEdge(XmlReader reader)
        {
            BorderEdge result = default(BorderEdge);
            result.PartFlags = BorderParts.Style;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    if (reader.LocalName == "style")
                    {
                        BorderLineStyle borderLineStyle;
                        if (Enum.TryParse<BorderLineStyle>(reader.ReadContentAsString(), true, out borderLineStyle))
                        {
                            result.LineStyle = borderLineStyle;
                            result.PartFlags |= BorderParts.Style;
                            result.Color = new ExcelColor
                            {
                                Flags = ColorParts.All,
                                Kind = ColorKind.Auto,
                                Value = 1
                            };
                            result.PartFlags |= BorderParts.Color;
                        }
                    }
                }
                while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }
            int depth = reader.Depth;
            // IsEmptyElement is re-tested before every Read against the current node: first the
            // edge start tag, then the child just handled. ReadColor leaves the reader on the
            // color element, so after a <color/> child the loop ends there. The caller's next Read
            // then reaches the edge end tag.
            while (!reader.IsEmptyElement && reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "color")
                    {
                        result.Color = StylesheetReader.ReadColor(reader);
                        result.PartFlags |= BorderParts.Color;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Reads color attributes into an ExcelColor whose Flags start as All. Kind and Value come
        /// from whichever of auto, indexed, theme or rgb is read last, and tint adds a Tint value.
        /// With no attributes, Kind and Value stay at their defaults. The method ends with
        /// MoveToElement, so callers find the reader on the color element.
        /// </summary>
        public static ExcelColor ReadColor(XmlReader reader)
        {
            ExcelColor result = default(ExcelColor);
            result.Flags = ColorParts.All;
            bool invalidRgb = false;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    string localName;
                    if ((localName = reader.LocalName) != null)
                    {
                        if (!(localName == "auto"))
                        {
                            if (!(localName == "indexed"))
                            {
                                if (!(localName == "theme"))
                                {
                                    if (!(localName == "tint"))
                                    {
                                        if (localName == "rgb")
                                        {
                                            uint rgb;
                                            // rgb is parsed as hex in the invariant culture. If
                                            // the top byte is zero it is set to FF. Example:
                                            // "FF0000" parses to 0x00FF0000 and becomes 0xFFFF0000
                                            // (int -65536), while "80FF0000" keeps its top byte
                                            // 0x80.
                                            if (uint.TryParse(reader.ReadContentAsString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgb))
                                            {
                                                result.Kind = ColorKind.RGB;
                                                result.Value = (int)rgb;
                                                if ((rgb & 4278190080u) == 0u)
                                                {
                                                    result.Value = ((int)rgb | -16777216);
                                                }
                                            }
                                            else
                                            {
                                                invalidRgb = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // tint is a double that is stored alongside whatever kind
                                        // the other attributes set.
                                        result.Tint = reader.ReadContentAsDouble();
                                        result.Flags |= ColorParts.Tint;
                                    }
                                }
                                else
                                {
                                    result.Kind = ColorKind.Theme;
                                    result.Value = reader.ReadContentAsInt();
                                }
                            }
                            else
                            {
                                result.Kind = ColorKind.Index;
                                result.Value = reader.ReadContentAsInt();
                            }
                        }
                        else
                        {
                            // The auto attribute's text is parsed as an integer, and anything else
                            // falls back to 1. For example, auto="0" gives 0, auto="1" gives 1,
                            // and auto="true" gives 1.
                            result.Kind = ColorKind.Auto;
                            string autoValue = reader.ReadContentAsString();
                            int parsedValue;
                            if (int.TryParse(autoValue, out parsedValue))
                            {
                                result.Value = parsedValue;
                            }
                            else
                            {
                                result.Value = 1;
                            }
                        }
                    }
                }
                while (reader.MoveToNextAttribute());
                // A failed rgb parse is applied after all attributes, so it overrides any theme,
                // indexed or auto kind read from the same element. The result is Kind RGB with
                // value 0xFF000000 (int -16777216).
                if (invalidRgb)
                {
                    result.Kind = ColorKind.RGB;
                    result.Value = ((int)0u | -16777216);
                }
            }
            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Parses each xf under cellStyleXfs into a CellXfKey and adds it with AddStyleFormat in
        /// file order. All six Apply flags and IsLocked start true, and attributes can switch them
        /// off. The numFmtId attribute is stored in XfIndex, while alignment and protection
        /// children fill Extensions and Protection.
        /// </summary>
        private static void ReadCellStyleXfs(ISheetCore sheet, XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                return;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "xf")
                    {
                        CellXfKey xf = default(CellXfKey);
                        // These defaults hold for any apply attribute the xf omits. For example,
                        // an xf without applyFill keeps ApplyFill true.
                        xf.ApplyAlignment = true;
                        xf.ApplyNumberFormat = true;
                        xf.ApplyFill = true;
                        xf.ApplyBorder = true;
                        xf.ApplyFont = true;
                        xf.ApplyProtection = true;
                        xf.Protection.IsLocked = true;
                        if (reader.MoveToFirstAttribute())
                        {
                            do
                            {
                                string localName;
                                if ((localName = reader.LocalName) != null)
                                {
                                    if (!(localName == "numFmtId"))
                                    {
                                        if (!(localName == "fontId"))
                                        {
                                            if (!(localName == "fillId"))
                                            {
                                                if (!(localName == "borderId"))
                                                {
                                                    if (!(localName == "applyNumberFormat"))
                                                    {
                                                        if (!(localName == "applyFont"))
                                                        {
                                                            if (!(localName == "applyFill"))
                                                            {
                                                                if (!(localName == "applyBorder"))
                                                                {
                                                                    if (!(localName == "applyAlignment"))
                                                                    {
                                                                        if (!(localName == "applyProtection"))
                                                                        {
                                                                            if (!(localName == "pivotButton"))
                                                                            {
                                                                                if (localName == "quotePrefix")
                                                                                {
                                                                                    xf.ShowPivotButton = reader.ReadContentAsBoolean();
                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                xf.QuotePrefix = reader.ReadContentAsBoolean();
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            xf.ApplyProtection = reader.ReadContentAsBoolean();
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        xf.ApplyAlignment = reader.ReadContentAsBoolean();
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    xf.ApplyNumberFormat = reader.ReadContentAsBoolean();
                                                                }
                                                            }
                                                            else
                                                            {
                                                                xf.ApplyFill = reader.ReadContentAsBoolean();
                                                            }
                                                        }
                                                        else
                                                        {
                                                            xf.ApplyBorder = reader.ReadContentAsBoolean();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        xf.ApplyFont = reader.ReadContentAsBoolean();
                                                    }
                                                }
                                                else
                                                {
                                                    xf.BorderId = reader.ReadContentAsInt();
                                                }
                                            }
                                            else
                                            {
                                                xf.FillId = reader.ReadContentAsInt();
                                            }
                                        }
                                        else
                                        {
                                            xf.FontId = reader.ReadContentAsInt();
                                        }
                                    }
                                    else
                                    {
                                        xf.XfIndex = reader.ReadContentAsInt();
                                    }
                                }
                            }
                            while (reader.MoveToNextAttribute());
                            reader.MoveToElement();
                        }
                        // The child loop runs only for a non-empty xf. The depth is taken on the
                        // xf start tag, so the loop stops at its end tag.
                        if (!reader.IsEmptyElement)
                        {
                            int depth2 = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.Depth <= depth2)
                                {
                                    break;
                                }
                                if (reader.NodeType == XmlNodeType.Element)
                                {
                                    if (reader.LocalName == "alignment")
                                    {
                                        xf.Extensions = StylesheetReader.ReadAlignment(reader);
                                    }

                                    else if (reader.LocalName == "protection")
                                    {
                                        // A protection child replaces the whole Protection value,
                                        // including the IsLocked default set above, with the
                                        // values ReadProtection returns.
                                        xf.Protection = StylesheetReader.ReadProtection(reader);
                                    }
                                }
                            }
                        }
                        // Added whether or not the xf had attributes or children, so each xf
                        // element produces exactly one style format.
                        sheet.AddStyleFormat(xf);
                    }
                }
            }
        }
        /// <summary>
        /// Parses each xf under cellXfs into a CellStyleKey and adds it with AddCellXf in file
        /// order. Its Has flags start false and are set only by apply, quotePrefix and pivotButton
        /// attributes, while IsLocked starts true. numFmtId is stored in CellXfIndex and xfId in
        /// NumFormatId, the field ReadStylesheet later bounds-checks.
        /// </summary>
        private static void ReadCellXfs(ISheetCore sheet, XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                return;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    return;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "xf")
                    {
                        CellStyleKey xf = default(CellStyleKey);
                        xf.Protection.IsLocked = true;
                        if (reader.MoveToFirstAttribute())
                        {
                            do
                            {
                                string localName;
                                if ((localName = reader.LocalName) != null)
                                {
                                    if (!(localName == "numFmtId"))
                                    {
                                        if (!(localName == "fontId"))
                                        {
                                            if (!(localName == "fillId"))
                                            {
                                                if (!(localName == "borderId"))
                                                {
                                                    if (!(localName == "xfId"))
                                                    {
                                                        if (!(localName == "applyNumberFormat"))
                                                        {
                                                            if (!(localName == "applyFont"))
                                                            {
                                                                if (!(localName == "applyFill"))
                                                                {
                                                                    if (!(localName == "applyBorder"))
                                                                    {
                                                                        if (!(localName == "applyAlignment"))
                                                                        {
                                                                            if (!(localName == "applyProtection"))
                                                                            {
                                                                                if (!(localName == "quotePrefix"))
                                                                                {
                                                                                    if (localName == "pivotButton")
                                                                                    {
                                                                                        xf.ShowPivotButton = reader.ReadContentAsBoolean();
                                                                                    }
                                                                                }
                                                                                else
                                                                                {
                                                                                    xf.HasQuotePrefix = reader.ReadContentAsBoolean();
                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                xf.HasProtection = reader.ReadContentAsBoolean();
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            xf.HasAlignment = reader.ReadContentAsBoolean();
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        xf.HasBorder = reader.ReadContentAsBoolean();
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    xf.HasFill = reader.ReadContentAsBoolean();
                                                                }
                                                            }
                                                            else
                                                            {
                                                                xf.HasFont = reader.ReadContentAsBoolean();
                                                            }
                                                        }
                                                        else
                                                        {
                                                            xf.HasFormatCode = reader.ReadContentAsBoolean();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        xf.NumFormatId = reader.ReadContentAsInt();
                                                    }
                                                }
                                                else
                                                {
                                                    xf.BorderId = reader.ReadContentAsInt();
                                                }
                                            }
                                            else
                                            {
                                                xf.FillId = reader.ReadContentAsInt();
                                            }
                                        }
                                        else
                                        {
                                            xf.FontId = reader.ReadContentAsInt();
                                        }
                                    }
                                    else
                                    {
                                        xf.CellXfIndex = reader.ReadContentAsInt();
                                    }
                                }
                            }

                            while (reader.MoveToNextAttribute());
                            reader.MoveToElement();
                        }
                        // Alignment and protection children are read only for a non-empty xf. Each
                        // one replaces the whole Extensions or Protection value.
                        if (!reader.IsEmptyElement)
                        {
                            int depth2 = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.Depth <= depth2)
                                {
                                    break;
                                }
                                if (reader.NodeType == XmlNodeType.Element)
                                {
                                    if (reader.LocalName == "alignment")
                                    {
                                        xf.Extensions = StylesheetReader.ReadAlignment(reader);
                                    }
                                    else if (reader.LocalName == "protection")
                                    {
                                        xf.Protection = StylesheetReader.ReadProtection(reader);
                                    }
                                }
                            }
                        }
                        // Added once per xf element, so the position in CellXfs follows the order
                        // of xf elements in the file.
                        sheet.AddCellXf(xf);
                    }
                }
            }
        }
        /// <summary>
        /// Called with the reader on the protection element; from an element, MoveToNextAttribute
        /// steps onto the first attribute, so every attribute is seen. hidden defaults to false and
        /// locked to true, and Modified records only the attributes present. Example:
        /// &lt;protection locked="0"/&gt; gives IsLocked false with Modified = Locked. The reader
        /// is left on the last attribute, and the caller's next Read moves past the element.
        /// </summary>
        private static CellProtection ReadProtection(XmlReader reader)
        {
            CellProtection protection = default(CellProtection);
            protection.IsHidden = false;
            protection.IsLocked = true;
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "hidden")
                {
                    protection.IsHidden = reader.ReadContentAsBoolean();
                    protection.Modified |= ProtectionState.Hidden;
                }
                else if (reader.LocalName == "locked")
                {
                    protection.IsLocked = reader.ReadContentAsBoolean();
                    protection.Modified |= ProtectionState.Locked;
                }
            }
            return protection;
        }
        /// <summary>
        /// Fills a 66-slot palette: up to 64 rgbColor entries go into slots 0 to 63. Whenever the
        /// element has content, slots 64 and 65 receive the DefaultColorSource WindowText and
        /// Window ARGB values. Fewer entries leave the remaining slots at 0, so 56 entries fill 0
        /// to 55 and leave 56 to 63 at 0. An empty element returns null.
        /// </summary>
        private static int[] ReadIndexedColors(XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                return null;
            }
            int depth = reader.Depth;
            int[] array = new int[66];
            int count = 0;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // The count is checked before the name, so once 64 colors are stored, the next
                    // element of any kind ends the read. ReadColors then goes on from that
                    // element.
                    if (count > 63)
                        break;

                    if (reader.LocalName == "rgbColor")
                    {
                        uint rgb = uint.Parse(reader.GetAttribute("rgb"), NumberStyles.HexNumber);
                        // The top byte is always forced to FF, unlike ReadColor, which sets it
                        // only when it is zero. For example, "00FF0000" and "80FF0000" both become
                        // 0xFFFF0000.
                        rgb |= 4278190080u;
                        array[count++] = (int)rgb;
                    }
                }
            }
            array[64] = DefaultColorSource.WindowText.ToArgb();
            array[65] = DefaultColorSource.Window.ToArgb();
            return array;
        }
        /// <summary>
        /// Returns one CellFormat3 per dxf child, in file order. An empty dxfs element gives an
        /// empty list, never null, so the callers' foreach loops need no check.
        /// </summary>
        private static List<CellFormat3> ReadDifferentialFormats(XmlReader reader)
        {
            List<CellFormat3> list = new List<CellFormat3>();
            if (reader.IsEmptyElement)
            {
                return list;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    return list;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "dxf")
                    {
                        CellFormat3 item = StylesheetReader.ReadDifferentialFormat(reader);
                        list.Add(item);
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Each recognised child fills its part and sets the matching StyleParts bit in
        /// AppliedFlags, so the format records which parts the dxf carries. An empty dxf returns a
        /// format with no flags.
        /// </summary>
        private static CellFormat3 ReadDifferentialFormat(XmlReader reader)
        {
            CellFormat3 format = new CellFormat3();
            if (reader.IsEmptyElement)
            {
                return format;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "font")
                    {
                        format.Font = StylesheetReader.ReadFont(reader);
                        format.AppliedFlags |= StyleParts.Font;
                    }
                    else if (reader.LocalName == "numFmt")
                    {
                        if (reader.MoveToFirstAttribute())
                        {
                            do
                            {
                                if (reader.LocalName == "formatCode")
                                {
                                    // In a dxf only formatCode is read, and it is kept verbatim.
                                    // numFmtId is ignored, and there is no unescaping or
                                    // line-break removal as in ReadNumberFormats.
                                    format.FormatCode = reader.ReadContentAsString();
                                    format.AppliedFlags |= StyleParts.FormatCode;
                                }
                            }
                            while (reader.MoveToNextAttribute());
                        }
                    }
                    else if (reader.LocalName == "fill")
                    {
                        format.Fill = StylesheetReader.ReadFill(reader);
                        format.AppliedFlags |= StyleParts.Fill;
                    }
                    else if (reader.LocalName == "border")
                    {
                        format.Border = StylesheetReader.ReadBorder(reader);
                        format.AppliedFlags |= StyleParts.Border;
                    }
                    else if (reader.LocalName == "alignment")
                    {
                        format.Alignment = StylesheetReader.ReadAlignment(reader);
                        format.AppliedFlags |= StyleParts.Alignment;
                    }
                    else if (reader.LocalName == "protection")
                    {
                        format.Protection = StylesheetReader.ReadProtection(reader);
                        format.AppliedFlags |= StyleParts.Protection;
                    }
                }
            }
            return format;
        }

        /// <summary>
        /// Reads alignment from attributes only; child elements are not read. Each recognised
        /// attribute stores its value and sets its CellAlignmentParts bit, and the reader is
        /// returned to the element at the end. Example: horizontal="center" wrapText="1" sets
        /// HAlignment and WrapText and leaves every other part unflagged.
        /// </summary>
        private static CellAlignment2 ReadAlignment(XmlReader reader)
        {
            CellAlignment2 alignment = new CellAlignment2();
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    string localName;
                    if ((localName = reader.LocalName) != null)
                    {
                        if (!(localName == "horizontal"))
                        {
                            if (!(localName == "vertical"))
                            {
                                if (!(localName == "indent"))
                                {
                                    if (!(localName == "wrapText"))
                                    {
                                        if (!(localName == "shrinkToFit"))
                                        {
                                            if (!(localName == "textRotation"))
                                            {
                                                if (!(localName == "readingOrder"))
                                                {
                                                    if (!(localName == "justifyLastLine"))
                                                    {
                                                        if (localName == "relativeIndent")
                                                        {
                                                            alignment.RelativeIndent = reader.ReadContentAsInt();
                                                            alignment.AppliedFlags |= CellAlignmentParts.RelativeIndent;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        alignment.JustifyLastLine = reader.ReadContentAsBoolean();
                                                        alignment.AppliedFlags |= CellAlignmentParts.JustifyLastLine;
                                                    }
                                                }
                                                else
                                                {
                                                    // readingOrder is cast straight from the integer.
                                                    // For example, readingOrder="2" gives
                                                    // (ReadingOrder)2.
                                                    alignment.TextReadingOrder = (ReadingOrder)reader.ReadContentAsInt();
                                                    alignment.AppliedFlags |= CellAlignmentParts.ReadingOrder;
                                                }
                                            }
                                            else
                                            {
                                                // textRotation is kept as a double, exactly as it
                                                // appears in the file.
                                                alignment.TextRotation = reader.ReadContentAsDouble();
                                                alignment.AppliedFlags |= CellAlignmentParts.TextRotation;
                                            }
                                        }
                                        else
                                        {
                                            alignment.ShrinkToFit = reader.ReadContentAsBoolean();
                                            alignment.AppliedFlags |= CellAlignmentParts.ShrinkToFit;
                                        }
                                    }
                                    else
                                    {
                                        alignment.WrapText = reader.ReadContentAsBoolean();
                                        alignment.AppliedFlags |= CellAlignmentParts.WrapText;
                                    }
                                }
                                else
                                {
                                    alignment.IndentLevel = reader.ReadContentAsInt();
                                    alignment.AppliedFlags |= CellAlignmentParts.Indent;
                                }
                            }
                            else
                            {
                                // vertical and horizontal are parsed ignoring case. Text that
                                // names no member of the target enum makes Enum.Parse throw.
                                alignment.VerticalAlign = (VerticalAlignment)Enum.Parse(typeof(VerticalAlignment), reader.ReadContentAsString(), true);
                                alignment.AppliedFlags |= CellAlignmentParts.VAlignment;
                            }
                        }
                        else
                        {
                            alignment.HorizontalAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), reader.ReadContentAsString(), true);
                            alignment.AppliedFlags |= CellAlignmentParts.HAlignment;
                        }
                    }
                }
                while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }
            return alignment;
        }
    }
}
