using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet
{
  /// <summary>
  /// The cell export state the storages and ColumnData.ExportData fill for the sheet writer: the cursor over a
  /// column's data or style entries (ExportIndexEntry) and one cell's value, formula and style (ExportData).
  /// </summary>
  internal sealed class WorksheetExporter
  {
    /// <summary>
    /// The export cursor over one column's entries: the run it stands on (RowIndex..EndRowIndex; int.MaxValue as
    /// RowIndex when none is left), its raw index in the column's (or the data source column's) blocks, the
    /// difference between sheet rows and heap slots, and the entry's data type; for style runs the style id and its
    /// text (null for the normal style).
    /// </summary>
    internal struct ExportIndexEntry
    {
      internal int RowIndex;
      internal int EndRowIndex;
      internal int EntryRawIndex;
      internal int DorraViotryRawIndex;
      internal int RowArrayTranslate;
      internal ColumnData.DataType DataType;
      internal int Id;
      internal string Text;
    }

    /// <summary>
    /// One cell as written: its value kind (CellValueType) and its value text (Text: the c/v text in the OOXML
    /// form, invariant numbers, 1/0 for logicals, the error's name), or, outside that form, the value itself
    /// (_cellObjectValue and the binary fields); its formula (CellFormulaType, the formula text, the array or
    /// shared range, the shared formula index, the data table's cells) and metadata; and the export's settings the
    /// writer sets before each sheet.
    /// </summary>
    internal struct ExportData
    {
      internal ExportContext _context;
      internal Worksheet _worksheet;
      internal FormulaEngine FormulaEngine;
      internal CalculationEngine CalculationEngine;
      internal ColumnData[] DataSourceColumnDatas;
      internal StyleData[] StyleDataLookup;
      internal NumberFormat[] NumberFormatLookup;
      internal ICellExporter _cellConverter;
      internal PrimitiveValue _cachedPrimitiveValue;
      internal int RowHeaderColumnCount;
      internal int ColumnHeaderRowCount;
      internal int RichTextOffset;
      internal bool OOXmlCompatible;
      internal bool PreferTextOnExport;
      internal bool _isExchangeable;
      internal bool _isNoFormulas;
      internal bool _isDataOnly;
      internal bool _isCellConverterAvailable;
      internal bool _enableDynamicArray;

      internal int StyleDataId;
      internal ExcelCellValues CellValueType;
      internal string Text;
      internal object _cellObjectValue;
      internal long _binaryData64;
      internal double _double;
      internal decimal _decimal;
      internal int CellMetadata;
      internal int ValueMetadata;

      internal ExcelFormulaTypes CellFormulaType;
      internal string ActualFormula;
      internal char[] FormulaData;
      internal int FormulaDataLength;
      internal RangeReference Reference;
      internal CellReference Cell1;
      internal CellReference Cell2;
      internal FormulaFlags FormulaFlags;
      internal bool AlwaysCalculate;
      internal int Index;
      internal int MaxSharedFormulaIndex;
      internal int[] SharedFormulaIndexes;

      internal void ExportTrue() => Text = "1";

      /// <summary>"0": a false logical, and a zero number (its caller types it Number).</summary>
      internal void ExportFalse() => Text = "0";

      internal void ExportCellValue(int value) => Text = value.ToString(SpreadsheetHelper.InvariantCultureInfo);

      internal void ExportCellValue(uint value) => Text = value.ToString(SpreadsheetHelper.InvariantCultureInfo);

      internal void ExportCellValue(long value) => Text = value.ToString(SpreadsheetHelper.InvariantCultureInfo);

      internal void ExportInt64(ulong value) => Text = value.ToString(SpreadsheetHelper.InvariantCultureInfo);

      internal void ExportCellValueAndType(double value)
      {
        CellValueType = ExcelCellValues.Number;
        Text = value.ToString("R", SpreadsheetHelper.InvariantCultureInfo);
      }

      internal void ExportCellValueAndType(float value)
      {
        CellValueType = ExcelCellValues.Number;
        Text = value.ToString("R", SpreadsheetHelper.InvariantCultureInfo);
      }

      internal void ExportError(byte errorCode) => Text = FormulaEngine.UnparseError((CalcError)errorCode);

      /// <summary>A calculated value (a spilled array's first value) with its kind.</summary>
      internal void ExportCellValue(ref CellValue value)
      {
        switch (value._valueType)
        {
          case ValueType.Error:
            CellValueType = ExcelCellValues.Error;
            ExportError((byte)value._error);
            break;
          case ValueType.Logical:
            CellValueType = ExcelCellValues.Boolean;
            if (value._boolean) ExportTrue(); else ExportFalse();
            break;
          case ValueType.Text:
            CellValueType = ExcelCellValues.String;
            Text = value._text;
            break;
          case ValueType.Number:
            ExportCellValueAndType(value._number);
            break;
          case ValueType.Integer:
            CellValueType = ExcelCellValues.Number;
            ExportCellValue(value._integer);
            break;
          case ValueType.DateTime:
            ExportCellValueAndType(CalcHelper.ToExcelNumber(value._date.Ticks));
            break;
          case ValueType.TimeSpan:
            ExportCellValueAndType(value._timeSpan.TotalDays);
            break;
          default:
            CellValueType = ExcelCellValues.Unspecified;
            Text = null;
            break;
        }
      }

      /// <summary>
      /// The value as the cell shows it (the text of its style's number format) as a string cell; false, with
      /// nothing written, when the cell has no style to format with or the format does not take the value.
      /// </summary>
      internal bool ExportAsText(object value)
      {
        if (_worksheet == null || StyleDataLookup == null || StyleDataId <= 0 || StyleDataId >= StyleDataLookup.Length)
          return false;
        var styles = _worksheet._workbook._styles;
        var formatter = styles.GetFormatter(StyleDataLookup[StyleDataId]._numberFormatID, _worksheet._workbookSet.Culture);
        var result = formatter.Format(value, _worksheet._workbook.FormatOptions);
        if (!result.Success)
          return false;
        CellValueType = ExcelCellValues.String;
        Text = result.Text;
        return true;
      }

      /// <summary>Keeps the next shared formula index as the one of the column's shared formula.</summary>
      internal void StoreMaxSharedFormulaIndex(int columnIndex)
      {
        if (SharedFormulaIndexes == null || SharedFormulaIndexes.Length <= columnIndex)
          Array.Resize(ref SharedFormulaIndexes, columnIndex + 1);
        SharedFormulaIndexes[columnIndex] = MaxSharedFormulaIndex;
      }
    }
  }

  internal partial class ColumnData
  {
    /// <summary>
    /// Writes the value a cell converter gave (ICellExporter) into the cell's export data as its kind and text;
    /// false for a kind a cell cannot hold (empty, an object, an image ...).
    /// </summary>
    private static bool ExportPrimitive(ref WorksheetExporter.ExportData data, PrimitiveValue value)
    {
      if (value == null)
        return false;
      switch (value._valueType)
      {
        case ValueType.Error:
        case ValueType.Logical:
        case ValueType.Text:
        case ValueType.Number:
        case ValueType.Integer:
        case ValueType.DateTime:
        case ValueType.TimeSpan:
          var cellValue = default(CellValue);
          cellValue._valueType = value._valueType;
          cellValue._error = value._error;
          cellValue._boolean = value._boolean;
          cellValue._text = value._text;
          cellValue._number = value._number;
          cellValue._integer = value._integer;
          cellValue._date = value._date;
          cellValue._timeSpan = value._timeSpan;
          data.ExportCellValue(ref cellValue);
          return true;
        default:
          return false;
      }
    }
  }
}
