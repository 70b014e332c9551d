using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;
using Infragistics.Documents.Core.Packaging;
using Infragistics.Documents.Excel.Serialization.OPC;
using Infragistics.Documents.Excel.Serialization.Excel2007;
using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using ST_CellType = Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType;

namespace Infragistics.Documents.Excel.Serialization
{
    /// <summary>
    /// Writes a workbook as an .xlsx package through the workbook's part managers
    /// (ObjectModelExcelDocumentManager): it works out beforehand what the parts refer to (the
    /// styles part's lists, the conditional formats' rules) and gathers the shared strings.
    /// </summary>
    internal sealed partial class WorkbookSaveManagerExcel2007 : WorkbookSaveManager
    {
        private readonly List<StringElement> sharedStrings = new List<StringElement>();
        private readonly Dictionary<string, int> sharedStringIndexes = new Dictionary<string, int>(StringComparer.Ordinal);

        private readonly WorkbookSaveFilter filter;

        private WorkbookSaveManagerExcel2007(Workbook workbook, WorkbookSaveFilter filter)
            : base(workbook)
        {
            this.filter = filter;
        }

        /// <summary>
        /// Writes the workbook as a package into the stream through the workbook's part managers; the
        /// styles part's lists and the conditional formats' rules are made first.
        /// </summary>
        internal static void Save(Workbook workbook, IPackageFactory packageFactory, Stream stream, WorkbookSaveFilter filter, string filePath)
        {
            WorkbookSaveManagerExcel2007 saveManager = new WorkbookSaveManagerExcel2007(workbook, filter) { FilePath = filePath };
            saveManager.worksheets = filter.GetSheets(workbook).OfType<Worksheet>().ToList();
            saveManager.InitializeFormats();
            ST_ConformanceClass conformance = workbook.CurrentFormat == WorkbookFormat.StrictOpenXml ? ST_ConformanceClass.Strict : ST_ConformanceClass.Transitional;
            new Excel2007.XLSX.ObjectModelExcelDocumentManager(saveManager, packageFactory, stream, conformance).Run(Infragistics.Documents.Core.WorkItemScheduler.Synchronous());
        }

        /// <summary>The path of the file the workbook is saved to; null where it is saved to another stream.</summary>
        internal string FilePath { get; private set; }

        private List<Worksheet> worksheets;
        private readonly Dictionary<Sheet, SheetSerializationCache> serializationCaches = new Dictionary<Sheet, SheetSerializationCache>();

        /// <summary>What is worked out once about a worksheet for saving it: the range of its cells.</summary>
        internal WorksheetSerializationCache GetSerializationCache(Worksheet worksheet)
        {
            return (WorksheetSerializationCache)this.GetSheetSerializationCache(worksheet);
        }

        /// <summary>What is worked out once about a sheet (worksheet or chartsheet) for saving it.</summary>
        internal SheetSerializationCache GetSheetSerializationCache(Sheet sheet)
        {
            SheetSerializationCache cache;
            if (this.serializationCaches.TryGetValue(sheet, out cache) == false)
            {
                Worksheet worksheet = sheet as Worksheet;
                cache = worksheet != null ? new WorksheetSerializationCache(worksheet, this.filter) : new SheetSerializationCache();
                this.serializationCaches.Add(sheet, cache);
                if (worksheet != null)
                {
                    this.AddSortConditionDxfs(worksheet.SortSettings, ((WorksheetSerializationCache)cache).SortConditionDxfIds);
                    this.AddSortConditionDxfs(worksheet.FilterSettings.SortSettings, ((WorksheetSerializationCache)cache).FilterSortConditionDxfIds);
                }
            }
            return cache;
        }

        /// <summary>The sheets written, in order: a name's localSheetId is the index of its sheet here.</summary>
        internal List<Worksheet> Sheets { get { return this.worksheets; } }

        /// <summary>The text of a formula as a package holds it: A1 references, invariant culture, no leading "=".</summary>
        internal string GetSerializableFormula(Formula formula)
        {
            string text = formula.ToString(CellReferenceMode.A1, CultureInfo.InvariantCulture);
            return text.StartsWith("=", StringComparison.Ordinal) ? text.Substring(1) : text;
        }

