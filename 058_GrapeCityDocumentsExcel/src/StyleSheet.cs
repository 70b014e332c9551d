/*
 * Holds a workbook's style tables: fonts, fills, borders, number formats, style formats, cell
 * formats and named-style records, plus lists of column, row, sheet and default CellFormat3
 * entries and a color palette. Each table is a growable array paired with a count field. Cell
 * formatting goes through ApplyStyleRecord and ApplyBorderToCell, which merge the requested parts
 * into an existing entry and pass the result to the FindOrAdd* methods; these return an index,
 * reusing an equal entry, then a freed slot, and appending only as a last resort.
 * PruneUnusedRecords marks unreferenced entries free through per-table flags and trims free
 * entries from the tail. Named styles live in NamedStyleMap, which is built lazily from Host's
 * built-in styles, and StyleRecord.XfId links each one to StyleFormats; when a named style
 * changes, RemapStyleFormat updates the cell formats that point at it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Resources;
using Microsoft.Extensions.Logging;


namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Cell formats (CellXfs) point into the other tables by index: FontId, FillId and BorderId
    /// into fonts, fills and borders, CellXfIndex into NumberFormats, and NumFormatId into
    /// StyleFormats. Each table's count can be smaller than its array's length, and only slots
    /// below the count are live.
    /// </summary>
    internal class StyleSheet : ISheetCore
    {
        private static readonly ILogger logger = LogHelper.GetLogger<StyleSheet>();
        /// <summary>
        /// Built-in style ID used to look up the hyperlink style, in EnsureHyperlinkStyle,
        /// GetHyperlinkStyleName, RefreshNamedStyles and CopyCellFormatTo.
        /// </summary>
        public static readonly int HyperlinkStyleId = 8;
        /// <summary>
        /// Memo tables for MapColumnStyleIndex and MapRowStyleIndex. Nothing here creates them, so
        /// a caller must assign them before mapping.
        /// </summary>
        public Dictionary<int, int> ColumnIndexMap { get => columnIndexMap; set => columnIndexMap = value; }

        public Dictionary<int, int> RowIndexMap { get => rowIndexMap; set => rowIndexMap = value; }

        /// <summary>
        /// The font table (field fonts). Its live count is exposed as FirstRow.
        /// </summary>
        public FontStyle2[] CellStyles { get => fonts; set => fonts = value; }

        /// <summary>
        /// The fill table (field fills). Its live count is exposed as FirstColumn.
        /// </summary>
        public StyleBase[] RowStyles2 { get => fills; set => fills = value; }

        /// <summary>
        /// The border table (field borders). Its live count is exposed as LastRow.
        /// </summary>
        public CellBorders[] ColumnStyles2 { get => borders; set => borders = value; }

        public NumberFormatState[] NumberFormats { get => numberFormats; set => numberFormats = value; }

        /// <summary>
        /// Style formats. StyleRecord.XfId and each cell format's NumFormatId index into this
        /// array.
        /// </summary>
        public CellXfKey[] StyleFormats { get => styleFormats; set => styleFormats = value; }

        /// <summary>
        /// Cell formats. The indices returned by ApplyStyleRecord and FindOrAddCellXf point here,
        /// and the count is exposed as LastColumn.
        /// </summary>
        public CellStyleKey[] CellXfs { get => cellXfs; set => cellXfs = value; }

        /// <summary>
        /// Maps a style name to its slot in NamedStyles. It stays null until the first
        /// AddNamedStyleRecord creates it.
        /// </summary>
        private Dictionary<string, int> NamedStyleIndices { get => namedStyleIndices; set => namedStyleIndices = value; }

        public StyleRecord[] NamedStyles { get => namedStyles; set => namedStyles = value; }

        public CellFormat3[] ColumnStyles { get => columnStyles; set => columnStyles = value; }

        public CellFormat3[] RowStyles { get => rowStyles; set => rowStyles = value; }

        public CellFormat3[] SheetStyles { get => sheetStyles; set => sheetStyles = value; }

        public CellFormat3[] DefaultStyles { get => defaultStyles; set => defaultStyles = value; }

        public string Caption { get => caption; set => caption = value; }

        public ExcelColor[] ColorList { get => colorList; set => colorList = value; }

        /// <summary>
        /// Created on first read, with this sheet as its owner.
        /// </summary>
        public IStyleCollection2 NameStyleTable
        {
            get
            {
                if (nameStyleTable == null)
                    nameStyleTable = new CustomStyleManager(this);
                return nameStyleTable;
            }
        }
        /// <summary>
        /// Exposes namedStyleCount. RemoveNamedStyle and UpdateNamedStyleRecord use it as the bound
        /// when scanning NamedStyles.
        /// </summary>
        public int DefaultStyleIndex { get => namedStyleCount; set => namedStyleCount = value; }

        public int FirstRow { get => fontCount; }

        public int FirstColumn { get => fillCount; }

        public int LastRow { get => borderCount; }

        public int LastColumn { get => cellXfCount; }

        public int StyleFormatCount { get => styleFormatCount; }
        public int ColumnStyleCount { get => columnStyleCount; }

        public int RowStyleCount { get => rowStyleCount; }

        public int SheetStyleCount { get => sheetStyleCount; }

        public int DefaultStyleCount { get => defaultStyleCount; }

        public int NumberFormatCount { get => numberFormatCount; }

        public int[] CustomPalette { get => customPalette; set => customPalette = value; }

        public IValueFactory GdiMeasurer { get => gdiMeasurer; set => gdiMeasurer = value; }

        public IValueFactory TextMeasurer { get => textMeasurer; set => textMeasurer = value; }

        public ExportFormat GraphicsType { get => graphicsType; set => graphicsType = value; }

        /// <summary>
        /// In the font table a slot with IsSet true is free: FindOrAddFont stores fonts with IsSet
        /// false, and PruneUnusedRecords sets it true on unused fonts. This moves freeFontIndex
        /// forward to the next free slot below fontCount, or to -1 when none is left.
        /// </summary>
        private void AdvanceFreeFont()
        {
            if (freeFontIndex >= 0)
            {
                for (int i = freeFontIndex + 1; i < fontCount; i++)
                {
                    if (CellStyles[i].IsSet)
                    {
                        freeFontIndex = i;
                        return;
                    }
                }
                freeFontIndex = -1;
            }
        }
        /// <summary>
        /// Same scan over fills, where IsSet true marks a free slot.
        /// </summary>
        private void AdvanceFreeFill()
        {
            if (freeFillIndex >= 0)
            {
                for (int i = freeFillIndex + 1; i < fillCount; i++)
                {
                    if (RowStyles2[i].IsSet)
                    {
                        freeFillIndex = i;
                        return;
                    }
                }
                freeFillIndex = -1;
            }
        }
        /// <summary>
        /// Same scan over borders, where Visible true marks a free slot, because FindOrAddBorder
        /// stores borders with Visible false.
        /// </summary>
        private void AdvanceFreeBorder()
        {
            if (freeBorderIndex >= 0)
            {
                for (int i = freeBorderIndex + 1; i < borderCount; i++)
                {
                    if (ColumnStyles2[i].Visible)
                    {
                        freeBorderIndex = i;
                        return;
                    }
                }
                freeBorderIndex = -1;
            }
        }
        /// <summary>
        /// Same scan over number formats, where IsCustom true marks a free slot, as
        /// PruneUnusedRecords sets it.
        /// </summary>
        private void AdvanceFreeNumberFormat()
        {
            if (freeNumberFormatIndex >= 0)
            {
                for (int i = freeNumberFormatIndex + 1; i < numberFormatCount; i++)
                {
                    if (NumberFormats[i].IsCustom)
                    {
                        freeNumberFormatIndex = i;
                        return;
                    }
                }
                freeNumberFormatIndex = -1;
            }
        }
        /// <summary>
        /// Same scan over cell formats, where IsHidden true marks a free slot, because
        /// FindOrAddCellXf stores keys with IsHidden false.
        /// </summary>
        private void AdvanceFreeCellXf()
        {
            if (freeCellXfIndex >= 0)
            {
                for (int i = freeCellXfIndex + 1; i < cellXfCount; i++)
                {
                    if (CellXfs[i].IsHidden)
                    {
                        freeCellXfIndex = i;
                        return;
                    }
                }
                freeCellXfIndex = -1;
            }
        }
        private Dictionary<int, int> columnIndexMap;
        private Dictionary<int, int> rowIndexMap;
        private FontStyle2[] fonts;
        private StyleBase[] fills;
        private CellBorders[] borders;
        /// <summary>
        /// Lookup maps from value to index. The FindOrAdd methods consult them only once a table
        /// holds more than LinearSearchLimit entries. When equal values are added twice, the map
        /// keeps the first index.
        /// </summary>
        public Dictionary<FontStyle2, int> FontIndexMap = new Dictionary<FontStyle2, int>();
        public Dictionary<CellBorders, int> BorderIndexMap = new Dictionary<CellBorders, int>();
        public Dictionary<string, int> NumberFormatIdMap = new Dictionary<string, int>();
        public Dictionary<CellStyleKey, int> CellXfIndexMap = new Dictionary<CellStyleKey, int>();
        /// <summary>
        /// Built-in styles keyed by their NumberFormatId. It is filled together with NamedStyleMap
        /// and rebuilt by RefreshNamedStyles.
        /// </summary>
        private readonly Dictionary<int, FormatRecord> builtinStylesById = new Dictionary<int, FormatRecord>();
        /// <summary>
        /// Tables with at most this many entries are searched linearly instead of through the index
        /// maps.
        /// </summary>
        private const int LinearSearchLimit = 10;
        private NumberFormatState[] numberFormats;
        private CellXfKey[] styleFormats;
        private CellStyleKey[] cellXfs;
        private Dictionary<string, int> namedStyleIndices;
        private StyleRecord[] namedStyles;
        private CellFormat3[] columnStyles;
        private CellFormat3[] rowStyles;
        private CellFormat3[] sheetStyles;
        private CellFormat3[] defaultStyles;
        private string caption;
        /// <summary>
        /// When set, GetIndexedColor and FindNearestPaletteIndex read this array instead of the
        /// default palette.
        /// </summary>
        public int[] customPalette;
        private int[] defaultPalette;
        private ExcelColor[] colorList;
        private IStyleCollection2 nameStyleTable;
        private int fillCount;
        private int fontCount;
        private int numberFormatCount;
        private int borderCount;
        private int styleFormatCount;
        private int cellXfCount;
        private int namedStyleCount;
        private int columnStyleCount;
        private int rowStyleCount;
        private int sheetStyleCount;
        private int defaultStyleCount;
        /// <summary>
        /// Lowest known free slot in each table, or -1 when none. The FindOrAdd methods fill this
        /// slot before appending.
        /// </summary>
        private int freeFontIndex = -1;
        private int freeFillIndex = -1;
        private int freeBorderIndex = -1;
        private int freeNumberFormatIndex = -1;
        private int freeCellXfIndex = -1;

        /// <summary>
        /// With initDefaults, seeds every table with its minimum content. The order matters: font
        /// slot 0 must exist before TryGetBuiltinStyleFormat, because ToStyleFormat swaps in the
        /// Normal style's font there.
        /// </summary>
        public StyleSheet(WorkbookContext3 context, bool initDefaults = false)
        {
            Host = context;
            if (initDefaults)
            {
                FontStyle2 font = new FontStyle2
                {
                    Name = "Calibri",
                    Size = 11.0,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Flags = ColorParts.ColorType | ColorParts.Value
                    },
                    Family = 2,
                    Scheme = ThemeFont.Minor
                };
                AddFont(font);

                // Two fills are always added. PruneUnusedRecords never frees fill slots 0 and 1.
                var fill = new PatternFillStyle();
                AddFill(fill);
                fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Gray125
                };
                AddFill(fill);

                AddBorder(new CellBorders());

                InitBuiltinNumberFormats();
                CellXfKey styleFormat;
                // Creates style format 0 and the Normal style record through NamedStyleMap, so
                // Host must already be set. The styleFormat result is not used.
                TryGetBuiltinStyleFormat(0, out styleFormat);
                AddCellXf(CellStyleKey.CreateDefault());
            }
        }

        /// <summary>
        /// Same seeding as the constructor, but without rebuilding the number formats. The first
        /// cell format is marked locked and not hidden.
        /// </summary>
        public void InitDefaultStyles()
        {
            FontStyle2 font = new FontStyle2
            {
                Name = "Calibri",
                Size = 11.0,
                Color = new ExcelColor
                {
                    Kind = ColorKind.Theme,
                    Value = 1,
                    Flags = ColorParts.ColorType | ColorParts.Value
                },
                Family = 2,
                Scheme = ThemeFont.Minor
            };
            AddFont(font);

            var fill = new PatternFillStyle();
            AddFill(fill);
            fill = new PatternFillStyle
            {
                PatternType = FillPattern.Gray125
            };
            AddFill(fill);

            AddBorder(new CellBorders());

            CellXfKey styleFormat;
            TryGetBuiltinStyleFormat(0, out styleFormat);
            AddCellXf(new CellStyleKey
            {
                Protection = new CellProtection
                {
                    IsHidden = false,
                    IsLocked = true
                }
            });
        }

        /// <summary>
        /// Collects distinct name, bold and italic combinations from every live font and from each
        /// column style that names a font. Duplicates collapse according to FontInfo's equality in
        /// the HashSet.
        /// </summary>
        public System.Collections.Generic.IEnumerable<FontInfo> GetFontInfos()
        {
            HashSet<FontInfo> fontInfos = new HashSet<FontInfo>();
            for (int i = 0; i < FirstRow; i++)
            {
                var f = CellStyles[i];
                fontInfos.Add(new FontInfo() { Name = f.Name, Bold = f.Bold, Italic = f.Italic });
            }
            for (int i = 0; i < ColumnStyleCount; i++)
            {
                var s = ColumnStyles[i];
                if (s.Font != null && !string.IsNullOrEmpty(s.Font.Name))
                {
                    var f = s.Font;
                    fontInfos.Add(new FontInfo() { Name = f.Name, Bold = f.Bold, Italic = f.Italic });
                }
            }

            return fontInfos;
        }

        /// <summary>
        /// Measures the digit width of the font of cell format 0 and caches the result per font
        /// description. The descriptor is recreated, which drops both cached widths, when the name,
        /// size, bold or italic of that font changes.
        /// </summary>
        public double GetDefaultDigitWidth(ExportFormat format, IGraphicsInfo graphics)
        {
            var font = GetCellStyle(0).Font;
            if (defaultFont == null ||
                defaultFont.fontName != font.Name || defaultFont.fontSize != font.Size || defaultFont.bold != font.Bold || defaultFont.italic != font.Italic)
            {
                defaultFont = new FontDescriptor();
                defaultFont.fontName = font.Name;
                defaultFont.fontSize = font.Size;
                defaultFont.bold = font.Bold;
                defaultFont.italic = font.Italic;
            }

            double r;
            if (format == ExportFormat.Screen)
            {
                // A positive cached width is returned at once. The logging below only runs when a
                // width has just been measured.
                if (defaultFont.screenWidth > 0)
                    return defaultFont.screenWidth;

                if (TextMeasurer != null)
                {
                    // On screen the width is cut to an int, for example 7.6 becomes 7. Measurers
                    // are tried in order: TextMeasurer, then graphics, then FormulaUtil.
                    defaultFont.screenWidth = (int)TextMeasurer.CreateNumberValue(font.Name, font.Size, font.Bold, font.Italic).Width;
                }
                else if (graphics != null)
                {
                    TextFormatInfo ti = new TextFormatInfo()
                    {
                        FontFamily = defaultFont.fontName,
                        FontSize = defaultFont.fontSize,
                        Bold = defaultFont.bold,
                        Italic = defaultFont.italic
                    };
                    var gdiThinCharWidth = graphics.GetDigitWidth(ti);
                    defaultFont.screenWidth = (int)gdiThinCharWidth;
                }
                else
                {
                    defaultFont.screenWidth = (int)FormulaUtil.MeasureFontWidth(font.Name, font.Size, format);
                }

                r = defaultFont.screenWidth;
            }
            else
            {
                // Widths for other formats stay double and come from GdiMeasurer, or from
                // FormulaUtil when it is absent.
                if (defaultFont.pdfWidth > 0d)
                    return defaultFont.pdfWidth;

                if (GdiMeasurer != null)
                {
                    defaultFont.pdfWidth = GdiMeasurer.CreateNumberValue(font.Name, font.Size, font.Bold, font.Italic).Width;
                }
                else
                {
                    defaultFont.pdfWidth = FormulaUtil.MeasureFontWidth(font.Name, font.Size, format);
                }

                r = defaultFont.pdfWidth;
            }
            logger.LogDebug("GetDigitWidthOfDefaultStyle GraphicsType: " + format.ToString());
            logger.LogDebug("GetDigitWidthOfDefaultStyle DefaultFont: {fnt}", defaultFont);

            return r;
        }

        /// <summary>
        /// Returns FormulaUtil.GetDefaultHeight for the font at index, without checking the index
        /// against fontCount.
        /// </summary>
        public double GetFontDigitWidth(int index)
        {
            return FormulaUtil.GetDefaultHeight(CellStyles[index].Name, CellStyles[index].Size);
        }
        /// <summary>
        /// Frees cell formats whose index is not in useStyles, then rebuilds the free flags of
        /// fonts, fills, borders and, with keepFmt, number formats from what the remaining formats
        /// and style formats reference. Free entries at the tail are cut off and the free indices
        /// reset. Slot 0 of each table, and fill slots 0 and 1, are never freed.
        /// </summary>
        public void PruneUnusedRecords(System.Collections.Generic.HashSet<int> useStyles, bool keepFmt, bool isCalcEngine = false)
        {
            var formats = NumberFormats;
            bool flag = false;
            // Starts at 1 so cell format 0 always stays. An unused live entry leaves the lookup
            // map, is reset to default and is marked hidden, that is free.
            for (int i = 1; i < cellXfCount; i++)
            {
                if (!CellXfs[i].IsHidden && !useStyles.Contains(i))
                {
                    CellXfIndexMap.Remove(CellXfs[i]);
                    CellXfs[i] = default(CellStyleKey);
                    CellXfs[i].IsHidden = true;
                    flag = true;
                }
            }
            // Without a newly freed cell format the rest is skipped, unless isCalcEngine forces a
            // full pass.
            if (isCalcEngine == false && !flag)
            {
                return;
            }
            int num = 0;
            // Cuts hidden entries off the end, stopping at the last live one. Example: count 5 and
            // useStyles {0,2} free slots 1, 3 and 4, the count becomes 3 and freeCellXfIndex
            // becomes 1.
            for (int j = cellXfCount - 1; j > 0; j--)
            {
                CellStyleKey key = CellXfs[j];
                if (!key.IsHidden)
                {
                    num = j;
                    break;
                }
                // Map keys were stored with IsHidden false, so the flag is dropped while removing
                // and restored afterwards.
                key.IsHidden = false;
                CellXfIndexMap.Remove(key);
                key.IsHidden = true;
            }
            cellXfCount = num + 1;
            freeCellXfIndex = -1;
            for (int k = 0; k < cellXfCount; k++)
            {
                if (CellXfs[k].IsHidden)
                {
                    freeCellXfIndex = k;
                    break;
                }
            }
            // First marks every candidate as free; the two loops below then clear the flag on
            // everything still referenced.
            for (int l = 1; l < fontCount; l++)
            {
                CellStyles[l].IsSet = true;
            }
            for (int m = 2; m < fillCount; m++)
            {
                RowStyles2[m].IsSet = true;
            }
            for (int n = 1; n < borderCount; n++)
            {
                ColumnStyles2[n].Visible = true;
            }
            if (keepFmt)
            {
                for (int num2 = 0; num2 < numberFormatCount; num2++)
                {
                    formats[num2].IsCustom = true;
                }
            }
            // Parts used by style formats stay, even when no cell uses the style.
            for (int num3 = 0; num3 < StyleFormatCount; num3++)
            {
                CellXfKey styleFormat = StyleFormats[num3];
                CellStyles[styleFormat.FontId].IsSet = false;
                RowStyles2[styleFormat.FillId].IsSet = false;
                ColumnStyles2[styleFormat.BorderId].Visible = false;
                if (keepFmt)
                {
                    formats[styleFormat.XfIndex].IsCustom = false;
                }
            }
            // Only live cell formats in useStyles keep their parts. An index from useStyles must
            // be below the CellXfs length.
            foreach (int num4 in useStyles)
            {
                CellStyleKey usedKey = CellXfs[num4];
                if (!usedKey.IsHidden)
                {
                    CellStyles[usedKey.FontId].IsSet = false;
                    RowStyles2[usedKey.FillId].IsSet = false;
                    ColumnStyles2[usedKey.BorderId].Visible = false;
                    if (keepFmt)
                    {
                        Span<NumberFormatState> span;
                        if (ArraySpanExtensions.TryGetSpan<NumberFormatState>(formats, usedKey.CellXfIndex, out span))
                        {
                            span[0].IsCustom = false;
                        }
                        else
                        {
                            usedKey.CellXfIndex = 0;
                        }
                    }
                }
            }
            num = 0;
            // Fonts are keyed with IsSet false, so each trailing free font drops the flag while
            // leaving FontIndexMap. Example: fontCount 6 with fonts 4 and 5 free gives a count of
            // 4.
            for (int num5 = fontCount - 1; num5 > 0; num5--)
            {
                FontStyle2 font = CellStyles[num5];
                if (!font.IsSet)
                {
                    num = num5;
                    break;
                }
                font.IsSet = false;
                FontIndexMap.Remove(font);
                font.IsSet = true;
            }
            fontCount = num + 1;
            freeFontIndex = -1;
            for (int num6 = 0; num6 < fontCount; num6++)
            {
                if (CellStyles[num6].IsSet)
                {
                    freeFontIndex = num6;
                    break;
                }
            }
            // num starts at 1 and the loop stops above 1, so the count never drops below 2. Fills
            // have no lookup map to update.
            num = 1;
            for (int num7 = fillCount - 1; num7 > 1; num7--)
            {
                if (!RowStyles2[num7].IsSet)
                {
                    num = num7;
                    break;
                }
            }
            fillCount = num + 1;
            freeFillIndex = -1;
            for (int num8 = 0; num8 < fillCount; num8++)
            {
                if (RowStyles2[num8].IsSet)
                {
                    freeFillIndex = num8;
                    break;
                }
            }
            num = 0;
            // Same tail trim for borders, toggling Visible the way FindOrAddBorder keys them.
            for (int num9 = borderCount - 1; num9 > 0; num9--)
            {
                CellBorders border = ColumnStyles2[num9];
                if (!border.Visible)
                {
                    num = num9;
                    break;
                }
                border.Visible = false;
                BorderIndexMap.Remove(border);
                border.Visible = true;
            }
            borderCount = num + 1;
            freeBorderIndex = -1;
            for (int num10 = 0; num10 < borderCount; num10++)
            {
                if (ColumnStyles2[num10].Visible)
                {
                    freeBorderIndex = num10;
                    break;
                }
            }
            // num starts at -1, so when every format is free the count becomes 0. Each trimmed
            // code is also removed from NumberFormatIdMap.
            if (keepFmt)
            {
                num = -1;
                for (int num11 = numberFormatCount - 1; num11 >= 0; num11--)
                {
                    NumberFormatState format = formats[num11];
                    if (!format.IsCustom)
                    {
                        num = num11;
                        break;
                    }
                    if (format.FormatCode != null && NumberFormatIdMap.ContainsKey(format.FormatCode))
                    {
                        NumberFormatIdMap.Remove(format.FormatCode);
                    }
                }
                numberFormatCount = num + 1;
                freeNumberFormatIndex = -1;
                for (int num12 = 0; num12 < numberFormatCount; num12++)
                {
                    if (formats[num12].IsCustom)
                    {
                        freeNumberFormatIndex = num12;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Drops all lookup maps and counts, and rebuilds the built-in number formats from Host.
        /// The font, fill and border arrays stay allocated, so later Adds overwrite them from slot
        /// 0.
        /// </summary>
        public void ClearCache()
        {
            FontIndexMap.Clear();
            BorderIndexMap.Clear();
            NumberFormatIdMap.Clear();
            CellXfIndexMap.Clear();
            fillCount = 0;
            fontCount = 0;
            borderCount = 0;
            InitBuiltinNumberFormats();
            cellXfCount = 0;
            CellXfs = null;
            namedStyleCount = 0;
            NamedStyles = null;
            styleFormatCount = 0;
            StyleFormats = null;
            columnStyleCount = 0;
            ColumnStyles = null;
            rowStyleCount = 0;
            RowStyles = null;
            sheetStyleCount = 0;
            SheetStyles = null;
            defaultStyleCount = 0;
            DefaultStyles = null;
            customPalette = null;
            ColorList = null;
        }

        /// <summary>
        /// Resets only the count and the map; the next AddFont writes into slot 0 again.
        /// </summary>
        public void ClearFonts()
        {
            fontCount = 0;
            FontIndexMap.Clear();
        }

        /// <summary>
        /// Returns the index of a number format code, or -1 when it is not found. A null, empty or
        /// "General" code maps to slot 0.
        /// </summary>
        public int FindNumberFormatId(string code)
        {
            bool flag = string.IsNullOrEmpty(code);
            int result;
            if (flag)
            {
                result = 0;
            }
            else
            {
                bool flag2 = code == "General";
                if (flag2)
                {
                    result = 0;
                }
                else
                {
                    // Past the limit the lookup uses NumberFormatIdMap, which keeps the first
                    // index added for each code.
                    bool flag3 = numberFormatCount > 10;
                    if (flag3)
                    {
                        int index;
                        bool flag4 = NumberFormatIdMap.TryGetValue(code, out index);
                        if (flag4)
                        {
                            result = index;
                        }
                        else
                        {
                            result = -1;
                        }
                    }
                    else
                    {
                        // The linear scan skips slots marked free (IsCustom) and returns the
                        // lowest match.
                        for (int i = 0; i < numberFormatCount; i++)
                        {
                            if (!NumberFormats[i].IsCustom && NumberFormats[i].FormatCode == code)
                            {
                                result = i;
                                return result;
                            }
                        }
                        result = -1;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// An index outside 0..65 falls back to entry 8. Entries come from the custom palette when
        /// one is set, otherwise from the default palette, which is created on first use; tint is
        /// passed on only for the default palette.
        /// </summary>
        public Color2 GetIndexedColor(int index, double tint)
        {
            if (index < 0 || index > 65)
                index = 8;

            if (customPalette != null)
                return Color2.b(customPalette[index]);

            if (defaultPalette == null)
                InitDefaultPalette();
            return Color2.b(defaultPalette[index]).o(tint);
        }

        /// <summary>
        /// Returns the palette index nearest to color, scanning entries from min(length - 1,
        /// maxIndex) down to 0, or -1 when the palette is empty.
        /// </summary>
        public int FindNearestPaletteIndex(Color2 color, int maxIndex = 64)
        {
            int n = -1;
            double num = 1.7976931348623157E+308;
            int[] array = customPalette;
            if (array == null)
            {
                if (defaultPalette == null)
                    InitDefaultPalette();
                array = defaultPalette;
            }
            int num2 = Math.Min(array.Length - 1, maxIndex);
            for (int i = num2; i >= 0; i--)
            {
                int num3 = array[i];
                // Unpacks bits 16-23, 8-15 and 0-7 of the entry and compares them with color.fc,
                // fd and fe. The distance weights the absolute differences by 0.3, 0.59 and 0.11.
                // Example: (10, 20, 30) against (0, 0, 0) gives 3 + 11.8 + 3.3 = 18.1.
                int num4 = (num3 & 16711680) >> 16;
                int num5 = (num3 & 65280) >> 8;
                int num6 = num3 & 255;
                double num7 = Math.Abs((num4 - color.fc) * 0.3) + Math.Abs((num5 - color.fd) * 0.59) + Math.Abs((num6 - color.fe) * 0.11);
                // Strict less-than with a downward scan means that on a tie the higher index wins.
                if (num7 < num)
                {
                    num = num7;
                    n = i;
                }
            }
            return n;
        }

        /// <summary>
        /// Fills the 66-entry default palette as packed ints in the layout FindNearestPaletteIndex
        /// unpacks. Entries 64 and 65 come from DefaultColorSource.
        /// </summary>
        private void InitDefaultPalette()
        {
            defaultPalette = new int[66];
            defaultPalette[0] = -16777216;
            defaultPalette[1] = -1;
            defaultPalette[2] = -65536;
            defaultPalette[3] = -16711936;
            defaultPalette[4] = -16776961;
            defaultPalette[5] = -256;
            defaultPalette[6] = -65281;
            defaultPalette[7] = -16711681;
            defaultPalette[8] = -16777216;
            defaultPalette[9] = -1;
            defaultPalette[10] = -65536;
            defaultPalette[11] = -16711936;
            defaultPalette[12] = -16776961;
            defaultPalette[13] = -256;
            defaultPalette[14] = -65281;
            defaultPalette[15] = -16711681;
            defaultPalette[16] = -8388608;
            defaultPalette[17] = -16744448;
            defaultPalette[18] = -16777088;
            defaultPalette[19] = -8355840;
            defaultPalette[20] = -8388480;
            defaultPalette[21] = -16744320;
            defaultPalette[22] = -4144960;
            defaultPalette[23] = -8355712;
            defaultPalette[24] = -6710785;
            defaultPalette[25] = -6737050;
            defaultPalette[26] = -52;
            defaultPalette[27] = -3342337;
            defaultPalette[28] = -10092442;
            defaultPalette[29] = -32640;
            defaultPalette[30] = -16750900;
            defaultPalette[31] = -3355393;
            defaultPalette[32] = -16777088;
            defaultPalette[33] = -65281;
            defaultPalette[34] = -256;
            defaultPalette[35] = -16711681;
            defaultPalette[36] = -8388480;
            defaultPalette[37] = -8388608;
            defaultPalette[38] = -16744320;
            defaultPalette[39] = -16776961;
            defaultPalette[40] = -16724737;
            defaultPalette[41] = -3342337;
            defaultPalette[42] = -3342388;
            defaultPalette[43] = -103;
            defaultPalette[44] = -6697729;
            defaultPalette[45] = -26164;
            defaultPalette[46] = -3368449;
            defaultPalette[47] = -13159;
            defaultPalette[48] = -13408513;
            defaultPalette[49] = -13382452;
            defaultPalette[50] = -6697984;
            defaultPalette[51] = -13312;
            defaultPalette[52] = -26368;
            defaultPalette[53] = -39424;
            defaultPalette[54] = -10066279;
            defaultPalette[55] = -6908266;
            defaultPalette[56] = -16764058;
            defaultPalette[57] = -13395610;
            defaultPalette[58] = -16764160;
            defaultPalette[59] = -13421824;
            defaultPalette[60] = -6737152;
            defaultPalette[61] = -6737050;
            defaultPalette[62] = -13421671;
            defaultPalette[63] = -13421773;
            defaultPalette[64] = DefaultColorSource.b.k();
            defaultPalette[65] = DefaultColorSource.a.k();
        }

        /// <summary>
        /// Built on first read from Host's built-in styles. Each built-in gets ApplyDefaults then
        /// ResetDefaults and is indexed by name and by NumberFormatId, which CreateNamedStyleRecord
        /// copies into BuiltinId. A duplicate name or ID would make Add throw.
        /// </summary>
        public Dictionary<string, FormatRecord> NamedStyleMap
        {
            get
            {
                if (namedStyleMap == null)
                {
                    namedStyleMap = new Dictionary<string, FormatRecord>();
                    builtinStyles = BuiltInCellStyles.CreateCellStyles(Host);
                    foreach (var s in builtinStyles)
                    {
                        s.Format.ApplyDefaults();
                        s.Format.ResetDefaults();
                        namedStyleMap.Add(s.Name, s);
                        builtinStylesById.Add(s.NumberFormatId, s);
                    }
                }
                return namedStyleMap;
            }
        }

        /// <summary>
        /// Hyperlink styles, prepared the same way, and searched by FindStyleById.
        /// </summary>
        public List<FormatRecord> AllNamedStyles
        {
            get
            {
                if (allNamedStyles == null)
                {
                    allNamedStyles = BuiltInCellStyles.CreateHyperlinkStyles(Host);
                    foreach (var s in allNamedStyles)
                    {
                        s.Format.ApplyDefaults();
                        s.Format.ResetDefaults();
                    }
                }
                return allNamedStyles;
            }
        }
        protected WorkbookContext3 Host { get => host; private set => host = value; }

        Dictionary<string, int> ISheetCore.StyleIndexByName { get => NamedStyleIndices; }

        WorkbookContext3 ISheetCore.Context { get { return Host; } }

        private Dictionary<string, FormatRecord> namedStyleMap;

        private List<FormatRecord> builtinStyles;

        private List<FormatRecord> allNamedStyles;

        private FontDescriptor defaultFont;

        private IValueFactory gdiMeasurer;

        private IValueFactory textMeasurer;

        private ExportFormat graphicsType;

        private WorkbookContext3 host;

        /// <summary>
        /// With includeHidden every map entry is counted; otherwise locked entries are skipped.
        /// RemoveNamedStyle marks a removed style as locked.
        /// </summary>
        public int CountNamedStyles(bool includeHidden = false)
        {
            if (includeHidden)
            {
                return NamedStyleMap.Count;
            }
            int num = 0;
            foreach (KeyValuePair<string, FormatRecord> keyValuePair in this.NamedStyleMap)
            {
                if (!keyValuePair.Value.IsLocked)
                {
                    num++;
                }
            }
            return num;
        }

        /// <summary>
        /// Finds the style format of a named style and returns its index in xfid. When no record
        /// exists yet, a copy of the style is converted and appended as a new style format plus a
        /// record. Returns false only when the name is unknown or locked.
        /// </summary>
        public bool TryGetStyleFormat(string name, out CellXfKey xfmt, out int xfid)
        {
            xfid = -1;
            // "Hyperlink" first makes sure a hyperlink style exists, then switches to its actual
            // name.
            if (name == "Hyperlink")
            {
                EnsureHyperlinkStyle();
                name = GetHyperlinkStyleName();
            }
            if (NamedStyleIndices != null && NamedStyleIndices.TryGetValue(name, out int num))
            {
                xfid = NamedStyles[num].XfId;
            }
            if (xfid >= 0)
            {
                xfmt = StyleFormats[xfid];
                return true;
            }
            var clonedStyle = FindNamedStyle(name, false);
            if (clonedStyle == null)
            {
                xfmt = default(CellXfKey);
                return false;
            }
            xfmt = ToStyleFormat(clonedStyle);
            AddStyleFormat(xfmt);
            var record = CreateNamedStyleRecord(clonedStyle);
            // AddStyleFormat appends, so the new format sits at count - 1.
            record.XfId = styleFormatCount - 1;
            AddNamedStyleRecord(record);
            xfid = record.XfId;
            return true;
        }

        /// <summary>
        /// Same as TryGetStyleFormat, but finds the record by built-in ID. On first use it creates
        /// the style format and record for that built-in, which is how the constructor gets style
        /// format 0.
        /// </summary>
        public bool TryGetBuiltinStyleFormat(int ct, out CellXfKey xfmt)
        {
            int num = -1;
            if (NamedStyles != null)
            {
                foreach (StyleRecord t in NamedStyles)
                {
                    if (t.BuiltinId == ct)
                    {
                        num = t.XfId;
                        break;
                    }
                }
            }
            if (num >= 0)
            {
                xfmt = StyleFormats[num];
                return true;
            }
            var n = FindBuiltinStyle(ct, false);
            if (n == null)
            {
                xfmt = default(CellXfKey);
                return false;
            }
            xfmt = ToStyleFormat(n);
            AddStyleFormat(xfmt);
            StyleRecord record = CreateNamedStyleRecord(n);
            record.XfId = styleFormatCount - 1;
            AddNamedStyleRecord(record);
            num = record.XfId;
            return true;
        }

        /// <summary>
        /// Searches StyleFormats linearly with IsSameAs and appends when nothing matches. isnew
        /// tells CopyCellFormatTo whether it must also copy the named-style record.
        /// </summary>
        public int FindOrAddStyleFormat(CellXfKey styleFormat, out bool isnew)
        {
            int num = -1;
            isnew = true;
            for (int i = 0; i < styleFormatCount; i++)
            {
                CellXfKey r = StyleFormats[i];
                bool flag = r.IsSameAs(styleFormat);
                if (flag)
                {
                    num = i;
                    isnew = false;
                    break;
                }
            }
            bool flag2 = isnew;
            if (flag2)
            {
                AddStyleFormat(styleFormat);
                num = styleFormatCount - 1;
            }
            return num;
        }

        /// <summary>
        /// Returns a copy, so callers can change it without touching the map. Locked entries are
        /// found only when anyVisb is set.
        /// </summary>
        public FormatRecord FindNamedStyle(string name, bool anyVisb = false)
        {
            FormatRecord n;
            if (NamedStyleMap.TryGetValue(name, out n) && n != null && (anyVisb || !n.IsLocked))
            {
                return n.Copy();
            }
            return null;
        }

        /// <summary>
        /// Returns a copy of the built-in whose NumberFormatId equals ct, or null. When the map is
        /// not built yet, it is built here, and a later match overwrites an earlier one; once
        /// built, the first match is taken.
        /// </summary>
        public FormatRecord FindBuiltinStyle(int ct, bool includeHidden = false)
        {
            FormatRecord result = null;
            if (namedStyleMap == null)
            {
                namedStyleMap = new Dictionary<string, FormatRecord>();
                builtinStyles = BuiltInCellStyles.CreateCellStyles(Host);
                foreach (var item in builtinStyles)
                {
                    item.Format.ApplyDefaults();
                    item.Format.ResetDefaults();
                    namedStyleMap.Add(item.Name, item);
                    builtinStylesById.Add(item.NumberFormatId, item);
                    if (item.NumberFormatId == ct && (includeHidden || !item.IsLocked))
                    {
                        result = item.Copy();
                    }
                }
            }
            else
            {
                foreach (var item2 in NamedStyleMap.Values)
                {
                    if (item2.NumberFormatId == ct && (includeHidden || !item2.IsLocked))
                    {
                        result = item2.Copy();
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Searches only the hyperlink style list, not NamedStyleMap.
        /// </summary>
        public FormatRecord FindStyleById(int ct)
        {
            foreach (var s in AllNamedStyles)
            {
                if (s.NumberFormatId == ct)
                {
                    return s.Copy();
                }
            }
            return null;
        }

        /// <summary>
        /// With anyvisb, index counts every map entry and the entry itself is returned. Otherwise
        /// index counts only unlocked entries and a copy is returned. Positions follow the
        /// dictionary's enumeration order.
        /// </summary>
        public FormatRecord FindNamedStyleAt(int index, bool anyvisb = false)
        {
            if (index < 0 || index >= NamedStyleMap.Count)
            {
                return null;
            }
            List<FormatRecord> list = new List<FormatRecord>(NamedStyleMap.Values);
            if (anyvisb)
            {
                return list[index];
            }
            int num = -1;
            foreach (FormatRecord s in list)
            {
                if (!s.IsLocked)
                {
                    num++;
                    if (num == index)
                    {
                        return s.Copy();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Without replace, it refuses a name already present or a built-in ID (0 or above) already
        /// used, and on success also appends a style format and record. With replace, only the map
        /// entry is swapped; the record and style format stay as they were.
        /// </summary>
        public bool TryAddNamedStyle(FormatRecord style, bool replace = false)
        {
            if (!replace)
            {
                if (NamedStyleMap.ContainsKey(style.Name))
                {
                    return false;
                }
                if (style.NumberFormatId >= 0)
                {
                    foreach (var kv in NamedStyleMap)
                    {
                        if (kv.Value.NumberFormatId == style.NumberFormatId)
                            return false;
                    }
                }
            }
            else
            {
                NamedStyleMap.Remove(style.Name);
            }
            NormalizeBorders(style.Format);
            NamedStyleMap.Add(style.Name, style);
            if (replace == false)
            {
                AddStyleFormat(ToStyleFormat(style));
                StyleRecord record = CreateNamedStyleRecord(style);
                record.XfId = styleFormatCount - 1;
                AddNamedStyleRecord(record);
            }
            return true;
        }

        /// <summary>
        /// Replaces every style format and record with one per given style, in order, so the first
        /// style gets style format 0. A null or empty input changes nothing.
        /// </summary>
        public void SetNamedStyles(IEnumerable<FormatRecord> styles)
        {
            if (styles == null || !styles.Any())
                return;

            // Nulling the arrays is enough: AddStyleFormat and AddNamedStyleRecord restart their
            // counts, and recreate NamedStyleIndices, when their array is null.
            StyleFormats = null;
            NamedStyles = null;

            foreach (var s in styles)
            {
                NamedStyleMap.Remove(s.Name);
                NormalizeBorders(s.Format);
                NamedStyleMap.Add(s.Name, s);
                AddStyleFormat(ToStyleFormat(s));
                var record = CreateNamedStyleRecord(s);
                record.XfId = styleFormatCount - 1;
                AddNamedStyleRecord(record);
            }
        }

        /// <summary>
        /// Used when styles.xml has no cellStyles. As in the constructor, the default cell style is
        /// built-in style 0 (Normal); the file's cell formats already point at style format 0, so
        /// the record takes that one, and only a file with no style formats gets one made.
        /// </summary>
        public void CreateDefaultCellStyles()
        {
            if (styleFormatCount == 0)
            {
                CellXfKey styleFormat;
                TryGetBuiltinStyleFormat(0, out styleFormat);
                return;
            }
            StyleRecord record = CreateNamedStyleRecord(FindBuiltinStyle(0, false));
            record.XfId = 0;
            AddNamedStyleRecord(record);
        }

        /// <summary>
        /// Builds a record with no XfId set. Callers assign it before adding the record. IsLocked
        /// becomes CustomBuiltin.
        /// </summary>
        public StyleRecord CreateNamedStyleRecord(FormatRecord style)
        {
            return new StyleRecord
            {
                Name = style.Name,
                BuiltinId = style.NumberFormatId,
                Hidden = style.IsHidden,
                CustomBuiltin = style.IsLocked
            };
        }

        /// <summary>
        /// Converts a named style into a style format, adding its font, border, fill and number
        /// format to the tables. Built-in 0 (Normal) does not get a new font: its font replaces
        /// slot 0, so every cell using font 0 follows the default style. The passed style is
        /// changed: it may get a new font, and a size below 1 becomes 1.
        /// </summary>
        public CellXfKey ToStyleFormat(FormatRecord style)
        {
            CellXfKey xfmt = default(CellXfKey);
            if (style.NumberFormatId == 0)
            {
                if (style.Format.Font == null)
                {
                    style.Format.Font = new FontStyle2();
                }
                if (DoubleExtensions.IsLessThan(style.Format.Font.Size, 1d))
                {
                    style.Format.Font.Size = 1d;
                }
                var cellFont = CellStyles[0];
                FontStyle2 key = null;
                // Removes the map key equal to the old font 0, so the new font can be keyed at 0
                // without a stale entry.
                foreach (var pair in FontIndexMap)
                {
                    if (pair.Key.IsEqualTo(cellFont, false))
                    {
                        key = pair.Key;
                        break;
                    }
                }
                if (key != null)
                {
                    FontIndexMap.Remove(key);
                }
                CellStyles[0] = style.Format.Font;
                int val;
                if (FontIndexMap.TryGetValue(CellStyles[0], out val))
                {
                    FontIndexMap[CellStyles[0]] = 0;
                }
                else
                {
                    FontIndexMap.Add(CellStyles[0], 0);
                }
                xfmt.FontId = 0;
            }
            else
            {
                xfmt.FontId = FindOrAddFont(style.Format.Font);
            }
            xfmt.BorderId = FindOrAddBorder(style.Format.Border);
            xfmt.FillId = FindOrAddFill(style.Format.Fill);
            xfmt.XfIndex = GetNumberFormatId(style.Format.FormatCode);
            xfmt.Protection = style.Format.Protection;
            if (style.Format.Alignment != null)
            {
                xfmt.Extensions = style.Format.Alignment.Clone();
            }
            // Apply flags are stored in the pairing written here. ApplyStyleFormat and
            // RemapStyleFormat read each flag back against the part named in their own code
            // (ApplyBorder picks FontId, ApplyNumberFormat picks BorderId, ApplyFont picks
            // XfIndex), so the pairings in these places have to change together.
            xfmt.ApplyAlignment = style.ApplyNumberFormat;
            xfmt.ApplyNumberFormat = style.ApplyFont;
            xfmt.ApplyFill = style.ApplyAlignment;
            xfmt.ApplyBorder = style.ApplyFill;
            xfmt.ApplyFont = style.ApplyBorder;
            xfmt.ApplyProtection = style.ApplyProtection;
            return xfmt;
        }

        /// <summary>
        /// Same conversion as ToStyleFormat but without touching fonts, so FontId stays 0.
        /// </summary>
        public CellXfKey ToFormatRecord(FormatRecord style)
        {
            CellXfKey xfmt = default(CellXfKey);
            xfmt.BorderId = FindOrAddBorder(style.Format.Border);
            xfmt.FillId = FindOrAddFill(style.Format.Fill);
            xfmt.XfIndex = GetNumberFormatId(style.Format.FormatCode);
            xfmt.Protection = style.Format.Protection;
            if (style.Format.Alignment != null)
            {
                xfmt.Extensions = style.Format.Alignment.Clone();
            }
            xfmt.ApplyAlignment = style.ApplyNumberFormat;
            xfmt.ApplyNumberFormat = style.ApplyFont;
            xfmt.ApplyFill = style.ApplyAlignment;
            xfmt.ApplyBorder = style.ApplyFill;
            xfmt.ApplyFont = style.ApplyBorder;
            xfmt.ApplyProtection = style.ApplyProtection;
            return xfmt;
        }

        /// <summary>
        /// Appends the style's converted format. The StyleRecord built below is not added to any
        /// table.
        /// </summary>
        public void AddStyleFormatFor(FormatRecord style)
        {
            AddStyleFormat(ToStyleFormat(style));
            StyleRecord item = new StyleRecord
            {
                Name = style.Name,
                XfId = styleFormatCount - 1,
                BuiltinId = style.NumberFormatId,
                CustomBuiltin = true
            };
        }

        /// <summary>
        /// Marks a named style as removed; "normal" in any case cannot be removed. A user style
        /// (BuiltinId below 0) loses its record. A built-in keeps its record, flagged
        /// CustomBuiltin. When no remaining record points at the style format, that format is
        /// shifted out. Cells that used it are pointed at style format 0.
        /// </summary>
        public bool RemoveNamedStyle(string name)
        {
            if (string.Equals(name, "normal", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            bool flag = false;
            FormatRecord style;
            if (NamedStyleMap.TryGetValue(name, out style) && !style.IsLocked)
            {
                style.IsLocked = true;
                int num = -1;
                int num2;
                if (NamedStyleIndices.TryGetValue(name, out num2))
                {
                    num = NamedStyles[num2].XfId;
                    // The records after the removed one move down one slot. NamedStyleIndices is
                    // not rewritten here.
                    if (NamedStyles[num2].BuiltinId < 0)
                    {
                        for (int i = num2; i < namedStyleCount - 1; i++)
                        {
                            NamedStyles[i] = NamedStyles[i + 1];
                        }
                        namedStyleCount--;
                    }
                    else
                    {
                        NamedStyles[num2].CustomBuiltin = true;
                        flag = true;
                    }
                }
                // A built-in that kept its record still points at num, so its style format stays.
                if (num >= 0)
                {
                    bool flag2 = false;
                    for (int i = 0; i < DefaultStyleIndex; i++)
                    {
                        if (NamedStyles[i].XfId == num)
                        {
                            flag2 = true;
                            break;
                        }
                    }
                    var removedFormat = StyleFormats[num];
                    if (!flag2)
                    {
                        for (int i = num; i < StyleFormatCount - 1; i++)
                        {
                            StyleFormats[i] = StyleFormats[i + 1];
                        }
                        styleFormatCount--;
                    }
                    RemapStyleFormat(num, 0, removedFormat, StyleFormats[0]);
                }
                // User styles leave the map. A built-in without a record gets a fresh style format
                // and record, so it can be reapplied.
                if (style.NumberFormatId < 0)
                {
                    NamedStyleMap.Remove(name);
                }
                else if (!flag)
                {
                    AddStyleFormat(ToStyleFormat(style));
                    AddNamedStyleRecord(CreateNamedStyleRecord(style));
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns -1 for a null or unknown name. It may create a style format and record as a side
        /// effect of TryGetStyleFormat.
        /// </summary>
        public int FindStyleFormatIndex(string name)
        {
            int result;
            CellXfKey styleFormat;
            if (name != null && TryGetStyleFormat(name, out styleFormat, out result))
            {
                return result;
            }
            return -1;
        }

        /// <summary>
        /// Normalizes the borders of the new format, stores it on the existing map entry, then lets
        /// UpdateNamedStyle rebuild the record and remap cells.
        /// </summary>
        public void SetNamedStyleFormat(string name, CellFormat3 xfmti)
        {
            NormalizeBorders(xfmti);
            FormatRecord xfmt;
            if (NamedStyleMap.TryGetValue(name, out xfmt) && xfmt != null)
            {
                xfmt.Format = xfmti;
            }
            UpdateNamedStyle(name, xfmt);
        }

        /// <summary>
        /// Throws when the style would be renamed to a name already taken. The map entry stays
        /// under name, not under xfmt.Name.
        /// </summary>
        public void ReplaceNamedStyle(string name, FormatRecord xfmt)
        {
            FormatRecord value;
            if (xfmt.Name != name && NamedStyleMap.TryGetValue(xfmt.Name, out value))
            {
                throw new ArgumentException(string.Format(ResourceStrings.ExceptionInvalidArgumentDuplicate2, "name style", xfmt.Name));
            }
            NormalizeBorders(xfmt.Format);
            NamedStyleMap.Remove(name);
            NamedStyleMap.Add(name, xfmt);
            UpdateNamedStyle(name, xfmt);
        }

        /// <summary>
        /// When a record exists, rebuilds it from xfmt but keeps its XfId, then overwrites that
        /// style format and remaps the cells that use it. Without a record, only built-ins (ID 0 or
        /// above) get a new style format and record.
        /// </summary>
        private void UpdateNamedStyle(string name, FormatRecord xfmt)
        {
            int num = -1;
            int num2;
            if (NamedStyleIndices.TryGetValue(name, out num2))
            {
                num = NamedStyles[num2].XfId;
                NamedStyles[num2] = CreateNamedStyleRecord(xfmt);
                NamedStyles[num2].XfId = num;
            }
            if (num < 0)
            {
                if (xfmt.NumberFormatId >= 0)
                {
                    AddStyleFormat(ToStyleFormat(xfmt));
                    var record = CreateNamedStyleRecord(xfmt);
                    record.XfId = styleFormatCount - 1;
                    AddNamedStyleRecord(record);
                }
                return;
            }
            var xfmt2 = StyleFormats[num];
            var xfmt3 = ToStyleFormat(xfmt);
            StyleFormats[num] = xfmt3;
            RemapStyleFormat(num, num, xfmt2, xfmt3);
        }

        /// <summary>
        /// For each cell format on style format xfid, switches it to newid. A part the cell never
        /// set itself (its Has flag is false) that still equals the old style's value takes the new
        /// style's value. Example: a cell with HasFill false and FillId equal to xmft.FillId gets
        /// newf.FillId when newf.ApplyFill is set.
        /// </summary>
        private void RemapStyleFormat(int xfid, int newid, CellXfKey xfmt, CellXfKey newf)
        {
            for (int i = 0; i < cellXfCount; i++)
            {
                CellStyleKey key = CellXfs[i];
                if (key.NumFormatId == xfid)
                {
                    key.NumFormatId = newid;
                    // Alignment counts as inherited when both sides are null or CompareValues
                    // matches them.
                    bool k = (key.Extensions == null) ? (xfmt.Extensions == null) : key.Extensions.CompareValues(xfmt.Extensions, false);
                    if (newf.ApplyAlignment && !key.HasAlignment && k)
                    {
                        if (newf.Extensions != null)
                        {
                            key.Extensions = newf.Extensions.Clone();
                        }
                        else
                        {
                            key.Extensions = null;
                        }
                    }
                    if (newf.ApplyNumberFormat && !key.HasBorder && key.BorderId == xfmt.BorderId)
                    {
                        key.BorderId = newf.BorderId;
                    }
                    if (newf.ApplyFill && !key.HasFill && key.FillId == xfmt.FillId)
                    {
                        key.FillId = newf.FillId;
                    }
                    if (newf.ApplyBorder && !key.HasFont && key.FontId == xfmt.FontId)
                    {
                        key.FontId = newf.FontId;
                    }
                    if (newf.ApplyFont && !key.HasFormatCode && key.CellXfIndex == xfmt.XfIndex)
                    {
                        key.CellXfIndex = newf.XfIndex;
                    }
                    if (newf.ApplyProtection && !key.HasProtection && key.Protection.Matches(xfmt.Protection, false))
                    {
                        key.Protection = newf.Protection;
                    }
                    // Re-keys the changed entry. If an equal key already exists, the map keeps its
                    // earlier index.
                    CellXfIndexMap.Remove(CellXfs[i]);
                    CellXfs[i] = key;
                    if (!CellXfIndexMap.ContainsKey(key))
                    {
                        CellXfIndexMap.Add(key, i);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves cell format idx into a full CellFormat3 through CellStyleKey.ToCellRecord.
        /// </summary>
        public CellFormat3 GetCellStyle(int idx)
        {
            return CellXfs[idx].ToCellRecord(this);
        }

        public FormatRecord GetStyleRecord(int idx)
        {
            return StyleFormats[idx].Resolve(this);
        }

        /// <summary>
        /// The range check uses the array length, not columnStyleCount, so an unused slot within
        /// the array returns its content, possibly null.
        /// </summary>
        public CellFormat3 GetColumnStyle(int idx)
        {
            if (idx < 0 || idx >= ColumnStyles.Count<CellFormat3>())
            {
                return null;
            }
            return ColumnStyles[idx];
        }

        public CellFormat3 GetRowStyle(int idx)
        {
            if (idx < 0 || RowStyles == null || idx >= RowStyles.Count<CellFormat3>())
            {
                return null;
            }
            return RowStyles[idx];
        }

        public CellFormat3 GetSheetStyle(int idx)
        {
            if (idx < 0 || idx >= SheetStyles.Count<CellFormat3>())
            {
                return null;
            }
            return SheetStyles[idx];
        }

        public CellFormat3 GetDefaultStyle(int idx)
        {
            if (idx < 0 || idx >= DefaultStyles.Count<CellFormat3>())
            {
                return null;
            }
            return DefaultStyles[idx];
        }

        /// <summary>
        /// Applies the parts flagged in xfmti.AppliedFlags to cell format xfid and returns the
        /// index of the resulting entry, which FindOrAddCellXf dedupes. With merge, unset parts of
        /// xfmti keep current values; without it, the current font, border, alignment or protection
        /// is reset to defaults first.
        /// </summary>
        public int ApplyStyleRecord(int xfid, CellFormat3 xfmti, bool merge = true, bool newid = false)
        {
            CellStyleKey key = CellXfs[xfid];
            // A positive StyleId points the cell at that style format; 0 keeps the current one.
            if (xfmti.StyleId > 0)
            {
                key.NumFormatId = xfmti.StyleId;
            }
            if ((xfmti.AppliedFlags & StyleParts.Font) == StyleParts.Font)
            {
                var fontId = CellXfs[xfid].GetFontId(this);
                var _id = MergeFont(fontId, xfmti.Font, merge);
                // The Has flag records that the cell overrides its style for this part, which
                // RemapStyleFormat respects. It is set only when the ID changes, or always with
                // newid.
                if (newid || key.FontId != _id)
                {
                    key.FontId = _id;
                    key.HasFont = true;
                }
            }
            if ((xfmti.AppliedFlags & StyleParts.Border) == StyleParts.Border)
            {
                var borderId = CellXfs[xfid].GetBorderId(this);
                var _id = MergeBorder(borderId, xfmti.Border, merge);
                if (newid || key.BorderId != _id)
                {
                    key.BorderId = _id;
                    key.HasBorder = true;
                }
            }
            if ((xfmti.AppliedFlags & StyleParts.Fill) == StyleParts.Fill)
            {
                var _id = CellXfs[xfid].GetFillId(this);
                var fill = MergeFill(_id, xfmti.Fill, merge);
                if (newid || key.FillId != fill)
                {
                    key.FillId = fill;
                    key.HasFill = true;
                }
            }
            if ((xfmti.AppliedFlags & StyleParts.Alignment) == StyleParts.Alignment)
            {
                var align = key.Extensions;
                key.Extensions = (align == null) ? null : align.Clone();
                CellAlignment2 requested = null;
                if (xfmti.Alignment != null)
                {
                    requested = xfmti.Alignment.Clone();
                }
                // A null requested alignment clears the cell's alignment entirely.
                bool flag = xfmti.Alignment == null;
                if (flag)
                {
                    key.Extensions = null;
                }
                else if (key.Extensions == null)
                {
                    key.Extensions = xfmti.Alignment.Clone();
                    key.HasAlignment = true;
                }
                else
                {
                    bool flag2 = !merge;
                    if (flag2)
                    {
                        key.Extensions.ApplyDefaults();
                    }
                    key.Extensions.Merge(xfmti.Alignment, merge);
                }
                // HasAlignment is set unless the request and the result are both null or equal.
                if ((requested != null || key.Extensions != null) && (requested == null || key.Extensions == null || !requested.Equals(key.Extensions)))
                {
                    key.HasAlignment = true;
                }
            }
            if ((xfmti.AppliedFlags & StyleParts.FormatCode) == StyleParts.FormatCode)
            {
                // Without merge, a format code replaces only the General format (index 0).
                if (merge || key.CellXfIndex == 0)
                {
                    var id = GetNumberFormatId(xfmti.FormatCode);
                    if (newid || key.CellXfIndex != id)
                    {
                        key.CellXfIndex = id;
                        key.HasFormatCode = true;
                    }
                }
            }
            if ((xfmti.AppliedFlags & StyleParts.Protection) == StyleParts.Protection)
            {
                // The protection before the change is kept, so HasProtection is set only on a real
                // change or with newid.
                CellProtection protection = key.Protection;
                var flag3 = !merge;
                if (flag3)
                {
                    key.Protection.ApplyDefaults();
                }
                key.Protection.Merge(xfmti.Protection, merge);
                bool flag5 = newid || !key.HasProtection && !protection.Equals(key.Protection);
                if (flag5)
                {
                    key.HasProtection = true;
                }
            }
            if ((xfmti.AppliedFlags & StyleParts.QuotePrefix) == StyleParts.QuotePrefix)
            {
                // Without merge, a quote-prefix value already set on the cell stays.
                bool flag6 = merge || !key.HasQuotePrefix;
                if (flag6)
                {
                    key.HasQuotePrefix = xfmti.QuotePrefix;
                }
            }
            // Equal results share one entry, so applying the same change to many cells yields one
            // index.
            return FindOrAddCellXf(key);
        }

        /// <summary>
        /// Border-only form of ApplyStyleRecord, working on a Clone3 of the entry and deduping
        /// through FindOrAddCellXf.
        /// </summary>
        public int ApplyBorderToCell(int xfid, CellBorders border, bool merge, bool newid)
        {
            CellStyleKey key = CellXfs[xfid].Clone3();
            var borderId = CellXfs[xfid].GetBorderId(this);
            var num = MergeBorder(borderId, border, merge);
            bool flag = newid || key.BorderId != num;
            if (flag)
            {
                key.BorderId = num;
                key.HasBorder = true;
            }
            return FindOrAddCellXf(key);
        }

        /// <summary>
        /// Returns the index of a live entry equal to f: linear search up to 10 entries, the map
        /// beyond that. Failing that, it fills the lowest free slot, or appends.
        /// </summary>
        public int FindOrAddCellXf(CellStyleKey f)
        {
            f.IsHidden = false;
            bool flag = cellXfCount <= 10;
            if (flag)
            {
                for (int i = 0; i < cellXfCount; i++)
                {
                    var key = CellXfs[i];
                    if (!key.IsHidden && key.Equals(f))
                    {
                        return i;
                    }
                }
            }
            else
            {
                int index;
                if (CellXfIndexMap.TryGetValue(f, out index))
                {
                    return index;
                }
            }
            // Reusing a free slot replaces its map key and moves freeCellXfIndex to the next free
            // slot.
            int num = freeCellXfIndex;
            bool flag2 = num >= 0;
            if (flag2)
            {
                CellXfIndexMap.Remove(CellXfs[num]);
                CellXfs[num] = f;
                CellXfIndexMap.Add(f, num);
                AdvanceFreeCellXf();
                return num;
            }
            AddCellXf(f);
            return cellXfCount - 1;
        }

        /// <summary>
        /// Points cell format xfid at style format newid and copies the parts whose apply flag is
        /// set, using the flag pairing described at ToStyleFormat. It searches every entry
        /// linearly, so the index maps are not consulted or updated here.
        /// </summary>
        public int ApplyStyleFormat(int xfid, CellXfKey xfmt, int newid)
        {
            CellStyleKey key = CellXfs[xfid];
            key.NumFormatId = newid;
            if (xfmt.ApplyBorder)
            {
                key.FontId = xfmt.FontId;
            }
            if (xfmt.ApplyFill)
            {
                key.FillId = xfmt.FillId;
            }
            if (xfmt.ApplyNumberFormat)
            {
                key.BorderId = xfmt.BorderId;
            }
            if (xfmt.ApplyFont)
            {
                key.CellXfIndex = xfmt.XfIndex;
            }
            if (xfmt.ApplyAlignment)
            {
                if (xfmt.Extensions != null)
                {
                    key.Extensions = xfmt.Extensions.Clone();
                }
                else
                {
                    key.Extensions = null;
                }
            }
            if (xfmt.ApplyProtection)
            {
                key.Protection = xfmt.Protection;
            }
            // On a match, the existing entry takes newid and is reused.
            for (int i = 0; i < cellXfCount; i++)
            {
                if (CellXfs[i].Equals(key))
                {
                    CellXfs[i].NumFormatId = key.NumFormatId;
                    return i;
                }
            }
            AddCellXf(key);
            return cellXfCount - 1;
        }

        /// <summary>
        /// Like ApplyStyleFormat but copies only alignment and font.
        /// </summary>
        public int ApplyStyleFormatPartial(int xfid, CellXfKey xfmt, int newid)
        {
            CellStyleKey key = CellXfs[xfid];
            key.NumFormatId = newid;
            if (xfmt.ApplyAlignment)
            {
                if (xfmt.Extensions != null)
                {
                    key.Extensions = xfmt.Extensions.Clone();
                }
                else
                {
                    key.Extensions = null;
                }
            }
            if (xfmt.ApplyBorder)
            {
                key.FontId = xfmt.FontId;
            }
            for (int i = 0; i < cellXfCount; i++)
            {
                if (CellXfs[i].Equals(key))
                {
                    CellXfs[i].NumFormatId = key.NumFormatId;
                    return i;
                }
            }
            AddCellXf(key);
            return cellXfCount - 1;
        }

        /// <summary>
        /// Merges xfmi into the column style in place, then normalizes its borders, font flags and
        /// fill color.
        /// </summary>
        public void UpdateColumnStyle(int index, CellFormat3 xfmi)
        {
            var style = ColumnStyles[index];
            style.Merge(xfmi, true);
            NormalizeBorders(style);
            NormalizeFontFlags(style);
            NormalizeFillColor(style);
        }

        public void ClearColumnBorders(BorderEdges edge, int index)
        {
            var style = ColumnStyles[index];
            ClearBorders(edge, style);
        }

        public void ClearRowBorders(BorderEdges edge, int index)
        {
            var style = RowStyles[index];
            ClearBorders(edge, style);
        }

        public void ClearCellBorders(BorderEdges edge, int index)
        {
            var style = SheetStyles[index];
            ClearBorders(edge, style);
        }

        /// <summary>
        /// Clears the given edges of a format's border. BorderEdges.All removes the border and its
        /// applied flag together.
        /// </summary>
        public void ClearBorders(BorderEdges edge, CellFormat3 xfmi)
        {
            CellBorders border = xfmi.Border;
            if (border != null)
            {
                if (edge == BorderEdges.All)
                {
                    xfmi.AppliedFlags &= ~StyleParts.Border;
                    xfmi.Border = null;
                    return;
                }
                if ((edge & BorderEdges.Top) == BorderEdges.Top)
                {
                    border.EdgeFlags &= ~BorderEdges.Top;
                    border.TopBorder.Reset();
                }
                if ((edge & BorderEdges.Bottom) == BorderEdges.Bottom)
                {
                    border.EdgeFlags &= ~BorderEdges.Bottom;
                    border.BottomBorder.Reset();
                }
                if ((edge & BorderEdges.Left) == BorderEdges.Left)
                {
                    border.EdgeFlags &= ~BorderEdges.Left;
                    border.LeftBorder.Reset();
                }
                if ((edge & BorderEdges.Right) == BorderEdges.Right)
                {
                    border.EdgeFlags &= ~BorderEdges.Right;
                    border.RightBorder.Reset();
                }
                if ((edge & BorderEdges.Horizontal) == BorderEdges.Horizontal)
                {
                    border.EdgeFlags &= ~BorderEdges.Horizontal;
                    border.HorizontalBorder.Reset();
                }
                if ((edge & BorderEdges.Vertical) == BorderEdges.Vertical)
                {
                    border.EdgeFlags &= ~BorderEdges.Vertical;
                    border.VerticalBorder.Reset();
                }
                if ((edge & BorderEdges.DiagonalUp) == BorderEdges.DiagonalUp)
                {
                    border.EdgeFlags &= ~BorderEdges.DiagonalUp;
                    border.DiagonalUp = false;
                }
                if ((edge & BorderEdges.DiagonalDown) == BorderEdges.DiagonalDown)
                {
                    border.EdgeFlags &= ~BorderEdges.DiagonalDown;
                    border.DiagonalDown = false;
                }
                // Runs whatever edges were requested: once neither diagonal direction is left, the
                // shared diagonal line is reset too.
                if (!border.DiagonalUp && !border.DiagonalDown)
                {
                    border.EdgeFlags &= ~BorderEdges.Diagonal;
                    border.DiagonalBorder.Reset();
                }
                if ((edge & BorderEdges.Outline) == BorderEdges.Outline)
                {
                    border.EdgeFlags &= ~BorderEdges.Outline;
                    border.Outline = false;
                }
            }
        }

        public void UpdateRowStyle(int index, CellFormat3 xfmi)
        {
            var style = RowStyles[index];
            style.Merge(xfmi, true);
            NormalizeBorders(style);
            NormalizeFontFlags(style);
            NormalizeFillColor(style);
        }

        public void UpdateCellStyle(int index, CellFormat3 xfmi)
        {
            var style = SheetStyles[index];
            style.Merge(xfmi, true);
            NormalizeBorders(style);
            NormalizeFontFlags(style);
            NormalizeFillColor(style);
        }
        /// <summary>
        /// Clones border bid, merges b into it (resetting to defaults first when not merging) and
        /// returns the index of the result. With newid false, b is used as given. All calls here
        /// keep the default true.
        /// </summary>
        private int MergeBorder(int bid, CellBorders b, bool merge = true, bool newid = true)
        {
            CellBorders border;
            if (newid)
            {
                border = ColumnStyles2[bid].Clone();
                bool flag = !merge;
                if (flag)
                {
                    border.ApplyDefaults();
                }
                border.Merge(b, merge);
            }
            else
            {
                border = b;
            }
            // Only these five sides are normalized here; NormalizeBorders also covers the
            // horizontal and vertical ones.
            NormalizeBorderSide(ref border.LeftBorder);
            NormalizeBorderSide(ref border.RightBorder);
            NormalizeBorderSide(ref border.TopBorder);
            NormalizeBorderSide(ref border.BottomBorder);
            NormalizeBorderSide(ref border.DiagonalBorder);
            return FindOrAddBorder(border);
        }

        private void NormalizeBorders(CellFormat3 xfmi)
        {
            if ((xfmi.AppliedFlags & StyleParts.Border) == StyleParts.Border && xfmi.Border != null)
            {
                CellBorders border = xfmi.Border;
                NormalizeBorderSide(ref border.LeftBorder);
                NormalizeBorderSide(ref border.RightBorder);
                NormalizeBorderSide(ref border.TopBorder);
                NormalizeBorderSide(ref border.BottomBorder);
                NormalizeBorderSide(ref border.DiagonalBorder);
                NormalizeBorderSide(ref border.HorizontalBorder);
                NormalizeBorderSide(ref border.VerticalBorder);
            }
        }
        /// <summary>
        /// A side with only a tint gets palette index 64 as its color. A colored side with no
        /// explicit line style gets Thin. A styled side with no color gets Auto through
        /// EnsureBorderColor.
        /// </summary>
        public void NormalizeBorderSide(ref BorderEdge side)
        {
            if (side.Color.Kind == ColorKind.None && side.Color.Tint != 0d)
            {
                side.Color.Kind = ColorKind.Index;
                side.Color.Value = 64;
            }
            if (side.Color.Kind != ColorKind.None && (side.PartFlags & BorderParts.Style) != BorderParts.Style && side.LineStyle == BorderLineStyle.None)
            {
                side.LineStyle = BorderLineStyle.Thin;
                side.PartFlags |= BorderParts.Style;
            }
            EnsureBorderColor(ref side);
        }

        private void EnsureBorderColor(ref BorderEdge side)
        {
            if ((side.PartFlags & BorderParts.Style) == BorderParts.Style && side.LineStyle != BorderLineStyle.None && side.Color.Kind == ColorKind.None)
            {
                side.Color.Kind = ColorKind.Auto;
                side.Color.Flags |= ColorParts.ColorType;
                side.PartFlags |= BorderParts.Color;
            }
        }

        /// <summary>
        /// Border counterpart of FindOrAddCellXf; null means an empty border. Visible is cleared
        /// because Visible true marks a free slot.
        /// </summary>
        public int FindOrAddBorder(CellBorders border)
        {
            if (border == null)
            {
                border = new CellBorders();
            }
            border.Visible = false;
            bool flag = borderCount <= 10;
            if (flag)
            {
                for (int i = 0; i < borderCount; i++)
                {
                    var existing = ColumnStyles2[i];
                    if (!existing.Visible && existing.CompareValues(border, false))
                    {
                        return i;
                    }
                }
            }
            else
            {
                // ClearFeatures runs before the map lookup because AddBorder clears features
                // before keying, so keys compare alike.
                border.ClearFeatures();
                int index;
                if (BorderIndexMap.TryGetValue(border, out index))
                {
                    return index;
                }
            }
            int num = freeBorderIndex;
            bool flag2 = num >= 0;
            if (flag2)
            {
                BorderIndexMap.Remove(ColumnStyles2[num]);
                ColumnStyles2[num] = border;
                BorderIndexMap.Add(border, num);
                AdvanceFreeBorder();
                return num;
            }
            else
            {
                AddBorder(border, true);
                return borderCount - 1;
            }
        }

        /// <summary>
        /// Merges f into a clone of fill pid and returns the fill index; a null f returns 0. A fill
        /// of another type replaces the current one. A solid fill with missing colors gets palette
        /// indices 64 and 65. A background color on a fill with no pattern turns it solid with that
        /// color as foreground.
        /// </summary>
        private int MergeFill(int pid, StyleBase f, bool merge = true)
        {
            if (f == null)
            {
                return 0;
            }
            StyleBase fill = RowStyles2[pid].Clone();
            bool flag = fill.GetType() != f.GetType();
            if (flag)
            {
                fill = f;
            }
            else if (f != null)
            {
                fill.Merge(f, merge);
            }
            PatternFillStyle pattern = fill as PatternFillStyle;
            bool flag2 = pattern != null;
            if (flag2)
            {
                bool flag3 = pattern.PatternType == FillPattern.Solid;
                if (flag3)
                {
                    bool flag4 = pattern.Foreground.Kind == ColorKind.None;
                    if (flag4)
                    {
                        pattern.Foreground.Kind = ColorKind.Index;
                        pattern.Foreground.Value = 64;
                    }
                    bool flag5 = pattern.Background.Kind == ColorKind.None;
                    if (flag5)
                    {
                        pattern.Background.Kind = ColorKind.Index;
                        pattern.Background.Value = 65;
                    }
                }
                bool flag6 = pattern.Background.Kind != ColorKind.None && pattern.Background.Kind != ColorKind.Auto && pattern.PatternType == FillPattern.None;
                if (flag6)
                {
                    pattern.PatternType = FillPattern.Solid;
                    pattern.Flags |= FillParts.PatterType;
                    pattern.Foreground = pattern.Background;
                    pattern.Flags |= FillParts.Foreground;
                }
            }
            return FindOrAddFill(fill);
        }

        /// <summary>
        /// Clones font fid, merges f into it (resetting to defaults first when not merging) and
        /// returns the font index.
        /// </summary>
        private int MergeFont(int fid, FontStyle2 f, bool merge = true)
        {
            FontStyle2 font = CellStyles[fid].Clone();
            bool flag = !merge;
            if (flag)
            {
                font.ApplyDefaults();
            }
            font.Merge(f, merge);
            return FindOrAddFont(font);
        }
        /// <summary>
        /// Null means a default font, and a size below 1 becomes 1. Search and reuse follow
        /// FindOrAddCellXf, with IsSet false marking a live font.
        /// </summary>
        public int FindOrAddFont(FontStyle2 font)
        {
            if (font == null)
            {
                font = new FontStyle2();
            }
            font.IsSet = false;
            if (DoubleExtensions.IsLessThan(font.Size, 1d))
            {
                font.Size = 1.0;
            }
            bool flag = fontCount <= LinearSearchLimit;
            if (flag)
            {
                for (int i = 0; i < fontCount; i++)
                {
                    var existing = CellStyles[i];
                    if (!existing.IsSet && existing.IsEqualTo(font, false))
                    {
                        return i;
                    }
                }
            }
            else
            {
                font.ClearFeatures();
                int index;
                if (FontIndexMap.TryGetValue(font, out index))
                {
                    return index;
                }
            }
            int num = freeFontIndex;
            bool flag2 = num >= 0;
            if (flag2)
            {
                FontIndexMap.Remove(CellStyles[num]);
                CellStyles[num] = font;
                FontIndexMap.Add(font, num);
                AdvanceFreeFont();
                return num;
            }
            AddFont(font);
            return fontCount - 1;
        }
        /// <summary>
        /// Fills have no lookup map, so the search is always linear. A null fill returns index 0.
        /// </summary>
        public int FindOrAddFill(StyleBase f)
        {
            if (f == null)
            {
                return 0;
            }
            f.IsSet = false;
            for (int i = 0; i < fillCount; i++)
            {
                var fill = RowStyles2[i];
                if (!fill.IsSet && fill.Equals(f, false))
                {
                    return i;
                }
            }
            int num = freeFillIndex;
            bool flag = num >= 0;
            if (flag)
            {
                RowStyles2[num] = f;
                AdvanceFreeFill();
                return num;
            }
            AddFill(f);
            return fillCount - 1;
        }

        /// <summary>
        /// Returns the index of a format code, adding the code when it is missing. A free slot is
        /// reused before appending.
        /// </summary>
        public int GetNumberFormatId(string code)
        {
            int num = FindNumberFormatId(code);
            if (num < 0)
            {
                int num2 = freeNumberFormatIndex;
                bool flag = num2 >= 0;
                if (flag)
                {
                    NumberFormatState format = default(NumberFormatState);
                    format.FormatCode = code;
                    format.IsDefault = false;
                    NumberFormats[num2] = format;
                    AdvanceFreeNumberFormat();
                    return num2;
                }
                num = AddNumberFormat(code);
            }
            return num;
        }

        /// <summary>
        /// Same as GetNumberFormatId but stores the whole NumberFormatState; CopyCellFormatTo uses
        /// it to carry formats between workbooks.
        /// </summary>
        public int FindOrAddNumberFormat(NumberFormatState f)
        {
            int num = FindNumberFormatId(f.FormatCode);
            bool flag = num < 0;
            if (flag)
            {
                int num2 = freeNumberFormatIndex;
                bool flag2 = num2 >= 0;
                if (flag2)
                {
                    NumberFormats[num2] = f;
                    AdvanceFreeNumberFormat();
                    return num2;
                }
                SetNumberFormat(numberFormatCount, f);
                num = numberFormatCount - 1;
            }
            return num;
        }

        /// <summary>
        /// Appends a font with default values filled in. Size 0 becomes 11 for the first font,
        /// otherwise font 0's size. An empty name takes font 0's name.
        /// </summary>
        public void AddFont(FontStyle2 font, bool clearFeatures = true)
        {
            if (clearFeatures)
            {
                font.ClearFeatures();
            }
            if (font.Size == 0.0)
            {
                if (fontCount == 0)
                {
                    font.Size = 11.0;
                }
                else
                {
                    font.Size = CellStyles[0].Size;
                }
            }
            if (DoubleExtensions.IsLessThan(font.Size, 1d))
            {
                font.Size = 1.0;
            }
            if (string.IsNullOrEmpty(font.Name) && fontCount > 0)
            {
                font.Name = CellStyles[0].Name;
            }
            // The first allocation holds two slots; later growth happens through
            // ArrayExtensions.Resize once the count reaches the length.
            if (CellStyles == null)
            {
                CellStyles = new FontStyle2[2];
                CellStyles[0] = font;
                fontCount = 0;
                FontIndexMap.Clear();
            }
            else
            {
                if (fontCount == CellStyles.Length)
                {
                    CellStyles = ArrayExtensions.Resize<FontStyle2>(CellStyles, int.MaxValue, 0);
                }
                CellStyles[fontCount] = font;
            }
            // An equal font added twice keeps its first index in the map.
            if (!FontIndexMap.ContainsKey(font))
            {
                FontIndexMap.Add(font, fontCount);
            }
            fontCount++;
        }

        /// <summary>
        /// Appends without deduping; the merge argument is not used.
        /// </summary>
        public void AddFill(StyleBase f, bool merge = true)
        {
            if (RowStyles2 == null)
            {
                RowStyles2 = new StyleBase[2];
                RowStyles2[0] = f;
                fillCount = 0;
            }
            else
            {
                if (fillCount == RowStyles2.Length)
                {
                    RowStyles2 = ArrayExtensions.Resize<StyleBase>(RowStyles2, int.MaxValue, 0);
                }
                RowStyles2[fillCount] = f;
            }
            fillCount++;
        }

        /// <summary>
        /// Stores f at index, growing the array as needed, and raises the count to index + 1 if it
        /// was lower. Slots skipped over stay default. FormatCode becomes a dictionary key, so it
        /// must not be null, and a code already in the map keeps its first index.
        /// </summary>
        public void SetNumberFormat(int index, NumberFormatState f)
        {
            bool flag = NumberFormats == null;
            if (flag)
            {
                NumberFormats = new NumberFormatState[index + 1];
                NumberFormats[index] = f;
                NumberFormatIdMap.Clear();
                NumberFormatIdMap.Add(f.FormatCode, index);
                numberFormatCount = index + 1;
            }
            else
            {
                bool flag2 = NumberFormats.Length <= index;
                if (flag2)
                {
                    NumberFormats = ArrayExtensions.Resize<NumberFormatState>(NumberFormats, int.MaxValue, index + 1);
                }
                NumberFormats[index] = f;
                bool flag3 = !NumberFormatIdMap.ContainsKey(f.FormatCode);
                if (flag3)
                {
                    NumberFormatIdMap.Add(f.FormatCode, index);
                }
                bool flag4 = numberFormatCount < index + 1;
                if (flag4)
                {
                    numberFormatCount = index + 1;
                }
            }
        }

        /// <summary>
        /// Appends a new code. Dictionary.Add throws on a duplicate, so callers first check with
        /// FindNumberFormatId.
        /// </summary>
        public int AddNumberFormat(string formatCode)
        {
            NumberFormatState format = default(NumberFormatState);
            format.FormatCode = formatCode;
            format.IsDefault = false;
            bool flag = NumberFormats == null;
            int result;
            if (flag)
            {
                NumberFormats = new NumberFormatState[1];
                NumberFormats[0] = format;
                NumberFormatIdMap.Clear();
                NumberFormatIdMap.Add(formatCode, 0);
                numberFormatCount = 1;
                result = 0;
            }
            else
            {
                bool flag2 = NumberFormats.Length <= numberFormatCount;
                if (flag2)
                {
                    NumberFormats = ArrayExtensions.Resize<NumberFormatState>(NumberFormats, int.MaxValue, 0);
                }
                int num = numberFormatCount;
                NumberFormats[num] = format;
                NumberFormatIdMap.Add(formatCode, num);
                numberFormatCount++;
                result = num;
            }
            return result;
        }

        /// <summary>
        /// Border counterpart of AddFont, without the default-filling.
        /// </summary>
        public void AddBorder(CellBorders border, bool clearFeatures = true)
        {
            if (clearFeatures)
            {
                border.ClearFeatures();
            }
            if (ColumnStyles2 == null)
            {
                ColumnStyles2 = new CellBorders[2];
                ColumnStyles2[0] = border;
                borderCount = 0;
                BorderIndexMap.Clear();
            }
            else
            {
                if (borderCount == ColumnStyles2.Length)
                {
                    ColumnStyles2 = ArrayExtensions.Resize<CellBorders>(ColumnStyles2, int.MaxValue, 0);
                }
                ColumnStyles2[borderCount] = border;
            }
            if (!BorderIndexMap.ContainsKey(border))
            {
                BorderIndexMap.Add(border, borderCount);
            }
            borderCount++;
        }

        /// <summary>
        /// Appends a style format; a null array restarts at index 0.
        /// </summary>
        public void AddStyleFormat(CellXfKey xf)
        {
            if (StyleFormats == null)
            {
                StyleFormats = new CellXfKey[2];
                StyleFormats[0] = xf;
                styleFormatCount = 1;
                return;
            }
            if (styleFormatCount == StyleFormats.Length)
            {
                StyleFormats = ArrayExtensions.Resize<CellXfKey>(StyleFormats, int.MaxValue, 0);
            }
            StyleFormats[styleFormatCount] = xf;
            styleFormatCount++;
        }

        /// <summary>
        /// Appends a cell format; a null array restarts the count and the map.
        /// </summary>
        public void AddCellXf(CellStyleKey xf)
        {
            if (CellXfs == null)
            {
                CellXfs = new CellStyleKey[2];
                CellXfs[0] = xf;
                cellXfCount = 0;
                CellXfIndexMap.Clear();
            }
            else
            {
                if (cellXfCount == CellXfs.Length)
                {
                    CellXfs = ArrayExtensions.Resize<CellStyleKey>(CellXfs, int.MaxValue, 0);
                }
                CellXfs[cellXfCount] = xf;
            }
            if (!CellXfIndexMap.ContainsKey(xf))
            {
                CellXfIndexMap.Add(xf, cellXfCount);
            }
            cellXfCount++;
        }

        /// <summary>
        /// Appends a record and indexes its name. A duplicate name makes Add throw.
        /// </summary>
        public void AddNamedStyleRecord(StyleRecord xf)
        {
            if (NamedStyles == null)
            {
                NamedStyles = new StyleRecord[2];
                NamedStyles[0] = xf;
                namedStyleCount = 1;
                NamedStyleIndices = new Dictionary<string, int>();
                NamedStyleIndices.Add(xf.Name, 0);
                return;
            }
            if (namedStyleCount == NamedStyles.Length)
            {
                NamedStyles = ArrayExtensions.Resize<StyleRecord>(NamedStyles, int.MaxValue, 0);
            }
            NamedStyles[namedStyleCount] = xf;
            NamedStyleIndices.Add(xf.Name, namedStyleCount);
            namedStyleCount++;
        }

        /// <summary>
        /// Replaces a record with the same name in place when one exists, otherwise appends.
        /// </summary>
        public void UpdateNamedStyleRecord(StyleRecord xf)
        {
            if (NamedStyleIndices.ContainsKey(xf.Name))
            {
                for (int i = 0; i < DefaultStyleIndex; i++)
                {
                    if (NamedStyles[i].Name == xf.Name)
                    {
                        NamedStyles[i] = xf;
                        break;
                    }
                }
                return;
            }
            AddNamedStyleRecord(xf);
        }

        /// <summary>
        /// Reuses the first null slot below the count, left by RemoveColumnStyle, before appending.
        /// Example: [A, null, C] gets D at index 1.
        /// </summary>
        public int AddColumnStyle(CellFormat3 xff)
        {
            if (ColumnStyles == null)
            {
                ColumnStyles = new CellFormat3[2];
                ColumnStyles[0] = xff;
                columnStyleCount = 1;
                return 0;
            }
            for (int i = 0; i < columnStyleCount; i++)
            {
                if (ColumnStyles[i] == null)
                {
                    ColumnStyles[i] = xff;
                    return i;
                }
            }
            if (columnStyleCount == ColumnStyles.Length)
            {
                ColumnStyles = ArrayExtensions.Resize<CellFormat3>(ColumnStyles, int.MaxValue, 0);
            }
            ColumnStyles[columnStyleCount] = xff;
            int result = columnStyleCount;
            columnStyleCount++;
            return result;
        }

        /// <summary>
        /// Nulls the slot and lowers the count past trailing nulls. Example: removing index 2 of
        /// [A, null, C] leaves a count of 1.
        /// </summary>
        public void RemoveColumnStyle(int idx)
        {
            if (idx < 0 || idx > ColumnStyles.Length - 1)
            {
                return;
            }
            ColumnStyles[idx] = null;
            while (columnStyleCount > 0 && ColumnStyles[columnStyleCount - 1] == null)
            {
                columnStyleCount--;
            }
        }

        /// <summary>
        /// Appends with no slot reuse. checkFont normalizes the font flags first.
        /// </summary>
        public int AddRowStyle(CellFormat3 xff, bool checkFont = false)
        {
            if (checkFont)
            {
                NormalizeFontFlags(xff);
            }
            if (RowStyles == null)
            {
                RowStyles = new CellFormat3[2];
                RowStyles[0] = xff;
                rowStyleCount = 1;
                return 0;
            }
            if (rowStyleCount == RowStyles.Length)
            {
                RowStyles = ArrayExtensions.Resize<CellFormat3>(RowStyles, int.MaxValue, 0);
            }
            RowStyles[rowStyleCount] = xff;
            int result = rowStyleCount;
            rowStyleCount++;
            return result;
        }

        public int AddSheetStyle(CellFormat3 xff, bool checkFont = false)
        {
            if (checkFont)
            {
                NormalizeFontFlags(xff);
            }
            if (SheetStyles == null)
            {
                SheetStyles = new CellFormat3[2];
                SheetStyles[0] = xff;
                sheetStyleCount = 1;
                return 0;
            }
            if (sheetStyleCount == SheetStyles.Length)
            {
                SheetStyles = ArrayExtensions.Resize<CellFormat3>(SheetStyles, int.MaxValue, 0);
            }
            SheetStyles[sheetStyleCount] = xff;
            int result = sheetStyleCount;
            sheetStyleCount++;
            return result;
        }

        /// <summary>
        /// When an applied font sets either bold or italic, both flags are marked as set.
        /// </summary>
        private void NormalizeFontFlags(CellFormat3 xff)
        {
            if ((xff.AppliedFlags & StyleParts.Font) == StyleParts.Font && xff.Font != null && ((xff.Font.Flags & FontParts.Bold) == FontParts.Bold || (xff.Font.Flags & FontParts.Italic) == FontParts.Italic))
            {
                xff.Font.Flags |= (FontParts.Bold | FontParts.Italic);
            }
        }

        /// <summary>
        /// A patterned fill with no foreground color gets Auto, fully flagged as set.
        /// </summary>
        private void NormalizeFillColor(CellFormat3 xff)
        {
            if ((xff.AppliedFlags & StyleParts.Fill) == StyleParts.Fill && xff.Fill != null && xff.Fill is PatternFillStyle)
            {
                PatternFillStyle pattern = (PatternFillStyle)xff.Fill;
                if (pattern.PatternType != FillPattern.None && pattern.Foreground.Kind == ColorKind.None)
                {
                    pattern.Foreground.Kind = ColorKind.Auto;
                    pattern.Foreground.SetAllFeatures();
                    pattern.Flags |= FillParts.Foreground;
                }
            }
        }

        public void AddDefaultStyle(CellFormat3 xff)
        {
            if (DefaultStyles == null)
            {
                DefaultStyles = new CellFormat3[2];
                DefaultStyles[0] = xff;
                defaultStyleCount = 1;
                return;
            }
            if (defaultStyleCount == DefaultStyles.Length)
            {
                DefaultStyles = ArrayExtensions.Resize<CellFormat3>(DefaultStyles, int.MaxValue, 0);
            }
            DefaultStyles[defaultStyleCount] = xff;
            defaultStyleCount++;
        }

        /// <summary>
        /// Rebuilds the built-in number formats, then puts each non-default format with a code back
        /// at its old index, so cell formats that point to it stay valid.
        /// </summary>
        public void ResetStyles()
        {
            List<ValueTuple<NumberFormatState, int>> list = new List<ValueTuple<NumberFormatState, int>>();
            for (int i = 0; i < NumberFormats.Length; i++)
            {
                NumberFormatState format = NumberFormats[i];
                if (!format.IsDefault && format.FormatCode != null)
                {
                    list.Add(new ValueTuple<NumberFormatState, int>(format, i));
                }
            }
            InitBuiltinNumberFormats();
            for (int j = 0; j < list.Count; j++)
            {
                ValueTuple<NumberFormatState, int> valueTuple = list[j];
                SetNumberFormat(valueTuple.Item2, valueTuple.Item1);
            }
        }

        /// <summary>
        /// Resets the number formats to the strings of Host.Culture.ci. Each one goes to index 1 +
        /// i, which keeps slot 0, the General format, empty.
        /// </summary>
        private void InitBuiltinNumberFormats()
        {
            InvariantFormats cultureInfo = Host.Culture;
            NumberFormatIdMap.Clear();
            numberFormatCount = 0;
            NumberFormats = null;
            string[] codes = cultureInfo.ci;
            for (int i = 0; i < codes.Length; i++)
            {
                var format = new NumberFormatState
                {
                    FormatCode = codes[i],
                    IsDefault = true
                };
                SetNumberFormat(1 + i, format);
            }
        }

        /// <summary>
        /// Adds the hyperlink style to the named styles unless a built-in with that ID, hidden or
        /// not, is already there.
        /// </summary>
        public void EnsureHyperlinkStyle()
        {
            if (FindBuiltinStyle(HyperlinkStyleId, true) == null)
            {
                AddHyperlinkStyle(HyperlinkStyleId, false);
            }
        }

        /// <summary>
        /// The hidden argument goes to TryAddNamedStyle as its replace flag.
        /// </summary>
        public void AddHyperlinkStyle(int xfid, bool hidden)
        {
            var style = FindStyleById(xfid);
            if (style == null)
            {
                return;
            }
            TryAddNamedStyle(style, hidden);
        }

        /// <summary>
        /// Falls back to "Hyperlink" when no hyperlink style is defined.
        /// </summary>
        public string GetHyperlinkStyleName()
        {
            var style = FindStyleById(HyperlinkStyleId);
            if (style == null)
            {
                return "Hyperlink";
            }
            return style.Name;
        }

        /// <summary>
        /// Copies cell format index, with everything it references, into dst's style sheet and
        /// returns its index there. Each font, fill, border and number format, for the cell and for
        /// its style format, is cloned and found or added in the target.
        /// </summary>
        public int CopyCellFormatTo(int index, Workbook2 dst)
        {
            var book = ((WorkbookStyleManager)dst.RenderContext).SheetStyleTable;
            var key = CellXfs[index];

            var rfont = CellStyles[key.FontId].Clone();
            key.FontId = book.FindOrAddFont(rfont);

            var rfill = RowStyles2[key.FillId].Clone();
            key.FillId = book.FindOrAddFill(rfill);

            var rborder = ColumnStyles2[key.BorderId].Clone();
            key.BorderId = book.FindOrAddBorder(rborder);

            var rfmt = NumberFormats[key.CellXfIndex];
            key.CellXfIndex = book.FindOrAddNumberFormat(rfmt);

            if (key.Extensions != null)
            {
                key.Extensions = key.Extensions.Clone();
            }
            var styleFormat = StyleFormats[key.NumFormatId].Clone2();

            var rfont2 = CellStyles[styleFormat.FontId].Clone();
            styleFormat.FontId = book.FindOrAddFont(rfont2);

            var rfill2 = RowStyles2[styleFormat.FillId].Clone();
            styleFormat.FillId = book.FindOrAddFill(rfill2);

            var rborder2 = ColumnStyles2[styleFormat.BorderId].Clone();
            styleFormat.BorderId = book.FindOrAddBorder(rborder2);

            var rfmt2 = NumberFormats[styleFormat.XfIndex];
            styleFormat.XfIndex = book.FindOrAddNumberFormat(rfmt2);

            int oldStyleFormatId = key.NumFormatId;
            key.NumFormatId = book.FindOrAddStyleFormat(styleFormat, out bool isnew);
            string styleName = GetHyperlinkStyleName();
            // Only a style format new to the target brings its named-style record along. The
            // record becomes a user style under a name unique in the target, unless that name
            // matches the hyperlink name.
            if (isnew)
            {
                for (int i = 0; i < namedStyleCount; i++)
                {
                    var record = NamedStyles[i];
                    if (record.XfId == oldStyleFormatId)
                    {
                        record.BuiltinId = -1;
                        record.Hidden = false;
                        record.XfId = key.NumFormatId;
                        // Example: copying "Good" into a book that already has "Good" and "Good 1"
                        // yields "Good 2".
                        record.Name = book.MakeUniqueStyleName(record.Name);
                        if (string.Equals(record.Name, styleName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            record.BuiltinId = HyperlinkStyleId;
                        }
                        book.AddNamedStyleRecord(record);

                        if (!book.NamedStyleMap.ContainsKey(record.Name) && NamedStyleMap.ContainsKey(record.Name))
                            book.NamedStyleMap.Add(record.Name, NamedStyleMap[record.Name].Copy());
                        break;
                    }
                }
            }
            return book.FindOrAddCellXf(key);
        }

        /// <summary>
        /// Appends " 1", " 2" and so on to defName until the name is not among the record names.
        /// </summary>
        public string MakeUniqueStyleName(string defName)
        {
            string text = defName;
            int num = 1;
            int num2;
            while (NamedStyleIndices.TryGetValue(text, out num2))
            {
                text = defName + " " + num;
                num++;
            }
            return text;
        }

        /// <summary>
        /// Copies a column style into target once and remembers the new index in ColumnIndexMap, so
        /// later calls with the same index reuse it. A negative index passes through unchanged, as
        /// does an index without a style.
        /// </summary>
        public int MapColumnStyleIndex(int index, ISheetCore target)
        {
            if (index < 0)
            {
                return index;
            }
            if (!ColumnIndexMap.TryGetValue(index, out int num))
            {
                CellFormat3 obj = GetColumnStyle(index);
                if (obj == null)
                {
                    num = index;
                }
                else
                {
                    num = target.AddColumnStyle(obj.Clone());
                }
                ColumnIndexMap.Add(index, num);
            }
            return num;
        }

        /// <summary>
        /// Row counterpart of MapColumnStyleIndex, using RowIndexMap and AddRowStyle.
        /// </summary>
        public int MapRowStyleIndex(int index, ISheetCore target)
        {
            if (index < 0)
            {
                return index;
            }
            if (!RowIndexMap.TryGetValue(index, out int num))
            {
                CellFormat3 obj = GetRowStyle(index);
                if (obj == null)
                {
                    num = index;
                }
                else
                {
                    num = target.AddRowStyle(obj.Clone(), false);
                }
                RowIndexMap.Add(index, num);
            }
            return num;
        }

        /// <summary>
        /// Rebuilds the built-in styles from Host and swaps each built-in entry of NamedStyleMap
        /// for the fresh version, whose name may differ. Records then take the fresh name, and
        /// their style formats are recomputed through ToStyleFormat.
        /// </summary>
        public void RefreshNamedStyles()
        {
            builtinStylesById.Clear();
            builtinStyles = BuiltInCellStyles.CreateCellStyles(Host);
            foreach (var named in NamedStyleMap.Values)
            {
                // Hyperlink styles are added only when the map holds an entry with the hyperlink
                // ID.
                if (named.NumberFormatId == HyperlinkStyleId)
                    builtinStyles.AddRange(BuiltInCellStyles.CreateHyperlinkStyles(Host));
            }
            foreach (var style in builtinStyles)
            {
                builtinStylesById.Add(style.NumberFormatId, style);
            }
            // A copy of the keys is taken so the map can change inside the loop.
            var keys = new List<string>(namedStyleMap.Keys);
            foreach (string key in keys)
            {
                int id = namedStyleMap[key].NumberFormatId;
                if (id >= 0)
                {
                    namedStyleMap.Remove(key);
                    var r = builtinStylesById[id];
                    r.Format.ApplyDefaults();
                    r.Format.ResetDefaults();
                    namedStyleMap.Add(r.Name, r);
                }
            }
            // Loops over the whole array, not just namedStyleCount, and a built-in ID missing from
            // builtinStylesById would make the indexer throw.
            if (NamedStyles != null)
            {
                for (int i = 0; i < NamedStyles.Length; i++)
                {
                    if (NamedStyles[i].BuiltinId >= 0)
                    {
                        var style = builtinStylesById[NamedStyles[i].BuiltinId];
                        NamedStyles[i].Name = style.Name;
                        int xfid = NamedStyles[i].XfId;
                        StyleFormats[xfid] = ToStyleFormat(style);
                    }
                }
            }
        }
    }
}
