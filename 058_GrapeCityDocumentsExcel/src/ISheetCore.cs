/*
 * Style store contract for a sheet. It holds parallel typed arrays of fonts, fills, borders,
 * number formats, style formats, cell formats and named styles, each with a matching Add or Set
 * method. It also offers lookups by index or name, palette color helpers and text measurement.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Drawing;
    using GrapeCity.Documents.Excel.Core.Style;
    using GrapeCity.Documents.Excel.Drawing;
    using System.Collections.Generic;

    internal interface ISheetCore
    {
        IEnumerable<FontInfo> GetFontInfos();
        /// <summary>
        /// CellStyles holds FontStyle2, the type AddFont takes; RowStyles2 pairs with AddFill
        /// (StyleBase) and ColumnStyles2 pairs with AddBorder (CellBorders).
        /// </summary>
        FontStyle2[] CellStyles { get; set; }

        StyleBase[] RowStyles2 { get; set; }

        CellBorders[] ColumnStyles2 { get; set; }

        /// <summary>
        /// NumberFormats pairs with SetNumberFormat, StyleFormats with AddStyleFormat (CellXfKey),
        /// and CellXfs with AddCellXf (CellStyleKey).
        /// </summary>
        NumberFormatState[] NumberFormats { get; set; }

        CellXfKey[] StyleFormats { get; set; }

        CellStyleKey[] CellXfs { get; set; }

        StyleRecord[] NamedStyles { get; set; }

        Dictionary<string, int> StyleIndexByName { get; }

        IStyleCollection2 NameStyleTable { get; }

        CellFormat3[] ColumnStyles { get; set; }

        CellFormat3[] RowStyles { get; set; }

        CellFormat3[] SheetStyles { get; set; }

        int[] CustomPalette { get; set; }

        ExcelColor[] ColorList { get; set; }

        Dictionary<string, FormatRecord> NamedStyleMap { get; }

        List<FormatRecord> AllNamedStyles { get; }

        string Caption { get; set; }

        int FirstRow { get; }

        int FirstColumn { get; }

        int LastRow { get; }

        int LastColumn { get; }

        /// <summary>
        /// The counts have only getters, while the arrays have setters, so a caller that swaps an
        /// array should reread the count rather than keep an old one.
        /// </summary>
        int StyleFormatCount { get; }

        int DefaultStyleIndex { get; set; }

        int ColumnStyleCount { get; }

        int RowStyleCount { get; }

        int SheetStyleCount { get; }

        int NumberFormatCount { get; }

        void ResetStyles();
        void ClearCache();
        /// <summary>
        /// reuse defaults to true on AddFont, AddBorder and AddFill; AddRowStyle and AddSheetStyle
        /// take force, which defaults to false, and they return an int, as AddColumnStyle does.
        /// </summary>
        void AddFont(FontStyle2 font, bool reuse = true);
        void AddBorder(CellBorders border, bool reuse = true);
        void SetNumberFormat(int id, NumberFormatState format);
        void AddFill(StyleBase fill, bool reuse = true);
        int AddColumnStyle(CellFormat3 format);
        int AddRowStyle(CellFormat3 format, bool force = false);
        int AddSheetStyle(CellFormat3 format, bool force = false);
        void AddStyleFormat(CellXfKey xf);
        void AddCellXf(CellStyleKey xf);
        int FindNumberFormatId(string formatCode);
        int GetNumberFormatId(string formatCode);
        /// <summary>
        /// FindNearestPaletteIndex takes a count that defaults to 64; GetIndexedColor takes an
        /// index plus a double tint.
        /// </summary>
        int FindNearestPaletteIndex(Color2 color, int count = 64);
        Color2 GetIndexedColor(int index, double tint);
        CellFormat3 GetCellStyle(int index);
        FormatRecord GetStyleRecord(int index);
        bool TryAddNamedStyle(FormatRecord style, bool replace = false);
        void ReplaceNamedStyle(string name, FormatRecord style);
        void SetNamedStyleFormat(string name, CellFormat3 format);
        bool RemoveNamedStyle(string name);
        /// <summary>
        /// builtIn defaults to false on FindNamedStyle, FindNamedStyleAt and CountNamedStyles.
        /// </summary>
        FormatRecord FindNamedStyle(string name, bool builtIn = false);
        FormatRecord FindNamedStyleAt(int index, bool builtIn = false);
        int CountNamedStyles(bool builtIn = false);
        int FindStyleFormatIndex(string name);
        CellFormat3 GetColumnStyle(int index);
        CellFormat3 GetRowStyle(int index);
        CellFormat3 GetSheetStyle(int index);
        void EnsureHyperlinkStyle();
        string GetHyperlinkStyleName();
        void AddHyperlinkStyle(int index, bool visited);
        /// <summary>
        /// Settable int-to-int maps; MapColumnStyleIndex takes another ISheetCore as its source.
        /// </summary>
        Dictionary<int, int> ColumnIndexMap { get; set; } 
        Dictionary<int, int> RowIndexMap { get; set; }

        int MapColumnStyleIndex(int index, ISheetCore source);
        double GetDefaultDigitWidth(ExportFormat format, IGraphicsInfo graphicsInfo);
        ExportFormat GraphicsType { get; set; }
        IValueFactory TextMeasurer { get; set; }
        IValueFactory GdiMeasurer { get; set; }
        WorkbookContext3 Context { get; }

        void RefreshNamedStyles();
        void AddNamedStyleRecord(StyleRecord record);
        void UpdateNamedStyleRecord(StyleRecord record);
        void SetNamedStyles(IEnumerable<FormatRecord> styles);
        void CreateDefaultCellStyles();
    }
}