        // The styles part's lists, built from the workbook's styles and the formats of the cells
        // before the parts are written: an xf refers to fonts, fills, borders and number formats
        // by their index here, and a cell to its xf by its index in CellXfs.
        private readonly List<FillInfo> fills = new List<FillInfo>();
        private readonly List<BorderInfo> borders = new List<BorderInfo>();
        private readonly List<SerializationNumberFormatInfo> numberFormats = new List<SerializationNumberFormatInfo>();
        private readonly List<FormatInfo> cellXfs = new List<FormatInfo>();
        private readonly List<FormatInfo> cellStyleXfs = new List<FormatInfo>();
        private readonly List<StyleInfo> cellStyles = new List<StyleInfo>();
        private readonly List<WorksheetCellFormatData> dxfs = new List<WorksheetCellFormatData>();
        private readonly Dictionary<WorksheetCellFormatData, int> cellXfIndexes = new Dictionary<WorksheetCellFormatData, int>(FormatDataComparer.Instance);
        private readonly Dictionary<WorkbookStyle, int> styleXfIndexes = new Dictionary<WorkbookStyle, int>();
        private readonly List<string> borderKeys = new List<string>();
        private readonly Dictionary<WorksheetTableStyle, List<KeyValuePair<WorksheetTableStyleArea, uint>>> tableStyleDxfIds = new Dictionary<WorksheetTableStyle, List<KeyValuePair<WorksheetTableStyleArea, uint>>>();

        /// <summary>The areas of a custom table style that have a format, with the index of the format in Dxfs.</summary>
        internal List<KeyValuePair<WorksheetTableStyleArea, uint>> GetTableStyleDxfIds(WorksheetTableStyle tableStyle)
        {
            List<KeyValuePair<WorksheetTableStyleArea, uint>> dxfIds;
            return this.tableStyleDxfIds.TryGetValue(tableStyle, out dxfIds) ? dxfIds : new List<KeyValuePair<WorksheetTableStyleArea, uint>>();
        }

        internal List<FillInfo> Fills { get { return this.fills; } }

        internal List<BorderInfo> Borders { get { return this.borders; } }

        /// <summary>The number formats of the workbook's own (numbers from 164).</summary>
        internal List<SerializationNumberFormatInfo> NumberFormats { get { return this.numberFormats; } }

        internal List<FormatInfo> CellXfs { get { return this.cellXfs; } }

        internal List<FormatInfo> CellStyleXfs { get { return this.cellStyleXfs; } }

        internal List<StyleInfo> CellStyles { get { return this.cellStyles; } }

        internal List<WorksheetCellFormatData> Dxfs { get { return this.dxfs; } }

        /// <summary>
        /// Splits a table area's format for writing: its cell style, a differential format of the listed border
        /// settings, and one of the rest; each null where the area has none.
        /// </summary>
        internal void GetAreaFormatInfo<T>(WorksheetTableAreaFormatsCollection<T> areaFormats, T area, out WorkbookStyle style, out WorksheetCellFormatData format, out WorksheetCellFormatData borderFormat, CellFormatValue[] borderValues)
        {
            style = null;
            format = null;
            borderFormat = null;

            WorksheetCellFormatData areaFormat = areaFormats.GetFormat(area);
            if (areaFormat == null)
                return;

            style = areaFormat.Style;
            foreach (CellFormatValue value in Enum.GetValues(typeof(CellFormatValue)))
            {
                object setting = areaFormat.GetValue(value);
                if (value == CellFormatValue.Style || WorksheetCellFormatData.IsValueDefault(value, setting))
                    continue;

                if (Array.IndexOf(borderValues, value) >= 0)
                    (borderFormat = borderFormat ?? this.Workbook.CreateNewWorksheetCellFormatInternal(WorksheetCellFormatType.DifferentialFormat)).SetValue(value, setting);
                else
                    (format = format ?? this.Workbook.CreateNewWorksheetCellFormatInternal(WorksheetCellFormatType.DifferentialFormat)).SetValue(value, setting);
            }
        }

        // The dxfIds of the fill and font color conditions of a sort, by the condition's index.
        private void AddSortConditionDxfs(Sorting.SortSettings<RelativeIndex> sortSettings, Dictionary<int, uint> dxfIds)
        {
            foreach (KeyValuePair<RelativeIndex, Sorting.SortCondition> pair in sortSettings.SortConditions)
            {
                Filtering.IColorFilter filter = (pair.Value as Sorting.FilterSortCondition)?.Filter as Filtering.IColorFilter;
                if (filter != null)
                    dxfIds[pair.Key.Index] = this.AddDxf(this.CreateDxf(filter));
            }
        }

        /// <summary>The dxfId of the fill or font color a table column's sort condition sorts by; null for other sorts.</summary>
        internal uint? GetColumnSortConditionDxfIds(WorksheetTableColumn column)
        {
            foreach (KeyValuePair<WorksheetTableColumn, Sorting.SortCondition> pair in column.Table.SortSettings.SortConditions)
            {
                Filtering.IColorFilter filter = pair.Key == column ? (pair.Value as Sorting.FilterSortCondition)?.Filter as Filtering.IColorFilter : null;
                if (filter != null)
                    return this.AddDxf(this.CreateDxf(filter));
            }
            return null;
        }

