/*
 * Writes the workbook's style sheet part, xl/styles.xml, as SpreadsheetML by streaming an
 * XmlWriter over the package entry. WriteStyleSheet drives a fixed sequence of section writers.
 * Each reads its collection from document.RenderContext.Layout and emits a count attribute plus
 * one child per entry. Shared helpers such as WriteFont, WriteFill, WriteBorder, WriteAlignment,
 * WriteProtection and WriteColor serve both the indexed tables and the differential formats. When
 * options.IsResizable is set, a used-flags array and an old-to-new index map are computed once and
 * passed to the cell style, cell format and named style writers, so unused cell style formats are
 * dropped and references renumbered.
 */
namespace GrapeCity.Documents.Excel
{
    internal static class StyleSheetWriter
    {
        internal static void WriteStyleSheet(IPackageArchive archive, WorkbookDocument document, CommentOptions options)
        {
            // The writer is nested inside the stream's using block, so it is disposed, and its
            // buffered output flushed, before the stream is closed.
            IPackageEntry entry = archive.GetEntry("xl/styles.xml");
            global::System.Xml.XmlWriterSettings settings = new global::System.Xml.XmlWriterSettings();
            // A parameterless UTF8Encoding emits no byte order mark, so the part starts directly
            // with the XML declaration.
            settings.Encoding = new global::System.Text.UTF8Encoding();
            using (global::System.IO.Stream stream = entry.OpenStream())
            {
                using (global::System.Xml.XmlWriter writer = global::System.Xml.XmlWriter.Create(stream, settings))
                {
                    // standalone: true adds standalone="yes" to the XML declaration.
                    writer.WriteStartDocument(standalone: true);
                    writer.WriteStartElement("styleSheet", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
                    // The mc prefix and its Ignorable attribute let consumers that do not
                    // understand x14ac skip content in that namespace; x14ac is declared next so
                    // the prefix named in Ignorable resolves.
                    writer.WriteAttributeString("xmlns", "mc", null, "http://schemas.openxmlformats.org/markup-compatibility/2006");
                    writer.WriteAttributeString("mc", "Ignorable", null, "x14ac");
                    writer.WriteAttributeString("xmlns", "x14ac", null, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");
                    // Child sections are written in the sequence SpreadsheetML defines for
                    // styleSheet: numFmts, fonts, fills, borders, cellStyleXfs, cellXfs,
                    // cellStyles, dxfs, tableStyles, colors, extLst. Reordering these calls would
                    // produce a part that schema-validating readers reject.
                    WriteNumberFormats(writer, document);
                    WriteFonts(writer, document);
                    WriteFills(writer, document);
                    WriteBorders(writer, document);
                    // Both values are computed before any xf table is written because
                    // cellStyleXfs, cellXfs and cellStyles must agree on the renumbering. Both are
                    // null when IsResizable is false, and the three writers only read them when
                    // their removeUnused argument, the same flag, is true.
                    bool[] usedStyleFormats = GetUsedStyleFormats(document, options);
                    global::System.Collections.Generic.Dictionary<int, int> styleFormatMap = BuildStyleFormatMap(usedStyleFormats);
                    WriteCellStyleXfs(writer, document, usedStyleFormats, options.IsResizable);
                    // cellXfs takes only the map, since its own entries are never skipped; only
                    // their xfId references are renumbered.
                    WriteCellXfs(writer, document, styleFormatMap, options.IsResizable);
                    // cellStyles is written after both xf tables and reads the same used flags and
                    // map, so its xfId values point into the renumbered cellStyleXfs.
                    WriteCellStyles(writer, document, usedStyleFormats, styleFormatMap, options.IsResizable);
                    WriteDxfs(writer, document);
                    WriteTableStyles(writer, document);
                    WriteColors(writer, document);
                    WriteExtensionList(writer, document);
                    writer.WriteEndDocument();
                }
            }
        }

        /// <summary>
        /// Returns null unless options.IsResizable is set. Otherwise it returns one flag per
        /// NamedStyles entry, where slot k is true when some CellXfs entry has NumFormatId equal to
        /// k. Example: NamedStyles length 3 and CellXfs NumFormatIds 0, 2, 5 give [true, false,
        /// true].
        /// </summary>
        private static bool[] GetUsedStyleFormats(WorkbookDocument document, CommentOptions options)
        {
            bool[] used = null;
            if (options.IsResizable)
            {
                used = new bool[document.RenderContext.Layout.NamedStyles.Length];
                foreach (CellStyleKey item in document.RenderContext.Layout.CellXfs)
                {
                    // The bound check keeps NumFormatId values at or beyond the array length from
                    // throwing; such entries are simply not marked.
                    if (item.NumFormatId < used.Length)
                    {
                        used[item.NumFormatId] = true;
                    }
                }
            }
            return used;
        }

        /// <summary>
        /// Always writes an extLst element. It holds, in order: the x14 dxfs extension when
        /// RowStyles exists, the slicer styles extension, the x15 dxfs extension when SheetStyles
        /// exists, and finally an x15 extension carrying Caption when Caption is non-null.
        /// </summary>
        private static void WriteExtensionList(global::System.Xml.XmlWriter writer, WorkbookDocument document)
        {
            writer.WriteStartElement("extLst", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            ISheetCore layout = document.RenderContext.Layout;
            WriteX14Dxfs(writer, layout);
            WriteSlicerStyles(writer, layout);
            WriteX15Dxfs(writer, layout);
            if (document.RenderContext.Layout.Caption != null)
            {
                writer.WriteStartElement("ext");
                writer.WriteAttributeString("uri", "{9260A510-F301-46a8-8635-F512D64BE5F5}");
                writer.WriteAttributeString("xmlns", "x15", null, "http://schemas.microsoft.com/office/spreadsheetml/2010/11/main");
                // WriteRaw inserts Caption verbatim with no escaping, so it must already be
                // well-formed XML text for the x15 namespace declared on this ext element.
                writer.WriteRaw(document.RenderContext.Layout.Caption);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Emits an ext containing x14:dxfs only when RowStyles is non-null. It reads the first
        /// RowStyleCount items, so RowStyles must hold at least that many, and writes each one with
        /// WriteDxf, the same routine the main dxfs table uses.
        /// </summary>
        private static void WriteX14Dxfs(global::System.Xml.XmlWriter writer, ISheetCore layout)
        {
            if (layout.RowStyles != null)
            {
                writer.WriteStartElement("ext");
                writer.WriteAttributeString("uri", "{46F421CA-312F-682f-3DD2-61675219B42D}");
                writer.WriteAttributeString("xmlns", "x14", null, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
                writer.WriteStartElement("x14", "dxfs", null);
                // The count attribute and the loop bound both use RowStyleCount, so the count
                // always matches the number of dxf children written.
                writer.WriteAttributeString("count", layout.RowStyleCount.ToString());
                for (int i = 0; i < layout.RowStyleCount; i++)
                {
                    WriteDxf(writer, layout.RowStyles[i], layout);
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Same shape as WriteX14Dxfs but reads SheetStyles and SheetStyleCount and writes
        /// x15:dxfs; nothing is emitted when SheetStyles is null.
        /// </summary>
        private static void WriteX15Dxfs(global::System.Xml.XmlWriter writer, ISheetCore layout)
        {
            if (layout.SheetStyles != null)
            {
                writer.WriteStartElement("ext");
                writer.WriteAttributeString("uri", "{A0A4C193-F2C1-4fcb-8827-314CF55A85BB}");
                writer.WriteAttributeString("xmlns", "x15", null, "http://schemas.microsoft.com/office/spreadsheetml/2010/11/main");
                writer.WriteStartElement("x15", "dxfs", null);
                writer.WriteAttributeString("count", layout.SheetStyleCount.ToString());
                for (int i = 0; i < layout.SheetStyleCount; i++)
                {
                    WriteDxf(writer, layout.SheetStyles[i], layout);
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Always writes an ext holding an x14:slicerStyles element. Custom slicer styles are
        /// listed inside it only when the default style table has a Context.
        /// </summary>
        private static void WriteSlicerStyles(global::System.Xml.XmlWriter writer, ISheetCore layout)
        {
            writer.WriteStartElement("ext");
            writer.WriteAttributeString("uri", "{EB79DEF2-80B8-43e5-95BD-54CBDDF9020C}");
            writer.WriteAttributeString("xmlns", "x14", null, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
            writer.WriteStartElement("x14", "slicerStyles", null);
            // The defaultSlicerStyle attribute is written whether or not any custom slicer styles
            // follow.
            writer.WriteAttributeString("defaultSlicerStyle", layout.NameStyleTable.DefaultStyleTable.SlicerStyle);
            if (layout.NameStyleTable.DefaultStyleTable.Context != null)
            {
                // Only elements whose type is one of these eight are written under a slicer style;
                // every other element type of a definition is dropped.
                TableStyleElementType[] slicerElementTypes = new TableStyleElementType[]
                {
                    TableStyleElementType.UnselectedItemWithData,
                    TableStyleElementType.UnselectedItemWithNoData,
                    TableStyleElementType.SelectedItemWithData,
                    TableStyleElementType.SelectedItemWithNoData,
                    TableStyleElementType.HoveredUnselectedItemWithData,
                    TableStyleElementType.HoveredSelectedItemWithData,
                    TableStyleElementType.HoveredUnselectedItemWithNoData,
                    TableStyleElementType.HoveredSelectedItemWithNoData
                };
                foreach (TableStyleDefinition item in layout.NameStyleTable.DefaultStyleTable.Context.GetByCategory()["Slicer"])
                {
                    // A definition is written only when IsVisible is false and ShowColumnStripes
                    // is true; every other combination is skipped.
                    if ((item.IsVisible || !item.ShowColumnStripes))
                    {
                        continue;
                    }
                    writer.WriteStartElement("x14", "slicerStyle", null);
                    writer.WriteAttributeString("name", item.Name);
                    global::System.Collections.Generic.List<TableStyleElement2> elements = new global::System.Collections.Generic.List<TableStyleElement2>();
                    // Matching keeps the definition's own element order, not the order of
                    // slicerElementTypes. The inner break stops at the first match, so each
                    // element is added at most once.
                    foreach(TableStyleElement2 element in item.Elements)
                    {
                        foreach (TableStyleElementType type in slicerElementTypes)
                        {
                            if (element.ElementType == type)
                            {
                                elements.Add(element);
                                break;
                            }
                        }
                    }
                    // When nothing matches, the slicerStyle element is still written, holding only
                    // its name attribute.
                    if (elements.Count > 0)
                    {
                        writer.WriteStartElement("x14", "slicerStyleElements", null);
                        foreach (TableStyleElement2 element in elements)
                        {
                            writer.WriteStartElement("x14", "slicerStyleElement", null);
                            // The type attribute is the ToString of the value
                            // TableStyleElementMapper returns, and dxfId is the element's DxfIndex
                            // written unchanged.
                            writer.WriteAttributeString("type", TableStyleElementMapper.FromTableStyleElementType(element.ElementType).ToString());
                            writer.WriteAttributeString("dxfId", element.DxfIndex.ToString());
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Delegates the whole tableStyles element to TableXmlWriter, passing the element name and
        /// the default style table.
        /// </summary>
        private static void WriteTableStyles(global::System.Xml.XmlWriter writer, WorkbookDocument document)
        {
            IWorksheetModel context = document.RenderContext;
            TableXmlWriter.WriteTableStyles(writer, "", "tableStyles", "", context.Layout.NameStyleTable.DefaultStyleTable);
        }

        /// <summary>
        /// The colors element is written only when RenderContext is non-null and either
        /// CustomPalette or ColorList is non-null. Each child list also requires a non-zero length,
        /// so two empty arrays still produce an empty colors element.
        /// </summary>
        private static void WriteColors(global::System.Xml.XmlWriter writer, WorkbookDocument document)
        {
            IWorksheetModel context = document.RenderContext;
            if (context != null && (context.Layout.ColorList != null || context.Layout.CustomPalette != null))
            {
                writer.WriteStartElement("colors");
                if (context.Layout.CustomPalette != null && context.Layout.CustomPalette.Length != 0)
                {
                    writer.WriteStartElement("indexedColors");
                    // At most 63 palette entries are written; any further entries are ignored.
                    int colorCount = System.Math.Min(context.Layout.CustomPalette.Length, 63);
                    for (int i = 0; i < colorCount; i++)
                    {
                        int paletteColor = context.Layout.CustomPalette[i];
                        writer.WriteStartElement("rgbColor");
                        // Masking with 0xFFFFFF clears the top byte, and X8 pads to eight hex
                        // digits, so every value starts with 00. Example: 0xFF336699 is written as
                        // 00336699.
                        writer.WriteAttributeString("rgb", (paletteColor & 0xFFFFFF).ToString("X8"));
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                if (context.Layout.ColorList != null && context.Layout.ColorList.Length != 0)
                {
                    writer.WriteStartElement("mruColors");
                    ExcelColor[] recentColors = context.Layout.ColorList;
                    // Each recent color goes through WriteColor with autoToWrite false, so entries
                    // of Kind 0 or Auto produce no child element.
                    foreach (ExcelColor recentColor in recentColors)
                    {
                        WriteColor(writer, recentColor, "color");
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Counts qualifying formats first so the count attribute, which has to be written before
        /// the children, is known; the second loop applies the same test. A format qualifies when
        /// it is neither IsDefault nor IsCustom and has a non-empty FormatCode. When none qualify,
        /// numFmts is omitted entirely.
        /// </summary>
        private static void WriteNumberFormats(global::System.Xml.XmlWriter writer, WorkbookDocument document)
        {
            int customCount = 0;
            for (int i = 0; i < document.RenderContext.Layout.NumberFormatCount; i++)
            {
                NumberFormatState format = document.RenderContext.Layout.NumberFormats[i];
                if (format.IsDefault || format.IsCustom || string.IsNullOrEmpty(format.FormatCode))
                {
                    continue;
                }
                customCount++;
            }
            if (customCount <= 0)
            {
                return;
            }
            writer.WriteStartElement("numFmts");
            writer.WriteAttributeString("count", customCount.ToString(InvariantFormats.e));
            for (int j = 0; j < document.RenderContext.Layout.NumberFormatCount; j++)
            {
                NumberFormatState format = document.RenderContext.Layout.NumberFormats[j];
                if (!format.IsDefault && !format.IsCustom && !string.IsNullOrEmpty(format.FormatCode))
                {
                    // The numFmtId is the format's position j in NumberFormats, not a running
                    // count, so ids can have gaps. Example: qualifying formats at positions 164
                    // and 166 give ids 164 and 166 with count 2.
                    WriteNumberFormat(writer, j, format.FormatCode);
                }
            }
            writer.WriteEndElement();
        }

        private static void WriteNumberFormat(global::System.Xml.XmlWriter writer, int formatId, string formatCode)
        {
            writer.WriteStartElement("numFmt");
            writer.WriteAttributeString("numFmtId", formatId.ToString(InvariantFormats.e));
            // NUL characters are stripped because XML 1.0 cannot represent them and XmlWriter
            // rejects them by default.
            writer.WriteAttributeString("formatCode", formatCode.Replace("\0", ""));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes all of the first ColumnStyleCount entries of ColumnStyles, including null ones.
        /// WriteDxf renders a null as an empty dxf, so the number of children equals the count.
        /// </summary>
        private static void WriteDxfs(global::System.Xml.XmlWriter writer, WorkbookDocument document)
        {
            writer.WriteStartElement("dxfs");
            writer.WriteAttributeString("count", document.RenderContext.Layout.ColumnStyleCount.ToString(InvariantFormats.e));
            for (int i = 0; i < document.RenderContext.Layout.ColumnStyleCount; i++)
            {
                CellFormat3 format = document.RenderContext.Layout.ColumnStyles[i];
                WriteDxf(writer, format, document.RenderContext.Layout);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one differential format; a null format gives an empty dxf element. Each part is
        /// emitted only when its bit is set in AppliedFlags and, except for protection, its object
        /// is non-null. Parts go in the order font, number format, fill, alignment, border,
        /// protection.
        /// </summary>
        internal static void WriteDxf(global::System.Xml.XmlWriter writer, CellFormat3 format, ISheetCore layout)
        {
            writer.WriteStartElement("dxf");
            if (format != null)
            {
                if ((format.AppliedFlags & StyleParts.Font) == StyleParts.Font && format.Font != null)
                {
                    WriteFont(writer, format.Font);
                }
                if ((format.AppliedFlags & StyleParts.FormatCode) == StyleParts.FormatCode && format.FormatCode != null)
                {
                    // The id comes from layout.GetNumberFormatId for the code, not from a position
                    // in NumberFormats.
                    WriteNumberFormat(writer, layout.GetNumberFormatId(format.FormatCode), format.FormatCode);
                }
                if ((format.AppliedFlags & StyleParts.Fill) == StyleParts.Fill && format.Fill != null)
                {
                    WriteFill(writer, format.Fill);
                }
                if ((format.AppliedFlags & StyleParts.Alignment) == StyleParts.Alignment && format.Alignment != null)
                {
                    WriteAlignment(writer, format.Alignment);
                }
                if ((format.AppliedFlags & StyleParts.Border) == StyleParts.Border && format.Border != null)
                {
                    WriteBorder(writer, format.Border);
                }
                if ((format.AppliedFlags & StyleParts.Protection) == StyleParts.Protection)
                {
                    WriteProtection(writer, format.Protection);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each attribute appears only when its bit is set in Modified, so an unmodified protection
        /// writes a bare protection element.
        /// </summary>
        private static void WriteProtection(global::System.Xml.XmlWriter writer, CellProtection protection)
        {
            writer.WriteStartElement("protection");
            if ((protection.Modified & ProtectionState.Locked) == ProtectionState.Locked)
            {
                writer.WriteAttributeString("locked", protection.IsLocked ? "1" : "0");
            }
            if ((protection.Modified & ProtectionState.Hidden) == ProtectionState.Hidden)
            {
                writer.WriteAttributeString("hidden", protection.IsHidden ? "1" : "0");
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Only parts flagged in AppliedFlags become attributes. Enum values are passed by name
        /// through StringHelper.ToCamelCase, except readingOrder, which is written as the enum's
        /// integer value.
        /// </summary>
        private static void WriteAlignment(global::System.Xml.XmlWriter writer, CellAlignment2 alignment)
        {
            writer.WriteStartElement("alignment");
            if ((alignment.AppliedFlags & CellAlignmentParts.HAlignment) == CellAlignmentParts.HAlignment)
            {
                writer.WriteAttributeString("horizontal", StringHelper.ToCamelCase(alignment.HorizontalAlign.ToString()));
            }
            if ((alignment.AppliedFlags & CellAlignmentParts.VAlignment) == CellAlignmentParts.VAlignment)
            {
                writer.WriteAttributeString("vertical", StringHelper.ToCamelCase(alignment.VerticalAlign.ToString()));
            }
            if ((alignment.AppliedFlags & CellAlignmentParts.TextRotation) == CellAlignmentParts.TextRotation)
            {
                writer.WriteAttributeString("textRotation", alignment.TextRotation.ToString(InvariantFormats.e));
            }
            if ((alignment.AppliedFlags & CellAlignmentParts.WrapText) == CellAlignmentParts.WrapText)
            {
                writer.WriteAttributeString("wrapText", alignment.WrapText ? "1" : "0");
            }
            if ((alignment.AppliedFlags & CellAlignmentParts.Indent) == CellAlignmentParts.Indent)
            {
                writer.WriteAttributeString("indent", alignment.IndentLevel.ToString(InvariantFormats.e));
            }
            if ((alignment.AppliedFlags & CellAlignmentParts.JustifyLastLine) == CellAlignmentParts.JustifyLastLine)
            {
                writer.WriteAttributeString("justifyLastLine", alignment.JustifyLastLine ? "1" : "0");
            }
            if ((alignment.AppliedFlags & CellAlignmentParts.ShrinkToFit) == CellAlignmentParts.ShrinkToFit)
            {
                writer.WriteAttributeString("shrinkToFit", alignment.ShrinkToFit ? "1" : "0");
            }
            if ((alignment.AppliedFlags & CellAlignmentParts.ReadingOrder) == CellAlignmentParts.ReadingOrder)
            {
                writer.WriteAttributeString("readingOrder", ((int)(alignment.TextReadingOrder)).ToString(InvariantFormats.e));
            }
            if ((alignment.AppliedFlags & CellAlignmentParts.RelativeIndent) == CellAlignmentParts.RelativeIndent)
            {
                writer.WriteAttributeString("relativeIndent", alignment.RelativeIndent.ToString(InvariantFormats.e));
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Omitted when DefaultStyleIndex is zero; otherwise the first DefaultStyleIndex entries of
        /// NamedStyles are considered.
        /// </summary>
        private static void WriteCellStyles(global::System.Xml.XmlWriter writer, WorkbookDocument document, bool[] usedStyleFormats, global::System.Collections.Generic.Dictionary<int, int> styleFormatMap, bool removeUnused)
        {
            ISheetCore layout = document.RenderContext.Layout;
            int styleCount = layout.DefaultStyleIndex;
            if (styleCount != 0)
            {
                StyleRecord[] styles = layout.NamedStyles;
                writer.WriteStartElement("cellStyles");
                writer.WriteAttributeString("count", styleCount.ToString(InvariantFormats.e));
                for (int i = 0; i < styleCount; i++)
                {
                    StyleRecord style = styles[i];
                    // With removeUnused true, a style whose XfId lies outside usedStyleFormats or
                    // is unused is skipped. A kept style's xfId is renumbered through
                    // styleFormatMap, and the used test guarantees the lookup finds the key.
                    if (removeUnused && (style.XfId >= usedStyleFormats.Length || !usedStyleFormats[style.XfId]))
                    {
                        continue;
                    }
                    writer.WriteStartElement("cellStyle");
                    writer.WriteAttributeString("name", style.Name);
                    if (removeUnused)
                    {
                        writer.WriteAttributeString("xfId", styleFormatMap[style.XfId].ToString(InvariantFormats.e));
                    }
                    else
                    {
                        writer.WriteAttributeString("xfId", style.XfId.ToString(InvariantFormats.e));
                    }
                    // builtinId is written for zero and above, so a negative BuiltinId means the
                    // attribute is left out.
                    if (style.BuiltinId >= 0)
                    {
                        writer.WriteAttributeString("builtinId", style.BuiltinId.ToString(InvariantFormats.e));
                    }
                    if (style.CustomBuiltin)
                    {
                        writer.WriteAttributeString("customBuiltin", "1");
                    }
                    if (style.Hidden)
                    {
                        writer.WriteAttributeString("hidden", "1");
                    }
                    // iLevel appears only when Level is above zero.
                    if (style.Level > 0)
                    {
                        writer.WriteAttributeString("iLevel", style.Level.ToString(InvariantFormats.e));
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Maps each used old index to its position among the used entries, packing them densely;
        /// returns null for null input. Example: [true, false, true, true] gives 0→0, 2→1, 3→2.
        /// </summary>
        private static global::System.Collections.Generic.Dictionary<int, int> BuildStyleFormatMap(bool[] usedStyleFormats)
        {
            if (usedStyleFormats == null)
            {
                return null;
            }
            global::System.Collections.Generic.Dictionary<int, int> map = new global::System.Collections.Generic.Dictionary<int, int>();
            int oldIndex = 0;
            int newIndex = 0;
            for (int i = 0; i < usedStyleFormats.Length; i++)
            {
                if (usedStyleFormats[i])
                {
                    map.Add(oldIndex, newIndex);
                    newIndex++;
                }
                oldIndex++;
            }
            return map;
        }

        /// <summary>
        /// Writes the first LastColumn entries of CellXfs as xf elements; the count attribute and
        /// the loop bound share that value.
        /// </summary>
        private static void WriteCellXfs(global::System.Xml.XmlWriter writer, WorkbookDocument document, global::System.Collections.Generic.Dictionary<int, int> styleFormatMap, bool removeUnused)
        {
            writer.WriteStartElement("cellXfs");
            writer.WriteAttributeString("count", document.RenderContext.Layout.LastColumn.ToString(InvariantFormats.e));
            for (int i = 0; i < document.RenderContext.Layout.LastColumn; i++)
            {
                CellStyleKey xf = document.RenderContext.Layout.CellXfs[i];
                writer.WriteStartElement("xf");
                // numFmtId is taken from CellXfIndex, while xfId below comes from NumFormatId.
                writer.WriteAttributeString("numFmtId", xf.CellXfIndex.ToString(InvariantFormats.e));
                writer.WriteAttributeString("fontId", xf.FontId.ToString(InvariantFormats.e));
                writer.WriteAttributeString("fillId", xf.FillId.ToString(InvariantFormats.e));
                writer.WriteAttributeString("borderId", xf.BorderId.ToString(InvariantFormats.e));
                // With removeUnused true, xfId is written through styleFormatMap. It is omitted
                // when NumFormatId has no entry, which happens when that id was at or beyond the
                // NamedStyles length in GetUsedStyleFormats. Otherwise the raw NumFormatId is
                // written.
                if (removeUnused)
                {
                    if (styleFormatMap.ContainsKey(xf.NumFormatId))
                    {
                        writer.WriteAttributeString("xfId", styleFormatMap[xf.NumFormatId].ToString(InvariantFormats.e));
                    }
                }
                else
                {
                    writer.WriteAttributeString("xfId", xf.NumFormatId.ToString(InvariantFormats.e));
                }
                // Each of these flags is written only as "1" when set; a false flag leaves the
                // attribute out.
                if (xf.HasQuotePrefix)
                {
                    writer.WriteAttributeString("quotePrefix", "1");
                }
                if (xf.ShowPivotButton)
                {
                    writer.WriteAttributeString("pivotButton", "1");
                }
                if (xf.HasFormatCode)
                {
                    writer.WriteAttributeString("applyNumberFormat", "1");
                }
                if (xf.HasFont)
                {
                    writer.WriteAttributeString("applyFont", "1");
                }
                if (xf.HasFill)
                {
                    writer.WriteAttributeString("applyFill", "1");
                }
                if (xf.HasBorder)
                {
                    writer.WriteAttributeString("applyBorder", "1");
                }
                if (xf.HasAlignment)
                {
                    writer.WriteAttributeString("applyAlignment", "1");
                }
                if (xf.HasProtection)
                {
                    writer.WriteAttributeString("applyProtection", "1");
                }
                if (xf.Extensions != null)
                {
                    // ApplyDefaults runs before AppliedFlags is checked, so the test sees the
                    // state after defaults. An alignment child is written only if some flag
                    // remains set.
                    xf.Extensions.ApplyDefaults();
                    if ((int)(xf.Extensions.AppliedFlags) != 0)
                    {
                        WriteAlignment(writer, xf.Extensions);
                    }
                }
                // Protection is dereferenced without a null check, so every xf must carry one; the
                // protection child appears only when Modified is non-zero after defaults.
                xf.Protection.ApplyDefaults();
                if ((int)(xf.Protection.Modified) != 0)
                {
                    WriteProtection(writer, xf.Protection);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes cellStyleXfs from StyleFormats. With removeUnused true, an index outside
        /// usedStyleFormats or marked unused is skipped, so the kept entries take the dense
        /// positions that BuildStyleFormatMap assigns.
        /// </summary>
        private static void WriteCellStyleXfs(global::System.Xml.XmlWriter writer, WorkbookDocument document, bool[] usedStyleFormats, bool removeUnused)
        {
            ISheetCore layout = document.RenderContext.Layout;
            writer.WriteStartElement("cellStyleXfs");
            writer.WriteAttributeString("count", layout.StyleFormatCount.ToString(InvariantFormats.e));
            for (int i = 0; i < layout.StyleFormatCount; i++)
            {
                if (removeUnused && (i >= usedStyleFormats.Length || !usedStyleFormats[i]))
                {
                    continue;
                }
                CellXfKey xf = layout.StyleFormats[i];
                writer.WriteStartElement("xf");
                writer.WriteAttributeString("numFmtId", xf.XfIndex.ToString(InvariantFormats.e));
                writer.WriteAttributeString("fontId", xf.FontId.ToString(InvariantFormats.e));
                writer.WriteAttributeString("fillId", xf.FillId.ToString(InvariantFormats.e));
                writer.WriteAttributeString("borderId", xf.BorderId.ToString(InvariantFormats.e));
                // Apply attributes are emitted only with the value "0", each when one of xf's
                // Apply flags is false; a set flag leaves its attribute out.
                if (!xf.ApplyFont)
                {
                    writer.WriteAttributeString("applyNumberFormat", "0");
                }
                if (!xf.ApplyBorder)
                {
                    writer.WriteAttributeString("applyFont", "0");
                }
                if (!xf.ApplyFill)
                {
                    writer.WriteAttributeString("applyFill", "0");
                }
                if (!xf.ApplyNumberFormat)
                {
                    writer.WriteAttributeString("applyBorder", "0");
                }
                if (!xf.ApplyAlignment)
                {
                    writer.WriteAttributeString("applyAlignment", "0");
                }
                if (!xf.ApplyProtection)
                {
                    writer.WriteAttributeString("applyProtection", "0");
                }
                if (xf.QuotePrefix)
                {
                    writer.WriteAttributeString("pivotButton", "1");
                }
                if (xf.ShowPivotButton)
                {
                    writer.WriteAttributeString("quotePrefix", "1");
                }
                // As in WriteCellXfs, Extensions and Protection get ApplyDefaults before their
                // flags decide whether an alignment or protection child is written.
                if (xf.Extensions != null)
                {
                    xf.Extensions.ApplyDefaults();
                    if ((int)(xf.Extensions.AppliedFlags) != 0)
                    {
                        WriteAlignment(writer, xf.Extensions);
                    }
                }
                xf.Protection.ApplyDefaults();
                if ((int)(xf.Protection.Modified) != 0)
                {
                    WriteProtection(writer, xf.Protection);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// The count and loop bound come from LastRow, and entries are read from ColumnStyles2.
        /// </summary>
        private static void WriteBorders(global::System.Xml.XmlWriter writer, WorkbookDocument document)
        {
            writer.WriteStartElement("borders");
            int borderCount = document.RenderContext.Layout.LastRow;
            writer.WriteAttributeString("count", borderCount.ToString(InvariantFormats.e));
            for (int i = 0; i < borderCount; i++)
            {
                // ApplyDefaults and the edge flag changes are made on the object returned by
                // Clone. Left, right, top, bottom and diagonal are forced on, so every border has
                // those five edge elements even when an edge was never set; vertical and
                // horizontal stay as flagged.
                CellBorders borders = document.RenderContext.Layout.ColumnStyles2[i].Clone();
                borders.ApplyDefaults();
                borders.EdgeFlags |= (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Diagonal);
                WriteBorder(writer, borders);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the diagonalUp, diagonalDown and outline attributes only when their flags are
        /// set. Edge children follow in the fixed order left, right, top, bottom, diagonal,
        /// vertical, horizontal.
        /// </summary>
        private static void WriteBorder(global::System.Xml.XmlWriter writer, CellBorders borders)
        {
            writer.WriteStartElement("border");
            if ((borders.EdgeFlags & BorderEdges.DiagonalUp) == BorderEdges.DiagonalUp)
            {
                writer.WriteAttributeString("diagonalUp", borders.DiagonalUp ? "1" : "0");
            }
            if ((borders.EdgeFlags & BorderEdges.DiagonalDown) == BorderEdges.DiagonalDown)
            {
                writer.WriteAttributeString("diagonalDown", borders.DiagonalDown ? "1" : "0");
            }
            if ((borders.EdgeFlags & BorderEdges.Outline) == BorderEdges.Outline)
            {
                writer.WriteAttributeString("outline", borders.Outline ? "1" : "0");
            }
            if ((borders.EdgeFlags & BorderEdges.Left) == BorderEdges.Left)
            {
                WriteBorderEdge(writer, borders.LeftBorder, "left");
            }
            if ((borders.EdgeFlags & BorderEdges.Right) == BorderEdges.Right)
            {
                WriteBorderEdge(writer, borders.RightBorder, "right");
            }
            if ((borders.EdgeFlags & BorderEdges.Top) == BorderEdges.Top)
            {
                WriteBorderEdge(writer, borders.TopBorder, "top");
            }
            if ((borders.EdgeFlags & BorderEdges.Bottom) == BorderEdges.Bottom)
            {
                WriteBorderEdge(writer, borders.BottomBorder, "bottom");
            }
            if ((borders.EdgeFlags & BorderEdges.Diagonal) == BorderEdges.Diagonal)
            {
                WriteBorderEdge(writer, borders.DiagonalBorder, "diagonal");
            }
            if ((borders.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical)
            {
                WriteBorderEdge(writer, borders.VerticalBorder, "vertical");
            }
            if ((borders.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal)
            {
                WriteBorderEdge(writer, borders.HorizontalBorder, "horizontal");
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Always writes the named element. style is omitted when its flag is off or LineStyle is
        /// zero, leaving an edge with no line.
        /// </summary>
        private static void WriteBorderEdge(global::System.Xml.XmlWriter writer, BorderEdge edge, string elementName)
        {
            writer.WriteStartElement(elementName);
            if ((edge.PartFlags & BorderParts.Style) == BorderParts.Style && (int)(edge.LineStyle) != 0)
            {
                writer.WriteAttributeString("style", StringHelper.ToCamelCase(edge.LineStyle.ToString()));
            }
            if ((edge.PartFlags & BorderParts.Color) == BorderParts.Color)
            {
                ExcelColor color = edge.Color;
                // A color of Kind 0 is turned into Auto and autoToWrite is true. A flagged edge
                // color of Kind 0 or Auto therefore yields a color element with auto="1" instead
                // of being dropped.
                if ((byte)(color.Kind) == 0)
                {
                    color.Kind = ColorKind.Auto;
                }
                WriteColor(writer, color, "color", autoToWrite: true);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// The count and loop bound come from FirstColumn, and entries from RowStyles2.
        /// </summary>
        private static void WriteFills(global::System.Xml.XmlWriter writer, WorkbookDocument document)
        {
            writer.WriteStartElement("fills");
            int fillCount = document.RenderContext.Layout.FirstColumn;
            writer.WriteAttributeString("count", fillCount.ToString(InvariantFormats.e));
            for (int i = 0; i < fillCount; i++)
            {
                StyleBase fill = document.RenderContext.Layout.RowStyles2[i];
                PatternFillStyle patternFill = fill as PatternFillStyle;
                // Solid pattern fills are cloned, and SwapColors is called on the object Clone
                // returns before writing; other fills are written as read.
                if (patternFill != null && patternFill.PatternType == FillPattern.Solid)
                {
                    patternFill = patternFill.Clone() as PatternFillStyle;
                    patternFill.SwapColors();
                    fill = patternFill;
                }
                // ApplyDefaults runs on whichever object is about to be written: the clone for
                // solid fills, otherwise the entry from RowStyles2.
                fill.ApplyDefaults();
                WriteFill(writer, fill);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Dispatches on the exact runtime type, so a subclass of either fill type, or any other
        /// type, produces an empty fill element.
        /// </summary>
        private static void WriteFill(global::System.Xml.XmlWriter writer, StyleBase fill)
        {
            writer.WriteStartElement("fill");
            if (typeof(PatternFillStyle) == fill.GetType())
            {
                PatternFillStyle patternFill = fill as PatternFillStyle;
                writer.WriteStartElement("patternFill");
                // patternType, fgColor and bgColor are each written only when their bit is set in
                // Flags.
                if ((patternFill.Flags & FillParts.PatterType) == FillParts.PatterType)
                {
                    writer.WriteAttributeString("patternType", StringHelper.ToCamelCase(patternFill.PatternType.ToString()));
                }
                if ((patternFill.Flags & FillParts.Foreground) == FillParts.Foreground)
                {
                    WriteColor(writer, patternFill.Foreground, "fgColor");
                }
                if ((patternFill.Flags & FillParts.Background) == FillParts.Background)
                {
                    WriteColor(writer, patternFill.Background, "bgColor");
                }
                writer.WriteEndElement();
            }
            else if (typeof(GradientFillStyle) == fill.GetType())
            {
                GradientFillStyle gradientFill = fill as GradientFillStyle;
                writer.WriteStartElement("gradientFill");
                // Each gradient attribute is written only when it is non-zero. Stops follow in
                // collection order and are skipped when Stops is null or empty.
                if ((int)(gradientFill.FillType) != 0)
                {
                    writer.WriteAttributeString("type", StringHelper.ToCamelCase(gradientFill.FillType.ToString()));
                }
                if (gradientFill.Degree != 0.0)
                {
                    writer.WriteAttributeString("degree", gradientFill.Degree.ToString(InvariantFormats.e));
                }
                if (gradientFill.Left != 0.0)
                {
                    writer.WriteAttributeString("left", gradientFill.Left.ToString(InvariantFormats.e));
                }
                if (gradientFill.Right != 0.0)
                {
                    writer.WriteAttributeString("right", gradientFill.Right.ToString(InvariantFormats.e));
                }
                if (gradientFill.Top != 0.0)
                {
                    writer.WriteAttributeString("top", gradientFill.Top.ToString(InvariantFormats.e));
                }
                if (gradientFill.Bottom != 0.0)
                {
                    writer.WriteAttributeString("bottom", gradientFill.Bottom.ToString(InvariantFormats.e));
                }
                if (gradientFill.Stops != null && gradientFill.Stops.Count > 0)
                {
                    foreach (GradientStop5 item in gradientFill.Stops)
                    {
                        WriteGradientStop(writer, item);
                    }
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private static void WriteGradientStop(global::System.Xml.XmlWriter writer, GradientStop5 stop)
        {
            writer.WriteStartElement("stop");
            // A position of exactly -1.0 omits the position attribute. The stop's color is always
            // passed to WriteColor, which writes nothing for Kind 0 or Auto.
            if (!stop.Position.Equals(-1.0))
            {
                writer.WriteAttributeString("position", stop.Position.ToString(InvariantFormats.e));
            }
            WriteColor(writer, stop.Color, "color");
            writer.WriteEndElement();
        }

        /// <summary>
        /// The count and loop bound come from FirstRow, and entries from CellStyles. ApplyDefaults
        /// is called on each font from CellStyles before writing.
        /// </summary>
        private static void WriteFonts(global::System.Xml.XmlWriter writer, WorkbookDocument document)
        {
            writer.WriteStartElement("fonts");
            writer.WriteAttributeString("count", document.RenderContext.Layout.FirstRow.ToString(InvariantFormats.e));
            for (int i = 0; i < document.RenderContext.Layout.FirstRow; i++)
            {
                FontStyle2 font = document.RenderContext.Layout.CellStyles[i];
                font.ApplyDefaults();
                WriteFont(writer, font);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each font part is written only when its bit is set in Flags, in a fixed child order.
        /// Boolean parts write an element with no val when true and val="0" when false.
        /// </summary>
        private static void WriteFont(global::System.Xml.XmlWriter writer, FontStyle2 font)
        {
            writer.WriteStartElement("font");
            if ((font.Flags & FontParts.Bold) == FontParts.Bold)
            {
                writer.WriteStartElement("b");
                if (!font.Bold)
                {
                    writer.WriteAttributeString("val", "0");
                }
                writer.WriteEndElement();
            }
            if ((font.Flags & FontParts.Italic) == FontParts.Italic)
            {
                writer.WriteStartElement("i");
                if (!font.Italic)
                {
                    writer.WriteAttributeString("val", "0");
                }
                writer.WriteEndElement();
            }
            if ((font.Flags & FontParts.Strike) == FontParts.Strike)
            {
                writer.WriteStartElement("strike");
                if (!font.Strike)
                {
                    writer.WriteAttributeString("val", "0");
                }
                writer.WriteEndElement();
            }
            if ((font.Flags & FontParts.Condense) == FontParts.Condense)
            {
                writer.WriteStartElement("condense");
                if (!font.Condense)
                {
                    writer.WriteAttributeString("val", "0");
                }
                writer.WriteEndElement();
            }
            if ((font.Flags & FontParts.Extend) == FontParts.Extend)
            {
                writer.WriteStartElement("extend");
                if (!font.Extend)
                {
                    writer.WriteAttributeString("val", "0");
                }
                writer.WriteEndElement();
            }
            if ((font.Flags & FontParts.Outline) == FontParts.Outline)
            {
                writer.WriteStartElement("outline");
                if (!font.Outline)
                {
                    writer.WriteAttributeString("val", "0");
                }
                writer.WriteEndElement();
            }
            if ((font.Flags & FontParts.Shadow) == FontParts.Shadow)
            {
                writer.WriteStartElement("shadow");
                if (!font.Shadow)
                {
                    writer.WriteAttributeString("val", "0");
                }
                writer.WriteEndElement();
            }
            if ((font.Flags & FontParts.Underline) == FontParts.Underline)
            {
                writer.WriteStartElement("u");
                // A Single underline is written as a bare u element; other values carry their name
                // through StringHelper.ToCamelCase.
                if (font.Underline != UnderlineType.Single)
                {
                    writer.WriteAttributeString("val", StringHelper.ToCamelCase(font.Underline.ToString()));
                }
                writer.WriteEndElement();
            }
            if ((font.Flags & FontParts.VertAlign) == FontParts.VertAlign)
            {
                writer.WriteStartElement("vertAlign");
                writer.WriteAttributeString("val", StringHelper.ToCamelCase(font.VertAlign.ToString()));
                writer.WriteEndElement();
            }
            if ((font.Flags & FontParts.Size) == FontParts.Size)
            {
                writer.WriteStartElement("sz");
                writer.WriteAttributeString("val", font.Size.ToString(InvariantFormats.e));
                writer.WriteEndElement();
            }
            if ((font.Flags & FontParts.Color) == FontParts.Color)
            {
                WriteColor(writer, font.Color, "color");
            }
            if ((font.Flags & FontParts.Name) == FontParts.Name)
            {
                writer.WriteStartElement("name");
                // The cleaned name is assigned back to font.Name before being written, so the font
                // object keeps the cleaned value after this call.
                font.Name = StringCleaner.Clean(font.Name);
                writer.WriteAttributeString("val", font.Name);
                writer.WriteEndElement();
            }
            if ((font.Flags & FontParts.Family) == FontParts.Family)
            {
                writer.WriteStartElement("family");
                writer.WriteAttributeString("val", font.Family.ToString(InvariantFormats.e));
                writer.WriteEndElement();
            }
            if ((font.Flags & FontParts.CharSet) == FontParts.CharSet)
            {
                writer.WriteStartElement("charset");
                writer.WriteAttributeString("val", font.CharSet.ToString(InvariantFormats.e));
                writer.WriteEndElement();
            }
            if ((font.Flags & FontParts.Scheme) == FontParts.Scheme)
            {
                writer.WriteStartElement("scheme");
                writer.WriteAttributeString("val", StringHelper.ToCamelCase(font.Scheme.ToString()));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes nothing for Kind 0, and nothing for Auto unless autoToWrite is true. Otherwise it
        /// writes elementName with one attribute chosen by Kind, plus tint when Tint is non-zero. A
        /// Kind the switch does not match gets an element with at most a tint attribute.
        /// </summary>
        public static void WriteColor(global::System.Xml.XmlWriter writer, ExcelColor color, string elementName, bool autoToWrite = false)
        {
            if ((byte)(color.Kind) == 0)
            {
                return;
            }
            if (color.Kind == ColorKind.Auto && !autoToWrite)
            {
                return;
            }
            writer.WriteStartElement(elementName);
            switch (color.Kind)
            {
                case ColorKind.Index:
                    // Index and Theme kinds write Value as a decimal number; only RGB is written
                    // in hex.
                    writer.WriteAttributeString("indexed", color.Value.ToString(InvariantFormats.e));
                    break;
                case ColorKind.RGB:
                    {
                        // The top byte is alpha. A non-opaque color is blended over white per
                        // channel as 255 - alpha + alpha/255 * channel, then written as opaque.
                        // Example: with alpha 128, red 255 gives 127 + 128 = 255 and a channel of
                        // 0 gives 127, so 0x80FF0000 becomes FFFF7F7F.
                        int alpha = color.Value >> 24 & 0xFF;
                        if (alpha != 255)
                        {
                            int red = color.Value >> 16 & 0xFF;
                            int green = color.Value >> 8 & 0xFF;
                            int blue = color.Value & 0xFF;
                            red = (int)System.Math.Round(255.0 - alpha + alpha / 255.0 * red);
                            green = (int)System.Math.Round(255.0 - alpha + alpha / 255.0 * green);
                            blue = (int)System.Math.Round(255.0 - alpha + alpha / 255.0 * blue);
                            // OR-ing with the long 0xFF000000L forces an FF alpha byte and makes
                            // the expression a long, so X prints the positive eight-digit value
                            // FFRRGGBB.
                            writer.WriteAttributeString("rgb", (red << 16 | green << 8 | blue | 0xFF000000L).ToString("X"));
                        }
                        else
                        {
                            // With alpha 255 the int is negative, and X prints its
                            // two's-complement form: eight digits starting with FF.
                            writer.WriteAttributeString("rgb", color.Value.ToString("X"));
                        }
                        break;
                    }
                case ColorKind.Theme:
                    writer.WriteAttributeString("theme", color.Value.ToString(InvariantFormats.e));
                    break;
                case ColorKind.Auto:
                    writer.WriteAttributeString("auto", "1");
                    break;
            }
            if (color.Tint != 0.0)
            {
                writer.WriteAttributeString("tint", color.Tint.ToString(InvariantFormats.e));
            }
            writer.WriteEndElement();
        }
    }
}
