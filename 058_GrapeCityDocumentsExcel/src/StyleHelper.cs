/*
 * StyleTableBuilder moves style data between an IStyleRegistry and an ISheetCore in both
 * directions. Write rebuilds one CellFormatState per deduplicated StyleKey2, in the key's index
 * order. While doing so, it gathers the ColumnSpecs and override parts the keys refer to into
 * lists and stores those lists on the registry. WriteAll clears the sheet's cache, copies the
 * registry's formats, named styles, fonts, fills, borders, number formats, cell formats and style
 * lists onto the sheet, and returns registry-to-sheet cell format indices. Style formats go first
 * because named style records and cell formats are remapped through the index map they fill.
 * StyleKey2 is the value-equality key used in Write's dictionary.
 */
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    partial class StyleTableBuilder
    {
        /// <summary>
        /// Target of Write and source of WriteAll.
        /// </summary>
        private readonly IStyleRegistry registry;

        public StyleTableBuilder(IStyleRegistry registry)
        {
            this.registry = registry;
        }

        /// <summary>
        /// Precondition: the values of dedupDict are exactly 0..Count-1, with no gaps or repeats. A
        /// value outside that range throws IndexOutOfRangeException. A repeated value leaves a null
        /// slot, which fails when the loop reads key.Format.
        /// </summary>
        public void Write(
            Dictionary<StyleKey2, int> dedupDict,
            ISheetCore sheet, IdentifiedCollection<ColumnSpec> columnSpecs, IdentifiedCollection<StyleOverride> overrides)
        {
            // Inverts the dictionary so that states are appended in value order. Position i of
            // PivotFormatsA then belongs to the key whose value is i.
            StyleKey2[] sortedKeys = new StyleKey2[dedupDict.Count];
            foreach (var pair in dedupDict)
            {
                sortedKeys[pair.Value] = pair.Key;
            }

            // Each list gathers the distinct items referenced by all keys. The index from
            // AddOrIndexOf is written into the state, and the list is copied to the registry after
            // the loop, so states and lists are built in the same pass.
            UniqueList<ColumnSpec> specs = new UniqueList<ColumnSpec>();
            UniqueList<IReadOnlyList<StyleEntry2>> dropDowns = new UniqueList<IReadOnlyList<StyleEntry2>>();
            UniqueList<IReadOnlyList<AutoIo.Styles.CellStyleData>> cellButtons = new UniqueList<IReadOnlyList<AutoIo.Styles.CellStyleData>>();
            UniqueList<IReadOnlyList<StyleRule>> decorations = new UniqueList<IReadOnlyList<StyleRule>>();
            UniqueList<IReadOnlyList<StyleFlags>> masks = new UniqueList<IReadOnlyList<StyleFlags>>();
            UniqueList<ImageSource2> images = new UniqueList<ImageSource2>();
            UniqueList<string> waterMarks = new UniqueList<string>();
            UniqueList<NamedEffect> labels = new UniqueList<NamedEffect>();
            UniqueList<string> paddings = new UniqueList<string>();
            UniqueList<IWorksheetStyleData> overlays = new UniqueList<IWorksheetStyleData>();

            foreach (var key in sortedKeys)
            {
                // A fresh state per key. A key component below 0, such as the -1 set by
                // StyleKey2's ignore flags, leaves its part of the state untouched.
                CellFormatState cs = new CellFormatState();
                if (key.Format >= 0)
                {
                    ReadCellXf(cs, sheet, key.Format);
                }

                if (key.Font >= 0)
                {
                    ColumnSpec styleInfo = columnSpecs.GetItem(key.Font);
                    // The ColumnSpec's index is kept in ReadingOrder.
                    cs.ReadingOrder = specs.AddOrIndexOf(styleInfo);
                }

                if (key.Border >= 0)
                {
                    StyleOverride sheetStyle = overrides.GetItem(key.Border);
                    // Each non-null override part gets its own list index. A null part leaves the
                    // matching state member as it was.
                    if (sheetStyle.DropDowns != null)
                    {
                        cs.FillPattern = dropDowns.AddOrIndexOf(sheetStyle.DropDowns);
                    }

                    if (sheetStyle.CellButtons != null)
                    {
                        cs.PatternType = cellButtons.AddOrIndexOf(sheetStyle.CellButtons);
                    }

                    if (sheetStyle.Decorations != null)
                    {
                        cs.TopBorderColor = decorations.AddOrIndexOf(sheetStyle.Decorations);
                    }

                    if (sheetStyle.Masks != null)
                    {
                        cs.BottomBorderColor = masks.AddOrIndexOf(sheetStyle.Masks);
                    }

                    if (sheetStyle.BackgroundImage != null)
                    {
                        cs.RightBorderStyle = images.AddOrIndexOf(sheetStyle.BackgroundImage);
                    }

                    if (sheetStyle.WaterMark != null)
                    {
                        cs.BottomBorderStyle = waterMarks.AddOrIndexOf(sheetStyle.WaterMark);
                    }

                    if (sheetStyle.LabelData != null)
                    {
                        cs.VerticalAlignment = labels.AddOrIndexOf(sheetStyle.LabelData);
                    }

                    if (sheetStyle.CellPadding != null)
                    {
                        cs.DiagonalBorderStyle = paddings.AddOrIndexOf(sheetStyle.CellPadding);
                    }

                    if (sheetStyle.WorksheetOverlay != null)
                    {
                        cs.IndentOffset = overlays.AddOrIndexOf(sheetStyle.WorksheetOverlay);
                    }

                    // TabStop false is stored as false and true as null. IsEnabled and ShowTip are
                    // stored as true when set and as null otherwise.
                    cs.IsUnderline = !sheetStyle.TabStop ? false : (bool?)null;
                    cs.IsBold = sheetStyle.IsEnabled ? true : (bool?)null;
                    cs.IsItalic = sheetStyle.ShowTip ? true : (bool?)null;
                    // Stored for every override, whether or not an image was set.
                    cs.LeftBorderStyle = (int)sheetStyle.ImageLayout;
                }

                // Appended rather than indexed, so PivotFormatsA must start empty for its
                // positions to line up with the dedupDict values.
                this.registry.PivotFormatsA.Add(cs);
            }

            // Each assignment replaces whatever list the registry held before.
            this.registry.DxfStyles = specs.ToList();
            this.registry.ConditionalFormatsA = dropDowns.ToList();
            this.registry.ConditionalFormatsB = cellButtons.ToList();
            this.registry.ConditionalFormatsC = decorations.ToList();
            this.registry.ConditionalFormatsD = masks.ToList();
            this.registry.TableStyles = images.ToList();
            this.registry.StyleNamesA = waterMarks.ToList();
            this.registry.SlicerStyles = labels.ToList();
            this.registry.StyleNamesC = paddings.ToList();
            this.registry.PivotStyles = overlays.ToList();
        }

        // The reverse of AddCellXfs: the cell format's parts go into the same state members that
        // AddCellXfs reads back. Flags are stored only when true, as in Write.
        private static void ReadCellXf(CellFormatState cs, ISheetCore sheet, int format)
        {
            // format indexes straight into CellXfs, so an out-of-range value throws.
            CellStyleKey xf = sheet.CellXfs[format];
            cs.FormatStyle = xf.Extensions;
            // Each pair mirrors AddCellXfs. For example, HasAlignment goes to IsMerged here and
            // IsMerged goes back to HasAlignment there.
            cs.IsMerged = xf.HasAlignment ? true : (bool?)null;
            cs.IsQuotePrefix = xf.HasBorder ? true : (bool?)null;
            cs.IsHidden = xf.HasFill ? true : (bool?)null;
            cs.IsLocked = xf.HasFont ? true : (bool?)null;
            cs.IsDistributed = xf.HasFormatCode ? true : (bool?)null;
            cs.IsJustified = xf.HasProtection ? true : (bool?)null;
            cs.TextRotation = xf.BorderId;
            cs.OutlineLevel = xf.FillId;
            cs.IndentLevel = xf.FontId;
            cs.LeftBorderColor = xf.CellXfIndex;
            cs.BorderInfo = xf.Protection;
            cs.IsStrikethrough = xf.HasQuotePrefix ? true : (bool?)null;
            // NumFormatId is not copied back directly: AddCellXfs looks DiagonalBorderColor up in
            // styleFormatMap.
            cs.DiagonalBorderColor = xf.NumFormatId;
        }

        public Dictionary<int, int> WriteAll(ISheetCore sheet)
        {
            IStyleRegistry source = this.registry;
            var cellXfMap = new Dictionary<int, int>();
            // The cache is cleared before any record is added to the sheet.
            sheet.ClearCache();
            var styleFormatMap = new Dictionary<int, int>();
            // Must run before AddNamedStyleRecords and AddCellXfs, which both read the
            // styleFormatMap it fills.
            AddStyleFormats(source, sheet, styleFormatMap);
            AddNamedStyleRecords(source, sheet, styleFormatMap);
            AddBorders(source, sheet);
            AddFills(source, sheet);
            AddFonts(source, sheet);
            AddNumberFormats(source, sheet);
            AddCellXfs(source, sheet, cellXfMap, styleFormatMap);
            AddColumnStyles(source, sheet);
            AddRowStyles(source, sheet);
            AddSheetStyles(source, sheet);
            return cellXfMap;
        }

        /// <summary>
        /// This and the two methods below each add a registry list to the sheet in order and do
        /// nothing when the list is null. NamedStyles goes to AddSheetStyle, CellStyles to
        /// AddRowStyle and CellFormats to AddColumnStyle.
        /// </summary>
        private static void AddSheetStyles(IStyleRegistry source, ISheetCore sheet)
        {
            List<CellFormat3> formats = source.NamedStyles;
            if (formats == null)
            {
                return;
            }

            foreach (CellFormat3 format in formats)
            {
                sheet.AddSheetStyle(format, false);
            }
        }

        private static void AddRowStyles(IStyleRegistry source, ISheetCore sheet)
        {
            List<CellFormat3> formats = source.CellStyles;
            if (formats == null)
            {
                return;
            }

            foreach (CellFormat3 format in formats)
            {
                sheet.AddRowStyle(format, false);
            }
        }

        private static void AddColumnStyles(IStyleRegistry source, ISheetCore sheet)
        {
            List<CellFormat3> formats = source.CellFormats;
            if (formats == null)
            {
                return;
            }

            foreach (CellFormat3 format in formats)
            {
                sheet.AddColumnStyle(format);
            }
        }

        /// <summary>
        /// Only entry 0 and entries reporting IsDefaultFormat are added to the sheet. Each is
        /// mapped to StyleFormatCount as read just before its add; for example, with 3 formats
        /// already on the sheet, entry 0 maps to 3. Other non-null entries map to 0 without being
        /// added, and null entries get no mapping at all.
        /// </summary>
        private static void AddStyleFormats(IStyleRegistry source, ISheetCore sheet, Dictionary<int, int> styleFormatMap)
        {
            List<CellFormatState> states = source.PivotFormatsB;
            if (states == null)
            {
                return;
            }

            for (int index = 0; index < states.Count; index++)
            {
                CellFormatState state = states[index];
                if (state != null)
                {
                    // Unset nullable members become false or 0 through GetValueOrDefault.
                    CellXfKey newXf = new CellXfKey
                    {
                        Extensions = state.FormatStyle,
                        ApplyAlignment = state.IsMerged.GetValueOrDefault(),
                        ApplyNumberFormat = state.IsQuotePrefix.GetValueOrDefault(),
                        ApplyFill = state.IsHidden.GetValueOrDefault(),
                        ApplyBorder = state.IsLocked.GetValueOrDefault(),
                        ApplyFont = state.IsDistributed.GetValueOrDefault(),
                        ApplyProtection = state.IsJustified.GetValueOrDefault(),
                        BorderId = state.TextRotation.GetValueOrDefault(),
                        FillId = state.OutlineLevel.GetValueOrDefault(),
                        FontId = state.IndentLevel.GetValueOrDefault(),
                        XfIndex = state.LeftBorderColor.GetValueOrDefault(),
                        Protection = state.BorderInfo,
                        ShowPivotButton = state.IsStrikethrough.GetValueOrDefault()
                    };
                    if (index == 0 || state.IsDefaultFormat())
                    {
                        // Add cannot collide: index is unique within the loop, and WriteAll passes
                        // a new map.
                        styleFormatMap.Add(index, sheet.StyleFormatCount);
                        sheet.AddStyleFormat(newXf);
                    }
                    else
                    {
                        styleFormatMap[index] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Records whose XfId appears in styleFormatMap get the sheet index it maps to. Records
        /// with any other XfId keep it unchanged.
        /// </summary>
        private static void AddNamedStyleRecords(IStyleRegistry source, ISheetCore sheet, Dictionary<int, int> styleFormatMap)
        {
            Dictionary<string, StyleRecord> records = source.NamedFormats;
            if (records == null)
            {
                return;
            }

            foreach (StyleRecord record in records.Values)
            {
                StyleRecord copy = record;
                if (styleFormatMap.TryGetValue(record.XfId, out int mapped))
                {
                    copy.XfId = mapped;
                }

                sheet.AddNamedStyleRecord(copy);
            }
        }

        /// <summary>
        /// Uses the same rule as AddStyleFormats: entry 0 and default-format entries are added and
        /// mapped to sheet.LastColumn as read before the add. Other non-null entries map to 0, and
        /// null entries get no entry in cellXfMap.
        /// </summary>
        private static void AddCellXfs(IStyleRegistry source, ISheetCore sheet, Dictionary<int, int> cellXfMap, Dictionary<int, int> styleFormatMap)
        {
            List<CellFormatState> states = source.PivotFormatsA;
            if (states == null)
            {
                return;
            }

            for (int index = 0; index < states.Count; index++)
            {
                CellFormatState state = states[index];
                if (state != null)
                {
                    CellStyleKey newXf = new CellStyleKey
                    {
                        Extensions = state.FormatStyle,
                        HasAlignment = state.IsMerged.GetValueOrDefault(),
                        HasBorder = state.IsQuotePrefix.GetValueOrDefault(),
                        HasFill = state.IsHidden.GetValueOrDefault(),
                        HasFont = state.IsLocked.GetValueOrDefault(),
                        HasFormatCode = state.IsDistributed.GetValueOrDefault(),
                        HasProtection = state.IsJustified.GetValueOrDefault(),
                        BorderId = state.TextRotation.GetValueOrDefault(),
                        FillId = state.OutlineLevel.GetValueOrDefault(),
                        FontId = state.IndentLevel.GetValueOrDefault(),
                        CellXfIndex = state.LeftBorderColor.GetValueOrDefault(),
                        Protection = state.BorderInfo,
                        HasQuotePrefix = state.IsStrikethrough.GetValueOrDefault()
                    };
                    // A null DiagonalBorderColor looks up key 0. For example, if styleFormatMap[0]
                    // is 3, NumFormatId becomes 3. With no mapping, NumFormatId keeps the value it
                    // was initialized with.
                    if (styleFormatMap.TryGetValue(state.DiagonalBorderColor.GetValueOrDefault(), out int mapped))
                    {
                        newXf.NumFormatId = mapped;
                    }

                    if (index == 0 || state.IsDefaultFormat())
                    {
                        cellXfMap[index] = sheet.LastColumn;
                        sheet.AddCellXf(newXf);
                    }
                    else
                    {
                        cellXfMap[index] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Entries with a null FormatCode are skipped. The others are written under their
        /// dictionary key.
        /// </summary>
        private static void AddNumberFormats(IStyleRegistry source, ISheetCore sheet)
        {
            Dictionary<int, NumberFormatState> formats = source.NumberFormats;
            if (formats == null)
            {
                return;
            }

            foreach (KeyValuePair<int, NumberFormatState> pair in formats)
            {
                if (pair.Value.FormatCode != null)
                {
                    sheet.SetNumberFormat(pair.Key, pair.Value);
                }
            }
        }

        private static void AddFonts(IStyleRegistry source, ISheetCore sheet)
        {
            List<FontStyle2> fonts = source.Fonts;
            if (fonts == null)
            {
                return;
            }

            foreach (FontStyle2 font in fonts)
            {
                sheet.AddFont(font, false);
            }
        }

        /// <summary>
        /// Reads the registry's Borders list and passes each item to AddFill; AddBorders below
        /// reads Fills for AddBorder.
        /// </summary>
        private static void AddFills(IStyleRegistry source, ISheetCore sheet)
        {
            List<StyleBase> fills = source.Borders;
            if (fills == null)
            {
                return;
            }

            foreach (StyleBase fill in fills)
            {
                sheet.AddFill(fill, false);
            }
        }

        private static void AddBorders(IStyleRegistry source, ISheetCore sheet)
        {
            List<CellBorders> borders = source.Fills;
            if (borders == null)
            {
                return;
            }

            foreach (CellBorders border in borders)
            {
                sheet.AddBorder(border, false);
            }
        }
    }

    /// <summary>
    /// Immutable key of three indices, where -1 means the part is unset. Equality and hashing use
    /// all three, in order.
    /// </summary>
    sealed class StyleKey2 : IEquatable<StyleKey2>,
        ICopyable<StyleKey2>
    {
        private readonly int mFormat;
        private readonly int mFont;
        private readonly int mBorder;

        public StyleKey2(int format, int font, int border)
        {
            this.mFormat = format;
            this.mFont = font;
            this.mBorder = border;
        }

        /// <summary>
        /// Each ignore flag replaces its component with -1, and Write skips components below 0.
        /// </summary>
        public StyleKey2(int format, int font, int border, bool ignoreFormat, bool ignoreFont, bool ignoreBorder)
        {
            this.mFormat = ignoreFormat ? -1 : format;
            this.mFont = ignoreFont ? -1 : font;
            this.mBorder = ignoreBorder ? -1 : border;
        }

        /// <summary>
        /// Takes the larger value of each component, so a set index wins over -1. Example: (2,-1,5)
        /// and (-1,4,1) give (2,4,5). When both sides are set, the larger index wins.
        /// </summary>
        public static StyleKey2 Merge(
            StyleKey2 l, StyleKey2 r)
        {
            return new StyleKey2(
                Math.Max(l.Format, r.Format),
                Math.Max(l.Font, r.Font),
                Math.Max(l.Border, r.Border));
        }

        public int Format
        {
            get { return mFormat; }
        }

        public int Font
        {
            get { return mFont; }
        }

        public int Border
        {
            get { return mBorder; }
        }

        public StyleKey2 Clone()
        {
            return new StyleKey2(
              this.Format,
              this.Font,
              this.Border);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as StyleKey2);
        }

        public bool Equals(StyleKey2 obj)
        {
            return obj != null
                && this.Format == obj.Format
                && this.Font == obj.Font
                && this.Border == obj.Border;
        }

        /// <summary>
        /// Mixes the components in order, so keys with swapped components usually hash apart. This
        /// relies on integer multiplication wrapping, as in an unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            var value = 1046204065;
            value = value * -1521134295 + this.Format.GetHashCode();
            value = value * -1521134295 + this.Font.GetHashCode();
            value = value * -1521134295 + this.Border.GetHashCode();
            return value;
        }
    }
}