        /// <summary>Adds a differential format (of a conditional format, a table area, a sort); the result is its dxfId.</summary>
        internal uint AddDxf(WorksheetCellFormatData format)
        {
            this.dxfs.Add(format);
            return (uint)(this.dxfs.Count - 1);
        }

        /// <summary>The index in CellXfs of a cell's format; 0 (the default xf) for a cell with none.</summary>
        internal uint GetCellFormatIndex(WorksheetCellFormatData format)
        {
            int index;
            return format != null && this.cellXfIndexes.TryGetValue(format, out index) ? (uint)index : 0;
        }

        /// <summary>
        /// Builds the styles part's lists: the Normal style and the other styles to be saved, the
        /// default cell format, and the format of each cell of the sheets written.
        /// </summary>
        private void InitializeFormats()
        {
            // Every styles part starts with these fills; the first border has no lines.
            this.fills.Add(new FillInfo { PatternFill = new PatternFillInfo { PatternStyle = FillPatternStyle.None } });
            this.fills.Add(new FillInfo { PatternFill = new PatternFillInfo { PatternStyle = FillPatternStyle.Gray12percent } });
            this.AddBorder(new BorderInfo());

            // The Normal style is the first, the default of the cells' formats.
            List<WorkbookStyle> styles = new List<WorkbookStyle> { this.Workbook.Styles.NormalStyle };
            styles.AddRange(this.Workbook.Styles.Where(s => s.IsNormalStyle == false && s.ShouldSaveIn2007));
            foreach (WorkbookStyle style in styles)
            {
                WorkbookBuiltInStyle builtInStyle = style as WorkbookBuiltInStyle;
                this.styleXfIndexes[style] = this.cellStyleXfs.Count;
                this.cellStyles.Add(new StyleInfo
                {
                    CellStyleXfId = this.cellStyleXfs.Count,
                    Name = style.Name,
                    BuiltinId = builtInStyle != null ? (uint?)builtInStyle.Type : null,
                    OutlineStyle = builtInStyle != null && builtInStyle.OutlineLevel > 0 ? (uint?)builtInStyle.OutlineLevel : null,
                });
                this.cellStyleXfs.Add(this.CreateFormatInfo(style.StyleFormatInternal, WorksheetCellFormatOptions.All));
            }

            // The formats of the custom table styles' areas are differential formats.
            foreach (WorksheetTableStyle tableStyle in this.Workbook.CustomTableStyles)
            {
                List<KeyValuePair<WorksheetTableStyleArea, uint>> dxfIds = new List<KeyValuePair<WorksheetTableStyleArea, uint>>();
                foreach (KeyValuePair<WorksheetTableStyleArea, WorksheetCellFormatData> pair in tableStyle.AreaFormats)
                {
                    if (pair.Value.IsEmpty)
                        continue;
                    dxfIds.Add(new KeyValuePair<WorksheetTableStyleArea, uint>(pair.Key, (uint)this.dxfs.Count));
                    this.dxfs.Add(pair.Value);
                }
                this.tableStyleDxfIds[tableStyle] = dxfIds;
            }

            FormatInfo defaultXf = this.CreateFormatInfo(this.Workbook.Styles.NormalStyle.StyleFormatInternal, WorksheetCellFormatOptions.None);
            defaultXf.CellStyleXfId = 0;
            this.cellXfs.Add(defaultXf);
            // A cell whose format is the workbook's default (as a loaded cell of the default xf has) takes the default xf.
            this.cellXfIndexes[this.Workbook.CellFormats.DefaultElement] = 0;

            // The formats of the cells, and those of the rows and columns (a row element's and a col element's style).
            foreach (Worksheet worksheet in this.worksheets)
            {
                foreach (WorksheetColumnBlock columnBlock in worksheet.ColumnBlocks)
                    this.AddCellXf(columnBlock.CellFormat);

                foreach (WorksheetRow row in this.filter.GetRows(worksheet, false))
                {
                    if (row.HasCellFormat)
                        this.AddCellXf(row.CellFormatInternal.Element);

                    foreach (short column in row.PopulatedColumnIndexes)
                    {
                        this.AddCellXf(row.TryGetCellFormat(column));

                        this.AddRunFonts(row.GetCellValueRaw(column) as FormattedString);
                    }
                }

                if (worksheet.HasCellOwnedComments)
                {
                    foreach (WorksheetCellComment comment in worksheet.CellOwnedComments.Values)
                        this.AddRunFonts(comment.Text);
                }
            }

            this.InitializeConditionalFormats();
        }

