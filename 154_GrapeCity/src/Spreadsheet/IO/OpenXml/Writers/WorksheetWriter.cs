using System;
using System.Globalization;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Storages;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Writers
{
  /// <summary>
  /// Writes a worksheet part, the twin of WorksheetReader, and holds steps of the worksheet part's writing that other
  /// writers share.
  /// </summary>
  internal class WorksheetWriter : PackagePartWriter<Worksheet>
  {
    /// <summary>
    /// The sheet's cells from A1 to the last row and column holding something: a number (dates as their serial
    /// number), bool, error or inline string value, a formula (without its "=") with its calculated value
    /// (t="str" for text); then the merged ranges. Styles, sizes and the other sheet parts are not written.
    /// </summary>
    public override void Save(Worksheet worksheet, PackagePart packagePart, ExportContext context)
    {
      var storage = worksheet._dataStorage;
      int lastRow = storage.LastNonEmptyRow(), lastColumn = storage.LastNonEmptyColumn();
      IWorksheet sheet = worksheet;
      using (XmlWriter writer = GetWriter(packagePart))
      {
        writer.WriteStartDocument(true);
        writer.WriteStartElement("worksheet", WorkbookWriter.MainNamespace);
        writer.WriteStartElement("sheetData");
        for (int r = 0; r <= lastRow; r++)
        {
          bool rowStarted = false;
          for (int c = 0; c <= lastColumn; c++)
          {
            object value = worksheet.GetValue(r, c);
            IRange cell = sheet.Cells[r, c];
            bool hasFormula = cell.HasFormula == true;
            if (value == null && !hasFormula)
              continue;
            if (!rowStarted)
            {
              writer.WriteStartElement("row");
              writer.WriteAttributeString("r", (r + 1).ToString(CultureInfo.InvariantCulture));
              rowStarted = true;
            }
            writer.WriteStartElement("c");
            writer.WriteAttributeString("r", FormulaEngine.UnparseA1Reference(r, c));
            string type = value is bool ? "b" : value is CalcError ? "e" : value is string ? (hasFormula ? "str" : "inlineStr") : null;
            if (type != null)
              writer.WriteAttributeString("t", type);
            if (hasFormula)
              writer.WriteElementString("f", cell.Formula.TrimStart('='));
            if (type == "inlineStr")
            {
              writer.WriteStartElement("is");
              writer.WriteElementString("t", (string)value);
              writer.WriteEndElement();
            }
            else if (value != null)
              writer.WriteElementString("v", CellValueText(value));
            writer.WriteEndElement();
          }
          if (rowStarted)
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        MergedCellStorage mergedCells = worksheet._layoutManager.MergedCells;
        if (mergedCells != null && mergedCells.Count > 0)
        {
          bool hasMergedRange = false;
          writer.WriteStartElement("mergeCells");
          WriteMergeCells(writer, context, worksheet, mergedCells, ref hasMergedRange);
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndDocument();
      }
    }

    private static string CellValueText(object value)
    {
      switch (value)
      {
        case bool b:
          return b ? "1" : "0";
        case CalcError error:
          return FormulaEngine.UnparseError(error);
        case DateTime date:
          return date.ToOADate().ToString("R", CultureInfo.InvariantCulture);
        case double d:
          return d.ToString("R", CultureInfo.InvariantCulture);
        default:
          return Convert.ToString(value, CultureInfo.InvariantCulture);
      }
    }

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
