using System.Collections.Generic;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.AreaMappingEngine;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml
{
    /// <summary>
    /// OpenXml based Excel workbook interface.
    /// </summary>
    internal interface IExcelWorkbook : IOpenXmlWorkbookSettings
    {
        /// <summary>
        /// Contains Excel worksheets.
        /// </summary>
        IList<IExcelWorksheet> Worksheets { get; }

        /// <summary>
        /// The default row height value.
        /// </summary>
        float DefaultRowHeight { get; }

        /// <summary>
        /// The Shared strings dictionary.
        /// </summary>
        IOrderedDictionary SharedStrings { get; }

        /// <summary>
        /// Gets the value, which indicates if toggle processing is enabled or not.
        /// </summary>
        bool EnableToggles { get; }

        /// <summary>
        /// Gets <see cref="ToggleMap"/> object, which is responsible for collecting toggle data,
        /// that should be applied to the Excel workbook.
        /// </summary>
        ToggleMap ToggleMap { get; }

        /// <summary>
        /// Gets all the fonts that are used in the workbook.
        /// </summary>
        IReadOnlyCollection<IFont> Fonts { get; }

        /// <summary>
        /// Returns the font associated with the given font properties in the workbook. If the font does not
        /// exist yet, it will be created and added to the workbook. Otherwise, it will reuse an existing font.
        /// </summary>
        /// <param name="fontInfo">Excel font properties.</param>
        /// <returns>The font instance.</returns>
        IFont GetOrCreateFont(ExcelFontInfo fontInfo);

        /// <summary>
        /// Gets all the fills that are used in the workbook.
        /// </summary>
        IReadOnlyCollection<IFill> Fills { get; }

        /// <summary>
        /// Returns the fill associated with the given color in the workbook. If the fill does not
        /// exist yet, it will be created and added to the workbook. Otherwise, it will reuse an existing fill.
        /// </summary>
        /// <param name="foregroundColor">The background color (stored in <see cref="Fill.ForeColor"/> property) 
        /// of the <see cref="Fill"/>.</param>
        IFill GetOrCreateFill(System.Drawing.Color foregroundColor);

        /// <summary>
        /// Removes the border by particular border index (<see cref="BorderIndex"/>) from the 
        /// given border set. If all borders of a set are removed, then the whole set is removed from the workbook.
        /// </summary>
        /// <param name="cellBorders">The border set to remove the border from.</param>
        /// <param name="borderIndex">The border index (<see cref="BorderIndex"/>).</param>
        /// <returns>Null if all borders have been removed, the <paramref name="cellBorders"/> set otherwise.</returns>
        ICellBorders ClearBorder(ICellBorders cellBorders, BorderIndex borderIndex);

        /// <summary>
        /// Returns the set of borders associated with the given borders in the workbook. If the set does
        /// not exist yet, it will be created and added to the workbook. Otherwise, it will reuse an existing
        /// set.
        /// </summary>
        /// <param name="borders">Borders</param>
        /// <returns>A set of borders.</returns>
        ICellBorders GetOrCreateBorders(IReadOnlyDictionary<BorderIndex, CellBorder> borders);

        /// <summary>
        /// Gets all the border sets that are used in the workbook.
        /// </summary>
        IReadOnlyCollection<ICellBorders> Borders { get; }

        /// <summary>
        /// Gets all the number formats that are used in the workbook.
        /// </summary>
        IReadOnlyCollection<INumberFormat> NumberFormats { get; }

        /// <summary>
        /// Returns the ID of a number format with the given format code. If a number format does not
        /// exist yet for that code, a new number format is added to the workbook. Otherwise, the ID of
        /// the existing number format will be returned.
        /// </summary>
        /// <param name="numberFormat">Number format string</param>
        int GetOrCreateNumberFormat(string numberFormat);

        /// <summary>
        /// Returns an existing cell style with given styling properties (<see cref="CellStyleInfo"/>) or,
        /// if such style does not exist, create a new one.
        /// </summary>
        /// <param name="styleInfo">Cell style properties (<see cref="CellStyleInfo"/>)</param>
        /// <param name="oldCellStyle">The cell style which is used as a reference to the new one.
        /// New cell style will contain all the properties from the the oldCellStyle that are less priority 
        /// than properties from newCellStyleInfo</param>
        /// <returns><see cref="ICellStyle"/> object;</returns>
        ICellStyle GetOrCreateCellStyle(CellStyleInfo styleInfo, ICellStyle oldCellStyle);

        /// <summary>
        /// Returns the cell style based on the cell style object variables
        /// and border set data.
        /// </summary>
        /// <param name="cellStyle">The cell style object.</param>
        /// <param name="cellBorders">The border set.</param>
        ICellStyle GetOrCreateCellStyle(ICellStyle cellStyle, ICellBorders cellBorders);

        /// <summary>
        /// Gets all the cell styles that are used in the workbook.
        /// </summary>
        IReadOnlyCollection<ICellStyle> Styles { get; }

        /// <summary>
        /// Adds the provided worksheet to the Excel workbook.
        /// </summary>
        /// <param name="excelWorksheet">The worksheet to be added.</param>
        /// <param name="preferredSheetName">The preferred name of the sheet.</param>
        void AddWorksheet(IExcelWorksheet excelWorksheet, string preferredSheetName);
    }
}