        private void AddCellXf(WorksheetCellFormatData format)
        {
            if (format == null || format.IsEmpty || this.cellXfIndexes.ContainsKey(format))
                return;

            FormatInfo xf = this.CreateFormatInfo(format, format.FormatOptions);
            int styleXfIndex;
            xf.CellStyleXfId = (uint)(format.Style != null && this.styleXfIndexes.TryGetValue(format.Style, out styleXfIndex) ? styleXfIndex : 0);
            this.cellXfIndexes.Add(format, this.cellXfs.Count);
            this.cellXfs.Add(xf);
        }

        /// <summary>The xf of a format: the indexes of its resolved font, fill, border and number format.</summary>
        private FormatInfo CreateFormatInfo(WorksheetCellFormatData format, WorksheetCellFormatOptions options)
        {
            return new FormatInfo
            {
                FormatOptions = options,
                FontId = (uint)this.GetFontIndex(format),
                FillId = (uint)this.GetFillIndex(format.FillResolved),
                BorderId = (uint)this.AddBorder(BorderInfo.FromFormat(format)),
                NumFmtId = (uint)this.GetNumberFormatIndex(format.FormatStringResolved),
                Alignment = FormatInfo.GetAlignment(format),
                Protection = FormatInfo.GetProtection(format),
            };
        }

        private int GetFontIndex(WorksheetCellFormatData format)
        {
            WorkbookFontData font = new WorkbookFontData(this.Workbook);
            font.Name = format.FontNameResolved;
            font.Height = format.FontHeightResolved;
            font.Bold = format.FontBoldResolved;
            font.Italic = format.FontItalicResolved;
            font.Strikeout = format.FontStrikeoutResolved;
            font.UnderlineStyle = format.FontUnderlineStyleResolved;
            font.ColorInfo = format.FontColorInfoResolved;
            return this.AddFont(font);
        }

        // The fonts of a text's runs are written with the cells' fonts.
        private void AddRunFonts(FormattedString text)
        {
            if (text == null)
                return;

            foreach (FormattedStringFont run in text.GetFormattingRuns())
                run.Element.SaveIndex = (uint)this.AddFont(run.Element);
        }

        // The index of the font in Fonts, where it is added the first time.
        private int AddFont(WorkbookFontData font)
        {
            int index = this.Fonts.FindIndex(f => f.HasSameData(font));
            if (index < 0)
            {
                index = this.Fonts.Count;
                this.Fonts.Add(font);
            }
            return index;
        }

        private int GetFillIndex(CellFill fill)
        {
            CellFillPattern pattern = fill as CellFillPattern;
            if (pattern == null || pattern.PatternStyle == FillPatternStyle.None)
                return 0;

            FillInfo info = FillInfo.FromCellFill(fill);
            int index = this.fills.FindIndex(f => f.PatternFill != null && f.PatternFill.PatternStyle == pattern.PatternStyle
                && SameColor(f.PatternFill.ForegroundColor, info.PatternFill.ForegroundColor) && SameColor(f.PatternFill.BackgroundColor, info.PatternFill.BackgroundColor));
            if (index < 0)
            {
                index = this.fills.Count;
                this.fills.Add(info);
            }
            return index;
        }

        private static bool SameColor(ColorInfo x, ColorInfo y)
        {
            if (x == null || y == null)
                return x == y;
            return x.Auto == y.Auto && x.Indexed == y.Indexed && x.Theme == y.Theme && x.Tint == y.Tint
                && (x.RGB == null ? y.RGB == null : y.RGB != null && (uint)x.RGB.Value == (uint)y.RGB.Value);
        }

        private int AddBorder(BorderInfo border)
        {
            string key = BorderKey(border.Left) + BorderKey(border.Right) + BorderKey(border.Top) + BorderKey(border.Bottom);
            int index = this.borderKeys.IndexOf(key);
            if (index < 0)
            {
                index = this.borders.Count;
                this.borders.Add(border);
                this.borderKeys.Add(key);
            }
            return index;
        }

        private static string BorderKey(BorderStyleInfo side)
        {
            ColorInfo color = side.ColorInfo;
            CellBorderLineStyle style = side.BorderStyle == CellBorderLineStyle.Default ? CellBorderLineStyle.None : side.BorderStyle;
            return style + ":" + color.Auto + ":" + color.Theme + ":" + color.Tint.ToString("R", CultureInfo.InvariantCulture) + ":" + (color.RGB == null ? string.Empty : color.RGB.Value.ToString()) + ";";
        }

