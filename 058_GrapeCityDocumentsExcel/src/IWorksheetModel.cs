/*
 * Declares the sheet model contract: a protection flag, the layout core, theme colors and the
 * format cache, plus named and positional style lookups and row, column, cell and border-range
 * style updates. Style records are found by name, by index or as the default. The range methods
 * pair BorderEdges with either a CellFormat3 or an int index.
 */
using System.Diagnostics.CodeAnalysis;
using System.Security;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;
using GrapeCity.Drawing;

namespace GrapeCity.Documents.Excel
{
	internal interface IWorksheetModel
	{
        bool IsProtected { get; set; }
        ISheetCore Layout { get; }
        IThemeColorProvider Styles { get; }
		IFormatCache FormatCache { get; }

        IWorksheetRange GetCellStyle(Worksheet4 sheet);
        int GetUsedRowCount();
        void SetNamedStyle(string name, FormatRecord record);
        bool HasNamedStyle(string name);
        FormatRecord GetStyleByName(string name);
        FormatRecord GetStyleByIndex(int index);
        FormatRecord GetDefaultStyle();
        FormatRecord GetRowStyle(int row);
        string GetStyleName(int index);
        /// <summary>
        /// The print argument is optional and defaults to false, so a call that passes only the
        /// show flag passes false for it.
        /// </summary>
        void SetGridlines(bool show, bool print = false);
        bool RemoveStyle(string name);
        bool ContainsStyle(FormatRecord record);
        bool ContainsStyleFor(string name, CellFormat3 format);
        void ClearStyles();
        void ApplyRowStyle(CellFormat3 format, int row);
        void ApplyColumnStyle(CellFormat3 format, int column);
        void ApplyCellStyle(CellFormat3 format, int index);
        Color2 GetCellFormat(ExcelColor color);
        void SetRangeFormat(BorderEdges edges, CellFormat3 format);
        void SetRangeFormatIndex(BorderEdges edges, int index);
        void ClearRangeFormat(BorderEdges edges, int index);
        void ResetRangeFormat(BorderEdges edges, int index);
    }
}
