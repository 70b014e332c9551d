using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Storages;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Writers
{
  /// <summary>
  /// Steps of the worksheet part's writing that other writers share.
  /// </summary>
  internal class WorksheetWriter
  {
    /// <summary>
    /// One mergeCell (ref = the merged range in A1 form, as WorksheetReader.ReadMergeCells reads it back) per merged
    /// range, inside the mergeCells element the caller writes; the ranges are shifted by the exported header rows and
    /// columns, as TableWriter shifts a table's ref. hasMergedRange is set once a range is written.
    /// </summary>
    internal static void WriteMergeCells(XmlWriter writer, ExportContext context, Worksheet worksheet, MergedCellStorage mergedCells, ref bool hasMergedRange)
    {
      if (mergedCells == null)
        return;
      var options = context.Options;
      int rowOffset = (options & ExportOptions.ColumnHeader) == 0 ? 0 : worksheet.ColumnHeader.RowCount;
      int columnOffset = (options & ExportOptions.RowHeader) == 0 ? 0 : worksheet.RowHeader.ColumnCount;
      foreach (Reference range in mergedCells)
      {
        writer.WriteStartElement("mergeCell");
        writer.WriteAttributeString("ref", FormulaEngine.UnparseA1Reference(range.Row + rowOffset, range.Column + columnOffset, range.Row2 + rowOffset, range.Column2 + columnOffset));
        writer.WriteEndElement();
        hasMergedRange = true;
      }
    }
  }
}