        /// <summary>The number of a number format; those of the workbook's own go into NumberFormats once.</summary>
        private int GetNumberFormatIndex(string formatString)
        {
            int index = this.Workbook.Formats.GetFormatIndex(formatString);
            if (index >= WorkbookFormatCollection.FirstCustomFormatIndex && this.numberFormats.Exists(n => n.FormatId == (uint)index) == false)
                this.numberFormats.Add(new SerializationNumberFormatInfo { FormatId = (uint)index, FormatCode = formatString });
            return index;
        }

        /// <summary>Formats compared by their settings, as the workbook's format cache compares them.</summary>
        private sealed class FormatDataComparer : IEqualityComparer<WorksheetCellFormatData>
        {
            internal static readonly FormatDataComparer Instance = new FormatDataComparer();

            public bool Equals(WorksheetCellFormatData x, WorksheetCellFormatData y)
            {
                return object.ReferenceEquals(x, y) || (x != null && y != null && x.HasSameData(y));
            }

            public int GetHashCode(WorksheetCellFormatData obj)
            {
                return obj.GetDataHashCode();
            }
        }

        /// <summary>
        /// The type and text a cell element writes for a value kept as it is (a formula's result, a
        /// cell of another workbook): text (by its shared string index where it is one), a truth value,
        /// an error or a number; null gives no text.
        /// </summary>
        internal static void GetCellValueInfo(object value, out ST_CellType cellType, out string text)
        {
            if (value == null)
            {
                cellType = ST_CellType.n;
                text = null;
            }
            else if (value is StringElementIndex)
            {
                cellType = ST_CellType.SharedString;
                text = value.ToString();
            }
            else if (value is string || value is StringElement)
            {
                cellType = ST_CellType.str;
                text = value.ToString();
            }
            else if (value is bool)
            {
                cellType = ST_CellType.b;
                text = (bool)value ? "1" : "0";
            }
            else if (value is ErrorValue)
            {
                cellType = ST_CellType.e;
                text = FormulaToken.GetErrorText(((ErrorValue)value).Code);
            }
            else
            {
                cellType = ST_CellType.n;
                text = ToDouble(null, value).ToString("R", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>A number, or a date or other value as the number a cell stores for it.</summary>
        internal static double ToDouble(Workbook workbook, object value)
        {
            if (value is DateTime)
                return ExcelCalcValue.DateTimeToExcelDate(workbook, (DateTime)value) ?? 0;

            if (value is IConvertible && !(value is string))
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);

            throw new NotSupportedException(Utilities.GetString("LE_InvalidValueType", value.GetType()));
        }

        private int sharedStringReferenceCount;

        /// <summary>
        /// The index of a cell's text in the shared string table, where it is added the first time:
        /// plain text, or a formatted string with its runs (the runs' fonts are in Fonts already).
        /// </summary>
        private int GetSharedStringIndex(object value)
        {
            string key;
            StringElement element = GetStringElement(value, out key);

            int index;
            this.sharedStringReferenceCount++;
            if (!this.sharedStringIndexes.TryGetValue(key, out index))
            {
                index = this.sharedStrings.Count;
                this.sharedStrings.Add(element);
                this.sharedStringIndexes.Add(key, index);
            }
            return index;
        }

        /// <summary>
        /// A text as a package writes it: plain, or with its runs (whose fonts are in Fonts already);
        /// the key tells texts with the same characters and runs.
        /// </summary>
        internal static StringElement GetStringElement(object text, out string key)
        {
            StringElement element = new StringElement(text.ToString());
            key = element.UnformattedString;
            FormattedString formatted = text as FormattedString;
            if (formatted == null)
                return element;

            FormattedStringElement formattedElement = new FormattedStringElement { UnformattedString = key };
            foreach (FormattedStringFont run in formatted.GetFormattingRuns())
            {
                formattedElement.FormattingRuns.Add(new FormattedStringRun(formattedElement, run.StartIndex, run.Element));
                key += "\u0001" + run.StartIndex.ToString(CultureInfo.InvariantCulture) + ":" + run.Element.SaveIndex.ToString(CultureInfo.InvariantCulture);
            }
            return formattedElement.HasFormatting ? formattedElement : element;
        }

        /// <summary>The strings of the shared string table, in the order of their index.</summary>
        internal List<StringElement> SharedStringElements
        {
            get { return this.sharedStrings; }
        }

        /// <summary>The number of cells that refer to a string of the table.</summary>
        internal int SharedStringReferenceCount { get { return this.sharedStringReferenceCount; } }
    }
}
