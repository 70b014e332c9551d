/*
 * Declares a workbook that joins document properties and protection with worksheets, default row
 * height, shared strings and toggle settings. Fonts, fills, borders, number formats and styles
 * each come as a read-only collection plus a method that takes a description and returns a
 * matching entry, an int in the case of number formats. A cell style is obtained either from a
 * StyleInfo and the previous style or from an existing style with new borders, and ClearBorder
 * takes a borders set and one BorderIndex. AddWorksheet takes the worksheet and a preferred name.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// Interface wrapper for open xml SpreadsheetDocument
    /// </summary>
    internal interface IWorkbook : IDocumentProperties, IWorkbookProtection
    {
        IList<IWorksheet> Worksheets { get; }
        float DefaultRowHeight { get; }
        IOrderedDictionary SharedStrings { get; }
        bool EnableToggles { get; }
        CollapsibleToggleMap ToggleMap { get; }

        IReadOnlyCollection<IFont2> Fonts { get; }
        IFont2 GetOrCreateFont(FontInfo2 fontInfo);

        IReadOnlyCollection<IFill> Fills { get; }
        IFill GetOrCreateFill(Color foregroundColor);

        IReadOnlyCollection<ICellBorders> Borders { get; }
        ICellBorders ClearBorder(ICellBorders cellBorders, BorderIndex borderIndex);
        ICellBorders GetOrCreateBorders(IReadOnlyDictionary<BorderIndex, CellBorder> borders);

        IReadOnlyCollection<INumberFormat> NumberFormats { get; }
        int GetOrCreateNumberFormat(string numberFormat);

        IReadOnlyCollection<ICellStyle> Styles { get; }
        ICellStyle GetOrCreateCellStyle(StyleInfo styleInfo, ICellStyle oldCellStyle);
        ICellStyle GetOrCreateCellStyle(ICellStyle cellStyle, ICellBorders cellBorders);

        void AddWorksheet(IWorksheet excelWorksheet, string preferredSheetName);
    }
}
