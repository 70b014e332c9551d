/*
 * Translates the exporter's cell alignment enums into the OpenXml spreadsheet alignment values
 * used in cell styles, with one switch per axis.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
  internal static class AlignExtension
  {
    /// <summary>
    /// Top, Center and Bottom map one-to-one onto the OpenXml values of the same name.
    /// </summary>
    public static DocumentFormat.OpenXml.Spreadsheet.VerticalAlignmentValues ToOpenXml(
      this CellVerticalAlign cellVertAlign)
    {
      switch (cellVertAlign)
      {
        case CellVerticalAlign.Top:
          return DocumentFormat.OpenXml.Spreadsheet.VerticalAlignmentValues.Top;
        case CellVerticalAlign.Center:
          return DocumentFormat.OpenXml.Spreadsheet.VerticalAlignmentValues.Center;
        case CellVerticalAlign.Bottom:
          return DocumentFormat.OpenXml.Spreadsheet.VerticalAlignmentValues.Bottom;
        // Any other vertical value falls back to Bottom, so it ends up in the same place as an
        // explicit Bottom.
        default:
          return DocumentFormat.OpenXml.Spreadsheet.VerticalAlignmentValues.Bottom;
      }
    }

    /// <summary>
    /// Each of the six listed horizontal alignments maps to the OpenXml value of the same name.
    /// </summary>
    public static DocumentFormat.OpenXml.Spreadsheet.HorizontalAlignmentValues ToOpenXml(
      this CellHorizontalAlign cellHorAlign)
    {
      switch (cellHorAlign)
      {
        case CellHorizontalAlign.General:
          return DocumentFormat.OpenXml.Spreadsheet.HorizontalAlignmentValues.General;
        case CellHorizontalAlign.Left:
          return DocumentFormat.OpenXml.Spreadsheet.HorizontalAlignmentValues.Left;
        case CellHorizontalAlign.Center:
          return DocumentFormat.OpenXml.Spreadsheet.HorizontalAlignmentValues.Center;
        case CellHorizontalAlign.Right:
          return DocumentFormat.OpenXml.Spreadsheet.HorizontalAlignmentValues.Right;
        case CellHorizontalAlign.Justify:
          return DocumentFormat.OpenXml.Spreadsheet.HorizontalAlignmentValues.Justify;
        case CellHorizontalAlign.Distributed:
          return DocumentFormat.OpenXml.Spreadsheet.HorizontalAlignmentValues.Distributed;
        // Any unlisted horizontal value becomes General, which gives the same result as
        // CellHorizontalAlign.General.
        default:
          return DocumentFormat.OpenXml.Spreadsheet.HorizontalAlignmentValues.General;
      }
    }
  }
}
