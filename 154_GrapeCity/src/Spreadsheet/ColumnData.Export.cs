/*
 * Turns one stored cell of a column into the fields of a WorksheetExporter.ExportData record for
 * the worksheet writer. ExportData uses the entry's DataType to choose the heap that holds the
 * value, and reinterprets raw bits where one type is packed into another type's heap. It then sets
 * the value type, text or binary value according to the OOXmlCompatible, _isExchangeable and
 * _isNoFormulas switches. Formula cells also get a formula kind, array or shared-formula
 * references, metadata and unparsed text before their cached result is written. Local helpers at
 * the end handle table totals rows, style-driven cell converters and arbitrary objects, and they
 * all write into the same ref ExportData.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;
using System.Data;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using System.Security;
using CalcHelper = GrapeCity.CalcEngine.CalcHelper;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet
{
  internal partial class ColumnData : IExpressionRangeContainer, IEquatable<ColumnData>
  {
    /// <summary>
    /// Fills exportData for the cell at row in this column. exportEntry supplies the stored type
    /// and the offset that maps the sheet row to a heap slot. Both parameters are passed by ref, so
    /// anything written to them is visible to the caller. The Empty branch writes to exportEntry
    /// only for the length of its nested call.
    /// </summary>
    [SecuritySafeCritical]
    internal void ExportData(int row, ref WorksheetExporter.ExportIndexEntry exportEntry, ref WorksheetExporter.ExportData exportData)
    {
      // Heap slot of the cell: for example row 105 with RowArrayTranslate 100 reads slot 5 of
      // whichever heap the type uses.
      int index = row - exportEntry.RowArrayTranslate;
      ColumnData.DataType dataType = exportEntry.DataType;
      // Only the Formula branch sets its own formula type, so every other type reports None here
      // before its value is written.
      if (dataType != ColumnData.DataType.Formula)
      {
        exportData.CellFormulaType = ExcelFormulaTypes.None;
      }
      switch (dataType)
      {
        case ColumnData.DataType.Empty:
        {
          // An empty cell falls back to the matching column of the data source, offset by the row
          // header columns.
          ColumnData sourceColumn = exportData.DataSourceColumnDatas[ColumnIndex + exportData.RowHeaderColumnCount];
          // The assignment inside the test copies the source cell's type into the entry. The
          // nested call on the source column then runs the normal switch for that type at the same
          // row and slot.
          if ((exportEntry.DataType = sourceColumn._dataBlock.Values[exportEntry.DorraViotryRawIndex].DataType) != ColumnData.DataType.Empty)
          {
            sourceColumn.ExportData(row, ref exportEntry, ref exportData);
            // Restores Empty because exportEntry is passed by ref and the caller's entry must keep
            // this column's own type.
            exportEntry.DataType = ColumnData.DataType.Empty;
            return;
          }
          exportData.CellValueType = ExcelCellValues.Unspecified;
          return;
        }
        case ColumnData.DataType.Object:
          ExportObject(ref exportData, _objectHeap.Values[index]);
          return;
        case ColumnData.DataType.Boolean:
        {
          // For every typed case the same order applies: a style converter wins first, then table
          // totals-row text, then OOXML output, and finally a boxed object for the other exporter.
          if (ExportConverted(ref exportData, _byteHeap.Values[index] != 0))
            return;
          // Inside a totals row the value is written as text. Booleans become the literal strings
          // TRUE or FALSE instead of a typed boolean.
          if (IsTotalsRow(ref exportData))
          {
            exportData.CellValueType = ExcelCellValues.String;
            exportData.Text = _byteHeap.Values[index] == 0 ? "FALSE" : "TRUE";
            return;
          }
          exportData.CellValueType = ExcelCellValues.Boolean;
          // OOXML output goes through ExportTrue/ExportFalse. The other path keeps a boxed bool in
          // _cellObjectValue.
          if (exportData.OOXmlCompatible)
          {
            if (_byteHeap.Values[index] == 0)
              exportData.ExportFalse();
            else
              exportData.ExportTrue();
            return;
          }
          exportData._cellObjectValue = _byteHeap.Values[index] != 0;
          return;
        }
        case ColumnData.DataType.Char:
        {
          // Chars share the 16-bit heap with Int16 and UInt16. The stored short is cast back to
          // its UTF-16 code unit.
          char character = (char)_shortHeap.Values[index];
          if (ExportConverted(ref exportData, character))
            return;
          string text = new string(character, 1);
          if (exportData.OOXmlCompatible)
          {
            // Exchangeable output keeps the Char type. Plain OOXML output treats the char as a
            // one-character string, which may instead go through ExportAsText when
            // PreferTextOnExport is set.
            if (exportData._isExchangeable)
            {
              exportData.CellValueType = ExcelCellValues.Char;
            }
            else
            {
              if (exportData.PreferTextOnExport && exportData.ExportAsText(text))
                return;
              exportData.CellValueType = ExcelCellValues.String;
            }
          }
          else
          {
            exportData.CellValueType = ExcelCellValues.String;
          }
          exportData.Text = text;
          return;
        }
        case ColumnData.DataType.SByte:
        {
          sbyte value = (sbyte)_byteHeap.Values[index];
          if (ExportConverted(ref exportData, value))
            return;
          if (IsTotalsRow(ref exportData))
          {
            exportData.CellValueType = ExcelCellValues.String;
            exportData.Text = value.ToString();
            return;
          }
          if (exportData.OOXmlCompatible)
          {
            // With _isExchangeable the exact integer type is kept so it can be read back as that
            // type. Plain OOXML gets a generic Number with the same value.
            exportData.CellValueType = exportData._isExchangeable ? ExcelCellValues.SByte : ExcelCellValues.Number;
            exportData.ExportCellValue((int)value);
            return;
          }
          exportData.CellValueType = ExcelCellValues.SByte;
          exportData._cellObjectValue = value;
          return;
        }
        case ColumnData.DataType.Byte:
        {
          byte value = _byteHeap.Values[index];
          if (ExportConverted(ref exportData, value))
            return;
          if (IsTotalsRow(ref exportData))
          {
            exportData.CellValueType = ExcelCellValues.String;
            exportData.Text = value.ToString();
            return;
          }
          if (exportData.OOXmlCompatible)
          {
            exportData.CellValueType = exportData._isExchangeable ? ExcelCellValues.Byte : ExcelCellValues.Number;
            exportData.ExportCellValue((uint)value);
            return;
          }
          exportData.CellValueType = ExcelCellValues.Byte;
          exportData._cellObjectValue = value;
          return;
        }
        case ColumnData.DataType.Int16:
        {
          short value = _shortHeap.Values[index];
          if (ExportConverted(ref exportData, value))
            return;
          if (IsTotalsRow(ref exportData))
          {
            exportData.CellValueType = ExcelCellValues.String;
            exportData.Text = value.ToString();
            return;
          }
          if (exportData.OOXmlCompatible)
          {
            exportData.CellValueType = exportData._isExchangeable ? ExcelCellValues.Int16 : ExcelCellValues.Number;
            exportData.ExportCellValue((int)value);
            return;
          }
          exportData.CellValueType = ExcelCellValues.Int16;
          exportData._cellObjectValue = value;
          return;
        }
        case ColumnData.DataType.UInt16:
        {
          ushort value = (ushort)_shortHeap.Values[index];
          if (ExportConverted(ref exportData, value))
            return;
          if (IsTotalsRow(ref exportData))
          {
            exportData.CellValueType = ExcelCellValues.String;
            exportData.Text = value.ToString();
            return;
          }
          if (exportData.OOXmlCompatible)
          {
            exportData.CellValueType = exportData._isExchangeable ? ExcelCellValues.UInt16 : ExcelCellValues.Number;
            exportData.ExportCellValue((uint)value);
            return;
          }
          exportData.CellValueType = ExcelCellValues.UInt16;
          exportData._cellObjectValue = value;
          return;
        }
        case ColumnData.DataType.Int32:
        {
          int value = _intHeap.Values[index];
          if (ExportConverted(ref exportData, value))
            return;
          if (IsTotalsRow(ref exportData))
          {
            exportData.CellValueType = ExcelCellValues.String;
            exportData.Text = value.ToString();
            return;
          }
          if (exportData.OOXmlCompatible)
          {
            exportData.CellValueType = exportData._isExchangeable ? ExcelCellValues.Int32 : ExcelCellValues.Number;
            exportData.ExportCellValue(value);
            return;
          }
          exportData.CellValueType = ExcelCellValues.Int32;
          exportData._cellObjectValue = value;
          return;
        }
        case ColumnData.DataType.UInt32:
        {
          uint value = (uint)_intHeap.Values[index];
          if (ExportConverted(ref exportData, value))
            return;
          if (IsTotalsRow(ref exportData))
          {
            exportData.CellValueType = ExcelCellValues.String;
            exportData.Text = value.ToString();
            return;
          }
          if (exportData.OOXmlCompatible)
          {
            exportData.CellValueType = exportData._isExchangeable ? ExcelCellValues.UInt32 : ExcelCellValues.Number;
            exportData.ExportCellValue(value);
            return;
          }
          exportData.CellValueType = ExcelCellValues.UInt32;
          exportData._cellObjectValue = value;
          return;
        }
        case ColumnData.DataType.Int64:
        {
          // 64-bit integers are stored in the double heap as raw bits. DoubleToInt64Bits gets the
          // original long back without any numeric conversion.
          long value = BitConverter.DoubleToInt64Bits(_doubleHeap.Values[index]);
          if (ExportConverted(ref exportData, value))
            return;
          if (IsTotalsRow(ref exportData))
          {
            exportData.CellValueType = ExcelCellValues.String;
            exportData.Text = value.ToString();
            return;
          }
          if (exportData.OOXmlCompatible)
          {
            if (exportData._isExchangeable)
            {
              exportData.CellValueType = ExcelCellValues.Int64;
              // The exchangeable format also carries the raw 64-bit value in _binaryData64
              // alongside the written cell value.
              exportData._binaryData64 = value;
              exportData.ExportCellValue(value);
              return;
            }
            exportData.CellValueType = ExcelCellValues.Number;
            exportData.ExportCellValue(value);
            return;
          }
          exportData.CellValueType = ExcelCellValues.Int64;
          exportData._cellObjectValue = value;
          return;
        }
        case ColumnData.DataType.UInt64:
        {
          long bits = BitConverter.DoubleToInt64Bits(_doubleHeap.Values[index]);
          // The unchecked cast keeps the bit pattern, so a stored value of -1 becomes ulong
          // 18446744073709551615 and is exported through ExportInt64.
          ulong value = (ulong)bits;
          if (ExportConverted(ref exportData, value))
            return;
          if (IsTotalsRow(ref exportData))
          {
            exportData.CellValueType = ExcelCellValues.String;
            exportData.Text = value.ToString();
            return;
          }
          if (exportData.OOXmlCompatible)
          {
            if (exportData._isExchangeable)
            {
              exportData.CellValueType = ExcelCellValues.UInt64;
              exportData._binaryData64 = bits;
              exportData.ExportInt64(value);
              return;
            }
            exportData.CellValueType = ExcelCellValues.Number;
            exportData.ExportInt64(value);
            return;
          }
          exportData.CellValueType = ExcelCellValues.UInt64;
          exportData._cellObjectValue = value;
          return;
        }
        case ColumnData.DataType.Single:
        {
          // Floats live in the int heap as raw bits. GetBytes followed by ToSingle reinterprets
          // those four bytes as the original float.
          float value = BitConverter.ToSingle(BitConverter.GetBytes(_intHeap.Values[index]), 0);
          if (ExportConverted(ref exportData, value))
            return;
          if (IsTotalsRow(ref exportData))
          {
            exportData.CellValueType = ExcelCellValues.String;
            exportData.Text = value.ToString();
            return;
          }
          if (exportData.OOXmlCompatible)
          {
            // ExportCellValueAndType chooses the cell type from the value. The exchangeable format
            // then relabels the cell as Float.
            exportData.ExportCellValueAndType(value);
            if (exportData._isExchangeable)
              exportData.CellValueType = ExcelCellValues.Float;
            return;
          }
          exportData.CellValueType = ExcelCellValues.Float;
          exportData._cellObjectValue = value;
          return;
        }
        case ColumnData.DataType.Double:
        {
          double value = _doubleHeap.Values[index];
          if (ExportConverted(ref exportData, value))
            return;
          if (IsTotalsRow(ref exportData))
          {
            exportData.CellValueType = ExcelCellValues.String;
            exportData.Text = value.ToString();
            return;
          }
          if (exportData.OOXmlCompatible)
          {
            exportData.ExportCellValueAndType(value);
            // Only when the double was exported as an error is the exchangeable type switched to
            // DoubleError, with the original double kept in _double.
            if (exportData._isExchangeable && exportData.CellValueType == ExcelCellValues.Error)
            {
              exportData.CellValueType = ExcelCellValues.DoubleError;
              exportData._double = value;
            }
            return;
          }
          exportData.CellValueType = ExcelCellValues.Float;
          exportData._cellObjectValue = value;
          return;
        }
        case ColumnData.DataType.Decimal:
        {
          decimal value = _decimalHeap.Values[index];
          if (ExportConverted(ref exportData, value))
            return;
          if (IsTotalsRow(ref exportData))
          {
            exportData.CellValueType = ExcelCellValues.String;
            // Decimals are shown through double in totals rows and in OOXML values. Only the
            // exchangeable format keeps the exact decimal in _decimal.
            exportData.Text = ((double)value).ToString();
            return;
          }
          if (exportData.OOXmlCompatible)
          {
            exportData.ExportCellValueAndType((double)value);
            if (exportData._isExchangeable)
            {
              exportData.CellValueType = ExcelCellValues.Decimal;
              exportData._decimal = value;
            }
            return;
          }
          exportData.CellValueType = ExcelCellValues.Decimal;
          exportData._cellObjectValue = value;
          return;
        }
        case ColumnData.DataType.DateTime:
        {
          // DateTime is stored as the bits of its ToBinary form in the double heap. FromBinary
          // restores it, including its kind.
          long binary = BitConverter.DoubleToInt64Bits(_doubleHeap.Values[index]);
          if (ExportConverted(ref exportData, DateTime.FromBinary(binary)))
            return;
          if (IsTotalsRow(ref exportData))
          {
            exportData.CellValueType = ExcelCellValues.String;
            exportData.Text = DateTime.FromBinary(binary).ToString();
            return;
          }
          if (exportData.OOXmlCompatible)
          {
            // The OOXML value is the serial number that CalcHelper.ToExcelNumber produces from the
            // ticks. The exchangeable format also keeps the binary form so the exact DateTime can
            // be restored.
            exportData.ExportCellValueAndType(CalcHelper.ToExcelNumber(DateTime.FromBinary(binary).Ticks));
            if (exportData._isExchangeable)
            {
              exportData.CellValueType = ExcelCellValues.DateTime;
              exportData._binaryData64 = binary;
            }
            return;
          }
          exportData.CellValueType = ExcelCellValues.DateTime;
          exportData._cellObjectValue = DateTime.FromBinary(binary);
          return;
        }
        case ColumnData.DataType.String:
        {
          // A non-negative value is an index into the workbook's shared string storage. A negative
          // value is the bitwise complement of an index into rich text storage, so -1 means entry
          // 0 and -3 means entry 2.
          int stringIndex = _intHeap.Values[index];
          if (stringIndex >= 0)
          {
            exportData.CellValueType = ExcelCellValues.SharedString;
            string text = _worksheet._workbook._sharedStrings._stringStorage.Get(stringIndex);
            // String cells call the cell converter directly with the text rather than through
            // ExportConverted. The converter is tried only when a style is assigned.
            if (exportData._isCellConverterAvailable && exportData.StyleDataId > 0 && exportData._cellConverter.Export(exportData._context, row, ColumnIndex, text, null, exportData.StyleDataId, exportData._cachedPrimitiveValue))
            {
              if (!ExportPrimitive(ref exportData, exportData._cachedPrimitiveValue))
              {
                // The converter accepted the cell but produced nothing ExportPrimitive can write,
                // so the cell is left unspecified.
                exportData.CellValueType = ExcelCellValues.Unspecified;
                return;
              }
              if (exportData._isExchangeable)
                exportData._cellObjectValue = text;
              return;
            }
            if (exportData.PreferTextOnExport && exportData.ExportAsText(text))
              return;
            if (exportData.OOXmlCompatible)
            {
              // In OOXML the cell stores the shared string index itself rather than the text.
              exportData.ExportCellValue((uint)stringIndex);
              return;
            }
            exportData.Text = text;
            return;
          }
          if (exportData.OOXmlCompatible)
          {
            exportData.CellValueType = ExcelCellValues.SharedString;
            // Rich text entries are numbered after RichTextOffset in the shared string table. For
            // example stringIndex -3 with an offset of 10 writes 12.
            exportData.ExportCellValue((uint)(~stringIndex + exportData.RichTextOffset));
            return;
          }
          exportData.CellValueType = ExcelCellValues.InlineString;
          // Outside OOXML the rich text object itself is passed on as an inline string.
          exportData._cellObjectValue = _worksheet._workbook._sharedStrings._richTextStorage.Get(~stringIndex);
          return;
        }
        case ColumnData.DataType.Error:
        {
          // Error cells keep a single CalcError code byte in the byte heap.
          byte errorCode = _byteHeap.Values[index];
          if (ExportConverted(ref exportData, (CalcError)errorCode))
            return;
          if (IsTotalsRow(ref exportData))
          {
            exportData.CellValueType = ExcelCellValues.String;
            exportData.Text = FormulaEngine.UnparseError((CalcError)errorCode);
            return;
          }
          exportData.CellValueType = ExcelCellValues.Error;
          if (exportData.OOXmlCompatible)
          {
            exportData.ExportError(errorCode);
            return;
          }
          exportData._cellObjectValue = (CalcError)errorCode;
          return;
        }
        case ColumnData.DataType.TimeSpan:
        {
          long ticks = BitConverter.DoubleToInt64Bits(_doubleHeap.Values[index]);
          // TimeSpan ticks are stored as raw bits in the double heap. Non-exchangeable OOXML
          // exports TotalDays, so 12 hours becomes 0.5.
          if (ExportConverted(ref exportData, new TimeSpan(ticks)))
            return;
          if (IsTotalsRow(ref exportData))
          {
            exportData.CellValueType = ExcelCellValues.String;
            exportData.Text = new TimeSpan(ticks).TotalDays.ToString();
            return;
          }
          if (exportData.OOXmlCompatible)
          {
            exportData.ExportCellValueAndType(new TimeSpan(ticks).TotalDays);
            if (exportData._isExchangeable)
            {
              exportData.CellValueType = ExcelCellValues.TimeSpan;
              exportData._binaryData64 = ticks;
            }
            return;
          }
          exportData.CellValueType = ExcelCellValues.TimeSpan;
          exportData._cellObjectValue = new TimeSpan(ticks);
          return;
        }
        case ColumnData.DataType.Formula:
        {
          FormulaData formulaData = _formulaDataHeap.Values[index];
          // With _isNoFormulas only the last computed result is written, and no formula text or
          // formula metadata is produced.
          if (exportData._isNoFormulas)
          {
            exportData.CellFormulaType = ExcelFormulaTypes.None;
            // Totals-row text is used only for OOXML output. IsTotalsRow can be true here because
            // _isNoFormulas already holds.
            bool isTotalsRow = exportData.OOXmlCompatible && IsTotalsRow(ref exportData);
            switch (formulaData._valueType)
            {
              case FormulaData.ValueType.TimeSpan:
                if (isTotalsRow)
                {
                  exportData.CellValueType = ExcelCellValues.String;
                  exportData.Text = formulaData.TimeSpan.ToString();
                  return;
                }
                if (exportData.OOXmlCompatible)
                {
                  exportData.ExportCellValueAndType(formulaData.TimeSpan.TotalDays);
                  return;
                }
                exportData.CellValueType = ExcelCellValues.TimeSpan;
                exportData._cellObjectValue = formulaData.TimeSpan;
                return;
              case FormulaData.ValueType.Date:
                if (isTotalsRow)
                {
                  exportData.CellValueType = ExcelCellValues.String;
                  exportData.Text = formulaData.Date.ToString();
                  return;
                }
                if (exportData.OOXmlCompatible)
                {
                  exportData.ExportCellValueAndType(CalcHelper.ToExcelNumber(formulaData.Date.Ticks));
                  return;
                }
                exportData.CellValueType = ExcelCellValues.DateTime;
                exportData._cellObjectValue = formulaData.Date;
                return;
              case FormulaData.ValueType.Number:
                if (isTotalsRow)
                {
                  exportData.CellValueType = ExcelCellValues.String;
                  exportData.Text = formulaData.Value.ToString();
                  return;
                }
                if (exportData.OOXmlCompatible)
                {
                  exportData.ExportCellValueAndType(formulaData.Value);
                  return;
                }
                exportData.CellValueType = ExcelCellValues.Number;
                exportData._cellObjectValue = formulaData.Value;
                return;
              // A Zero result is exported as Number through ExportFalse, which writes the value as
              // false/zero rather than a formatted double.
              case FormulaData.ValueType.Zero:
                if (isTotalsRow)
                {
                  exportData.CellValueType = ExcelCellValues.String;
                  exportData.Text = "0";
                  return;
                }
                exportData.CellValueType = ExcelCellValues.Number;
                if (exportData.OOXmlCompatible)
                {
                  exportData.ExportFalse();
                  return;
                }
                exportData._cellObjectValue = 0d;
                return;
              // Text, empty text and Null results skip the totals-row check because they have no
              // typed value to turn into text.
              case FormulaData.ValueType.Text:
                exportData.CellValueType = ExcelCellValues.String;
                exportData.Text = formulaData.TextValue;
                return;
              case FormulaData.ValueType.Logical:
                if (isTotalsRow)
                {
                  exportData.CellValueType = ExcelCellValues.String;
                  exportData.Text = formulaData.Boolean ? "TRUE" : "FALSE";
                  return;
                }
                exportData.CellValueType = ExcelCellValues.Boolean;
                if (exportData.OOXmlCompatible)
                {
                  if (formulaData.Boolean)
                    exportData.ExportTrue();
                  else
                    exportData.ExportFalse();
                  return;
                }
                exportData._cellObjectValue = formulaData.Boolean;
                return;
              case FormulaData.ValueType.Error:
              {
                byte errorCode = formulaData.ByteValue;
                if (isTotalsRow)
                {
                  exportData.CellValueType = ExcelCellValues.String;
                  exportData.Text = FormulaEngine.UnparseError((CalcError)errorCode);
                  return;
                }
                exportData.CellValueType = ExcelCellValues.Error;
                if (exportData.OOXmlCompatible)
                {
                  exportData.ExportError(errorCode);
                  return;
                }
                exportData._cellObjectValue = (CalcError)errorCode;
                return;
              }
              case FormulaData.ValueType.EmptyText:
                exportData.CellValueType = ExcelCellValues.String;
                exportData.Text = "";
                return;
              case FormulaData.ValueType.Null:
                exportData.CellValueType = ExcelCellValues.NullFormula;
                return;
              case FormulaData.ValueType.SpilledArray:
              {
                // For a spilled array this cell shows the array's first value. Object values are
                // sent through ExportObject so images and converters are handled.
                ref CellValue firstValue = ref formulaData.ArrayReference.FirstValue;
                if (firstValue._valueType == ValueType.Object)
                {
                  ExportObject(ref exportData, firstValue._obj);
                  return;
                }
                exportData.ExportCellValue(ref firstValue);
                return;
              }
              case FormulaData.ValueType.SpilledArrayError:
                exportData.CellValueType = ExcelCellValues.Error;
                if (exportData.OOXmlCompatible)
                {
                  exportData.ExportError((byte)CalcError.Spill);
                  return;
                }
                exportData._cellObjectValue = CalcError.Spill;
                return;
              case FormulaData.ValueType.Object:
                ExportObject(ref exportData, formulaData.Obj);
                return;
              default:
                exportData.CellValueType = ExcelCellValues.Unspecified;
                return;
            }
          }

          // From here on the formula is exported. The expression is found through the range index
          // stored with the cell's formula data.
          FormulaEngine formulaEngine = exportData.FormulaEngine;
          ExpressionRange[] expressionRanges = exportData.CalculationEngine._expressionRanges;
          Expression expression = expressionRanges[formulaData._exprRangeIndex].Expression;
          // Array and table formulas wrap an inner expression, and their flags are read from that
          // inner expression.
          ExpressionFlags expressionFlags = expression._exprType == ExpressionTypes.ArrayFormula || expression._exprType == ExpressionTypes.TableFormula
            ? ((ArrayFormulaExpression)expression)._expression._exprFlags
            : expression._exprFlags;
          // Volatile expressions mark the cell to be recalculated whenever the file is opened.
          exportData.AlwaysCalculate = (expressionFlags & ExpressionFlags.Volatile) != 0;

          object cellObject = null;
          // A formula can yield an object that needs special output: the first object value of a
          // returned range when the expression returns objects, or an image or visualization
          // result directly.
          if (formulaData._valueType == FormulaData.ValueType.Object)
          {
            object resultObject = formulaData.Obj;
            global::CellRange resultRange = resultObject as global::CellRange;
            if (resultRange != null)
            {
              if ((expressionFlags & ExpressionFlags.ReturnsObject) != 0 && resultRange.FirstValue.Type2 == ValueType.Object)
                cellObject = resultRange.FirstValue._obj;
            }
            else if (resultObject is CellImage || resultObject is VisualizationData)
            {
              cellObject = resultObject;
            }
          }
          else if (formulaData._valueType == FormulaData.ValueType.SpilledArray && (expressionFlags & ExpressionFlags.ReturnsObject) != 0)
          {
            global::CellRange arrayRange = formulaData.ArrayReference;
            if (arrayRange.FirstValue.Type2 == ValueType.Object)
              cellObject = arrayRange.FirstValue._obj;
          }

          if (cellObject != null)
          {
            ExportContext exportContext = exportData._context;
            WebImage webImage = cellObject as WebImage;
            if (webImage != null)
            {
              // A negative metadata index means no web image metadata was produced. The cell is
              // then forced to recalculate instead.
              int valueMetadata = exportContext.Workbook.Metadata.GetWebImageValueMetadata(exportContext, webImage);
              if (valueMetadata >= 0)
                exportData.ValueMetadata = valueMetadata;
              else
                exportData.AlwaysCalculate = true;
            }
            else
            {
              VisualizationData visualizationData = cellObject as VisualizationData;
              if (visualizationData != null)
              {
                ICellExporter cellExporter = visualizationData.DataVisualizer as ICellExporter;
                if (cellExporter != null)
                {
                  PrimitiveValue primitiveValue = exportData._cachedPrimitiveValue;
                  // When a visualization's exporter handles the cell, its primitive value replaces
                  // the whole formula export and no formula text is written.
                  if (cellExporter.Export(exportContext, row, ColumnIndex, visualizationData, expression, exportData.StyleDataId, primitiveValue))
                  {
                    if (!ExportPrimitive(ref exportData, primitiveValue))
                      exportData.CellValueType = ExcelCellValues.Unspecified;
                    return;
                  }
                }
              }
              else
              {
                LocalImage localImage = cellObject as LocalImage;
                if (localImage != null)
                  exportData.ValueMetadata = exportContext.Workbook.Metadata.GetLocalImageValueMetadata(exportContext, localImage);
              }
            }
          }

          int columnIndex = ColumnIndex;
          bool exportFormula;
          // exportFormula decides whether formula text is unparsed below. The switch also sets the
          // formula kind and the references it needs.
          switch (expression._exprType)
          {
            case ExpressionTypes.ArrayFormula:
            {
              ArrayFormulaExpression arrayFormulaExpression = (ArrayFormulaExpression)expression;
              RangeReference range = (RangeReference)arrayFormulaExpression.Range;
              // Only the top-left cell of an array formula range writes the formula. Every other
              // cell in the range writes just its value.
              if (row != range.Row || columnIndex != range.Column)
              {
                exportData.CellFormulaType = ExcelFormulaTypes.None;
                exportFormula = false;
                break;
              }
              exportData.CellFormulaType = ExcelFormulaTypes.ArrayFormula;
              // The range's bottom-right is shifted by the header row and column counts so it
              // matches the exported sheet coordinates.
              exportData.Reference._bottomRight = range._bottomRight.Translate(exportData.ColumnHeaderRowCount, exportData.RowHeaderColumnCount);
              exportFormula = true;
              break;
            }
            case ExpressionTypes.TableFormula:
            {
              TableFormulaExpression tableFormulaExpression = (TableFormulaExpression)expression;
              RangeReference range = (RangeReference)tableFormulaExpression.Range;
              // Data table cells never write formula text. They export only the input cell
              // references and flags.
              exportFormula = false;
              if (row != range.Row || columnIndex != range.Column)
              {
                exportData.CellFormulaType = ExcelFormulaTypes.None;
                break;
              }
              exportData.CellFormulaType = ExcelFormulaTypes.TableFormula;
              exportData.Reference._bottomRight = range._bottomRight.Translate(exportData.ColumnHeaderRowCount, exportData.RowHeaderColumnCount);
              TableFunctionExpression tableFuncExpr = tableFormulaExpression._tableFuncExpr;
              TwoArgumentsFunctionExpression tableArguments = (TwoArgumentsFunctionExpression)tableFuncExpr;
              // A row-input table with a column input as well is two-dimensional and exports both
              // input cells. An argument that has become an error expression marks that input as
              // deleted.
              if (tableFuncExpr.DataTableRow)
              {
                exportData.Cell1 = tableFuncExpr.Cell1(row, columnIndex);
                if (tableFuncExpr.DataTableColumn)
                {
                  exportData.Cell2 = tableFuncExpr.Cell2(row, columnIndex);
                  exportData.FormulaFlags = FormulaFlags.DataTable2D | FormulaFlags.DataTableRow;
                  if (tableArguments.FirstArgument._exprType == ExpressionTypes.Error)
                    exportData.FormulaFlags |= FormulaFlags.Input1Deleted;
                  if (tableArguments.SecondArgument._exprType == ExpressionTypes.Error)
                    exportData.FormulaFlags |= FormulaFlags.Input2Deleted;
                  break;
                }
                exportData.FormulaFlags = tableArguments.FirstArgument._exprType == ExpressionTypes.Error
                  ? FormulaFlags.DataTableRow | FormulaFlags.Input1Deleted
                  : FormulaFlags.DataTableRow;
                break;
              }
              // A column-only table exports its column input through Cell1 and flags Input1Deleted
              // when that argument is an error.
              exportData.FormulaFlags = tableArguments.SecondArgument._exprType == ExpressionTypes.Error ? FormulaFlags.Input1Deleted : 0;
              exportData.Cell1 = tableFuncExpr.Cell2(row, columnIndex);
              break;
            }
            default:
            {
              exportFormula = true;
              ExpressionRange expressionRange = expressionRanges[formulaData._exprRangeIndex];
              // With dynamic arrays enabled, a cell is exported as an array formula if it is
              // flagged as spilled, its range is marked as spilled, or the expression asks for
              // array export at this cell.
              if (exportData._enableDynamicArray && ((formulaData._flags & FormulaData.FormulaDataFlags.SpilledArray) != 0 || (expressionRange.State & ExpressionRangeState.SpilledArray) != 0 || expression.ShouldExportAsArray(row, columnIndex)))
              {
                if (formulaData.IsActualFormula())
                {
                  exportData.CellFormulaType = ExcelFormulaTypes.ArrayFormula;
                  // The reference starts at this cell in exported coordinates. For a spilled
                  // result it is then offset by the spill size: for example row 4 and column 2
                  // with one header row and column gives (5, 3), which is then moved by the
                  // array's RowDelta and ColumnDelta.
                  exportData.Reference._bottomRight = new CellReference(row + exportData.ColumnHeaderRowCount, columnIndex + exportData.RowHeaderColumnCount);
                  if (formulaData._valueType == FormulaData.ValueType.SpilledArray)
                  {
                    global::CellRange arrayRange = formulaData.ArrayReference;
                    exportData.Reference._bottomRight.Offset(arrayRange.RowDelta, arrayRange.ColumnDelta);
                    exportData.CellMetadata = exportData._context.Workbook.Metadata.GetDynamicArrayCellMetadata();
                  }
                  else if (formulaData._valueType == FormulaData.ValueType.SpilledArrayError)
                  {
                    exportData.AlwaysCalculate = true;
                    // A spill error exports metadata from GetSpillErrorFormulaMetadata and always
                    // recalculates. The same call also fills CellMetadata.
                    exportData.ValueMetadata = exportData._context.Workbook.Metadata.GetSpillErrorFormulaMetadata(ref formulaData, out exportData.CellMetadata);
                  }
                  else
                  {
                    exportData.CellMetadata = exportData._context.Workbook.Metadata.GetDynamicArrayCellMetadata();
                  }
                }
                else
                {
                  // Cells for which IsActualFormula is false get no formula text even though they
                  // are in a spilled range.
                  exportData.CellFormulaType = ExcelFormulaTypes.None;
                  exportFormula = false;
                }
              }
              else if (expressionRange.IsSingleCell())
              {
                exportData.CellFormulaType = ExcelFormulaTypes.Formula;
              }
              else if ((expressionFlags & (ExpressionFlags.HasExternalReference | ExpressionFlags.HasStructuredReference | ExpressionFlags.HasRelativeName | ExpressionFlags.HasDataTable | ExpressionFlags.HasSheetReference | ExpressionFlags.RequireExchangeableFormula)) != 0)
              {
                exportData.CellFormulaType = ExcelFormulaTypes.Formula;
              }
              else
              {
                exportData.CellFormulaType = ExcelFormulaTypes.SharedFormula;
                // The first row of a shared range takes the next shared index for this column and
                // sets the bottom row of the reference. Later rows only point at that index.
                if (expressionRange._startRow == row)
                {
                  exportData.StoreMaxSharedFormulaIndex(columnIndex);
                  exportData.Index = exportData.MaxSharedFormulaIndex;
                  exportData.MaxSharedFormulaIndex++;
                  exportData.Reference._bottomRight._row = expressionRange._endRow + exportData.ColumnHeaderRowCount;
                }
                else
                {
                  // Later rows read the index stored for this column in SharedFormulaIndexes. They
                  // depend on the start row having been exported first, which calls
                  // StoreMaxSharedFormulaIndex for the same column before taking its index.
                  exportData.Index = exportData.SharedFormulaIndexes[columnIndex];
                  exportData.FormulaDataLength = 0;
                  exportFormula = false;
                }
              }
              break;
            }
          }

          if (exportFormula)
          {
            // When dynamic arrays are enabled, non-array formulas that contain references have
            // implicit intersection operators removed where they are not needed before unparsing.
            if (exportData._enableDynamicArray && exportData.CellFormulaType != ExcelFormulaTypes.ArrayFormula && (expression._exprFlags & (ExpressionFlags.HasReference | ExpressionFlags.HasRangeReference | ExpressionFlags.HasNameReference | ExpressionFlags.HasImplicitIntersection)) != 0)
            {
              expression = Expression.RemoveImplicitIntersectionOperatorIfNoNeeded(formulaEngine, expression);
            }
            exportData.FormulaDataLength = formulaEngine.Unparse(expression, ref exportData.FormulaData);
            // The exchangeable format also gets a second text form, unparsed with
            // IsRequireExchangeableFormula switched on. The engine flag is reset straight after so
            // later unparsing is not affected.
            if (exportData._isExchangeable && (expression._exprFlags & ExpressionFlags.RequireExchangeableFormula) != 0)
            {
              formulaEngine.IsRequireExchangeableFormula = true;
              exportData.ActualFormula = formulaEngine.Unparse(expression);
              formulaEngine.IsRequireExchangeableFormula = false;
            }
          }

          // Cells that carry value metadata, such as image results, store #VALUE! as their cached
          // value.
          if (exportData.ValueMetadata != 0)
          {
            exportData.CellValueType = ExcelCellValues.Error;
            exportData.ExportError((byte)CalcError.Value);
            return;
          }
          // The cached result is written after the formula. A spill error caches #VALUE! here
          // rather than the spill error code, and any unlisted result type becomes an empty
          // string.
          switch (formulaData._valueType)
          {
            case FormulaData.ValueType.TimeSpan:
              exportData.ExportCellValueAndType(formulaData.TimeSpan.TotalDays);
              return;
            case FormulaData.ValueType.Date:
              exportData.ExportCellValueAndType(CalcHelper.ToExcelNumber(formulaData.Date.Ticks));
              return;
            case FormulaData.ValueType.Number:
              exportData.ExportCellValueAndType(formulaData.Value);
              return;
            case FormulaData.ValueType.Zero:
              exportData.CellValueType = ExcelCellValues.Number;
              exportData.ExportFalse();
              return;
            case FormulaData.ValueType.Text:
              exportData.CellValueType = ExcelCellValues.String;
              exportData.Text = formulaData.TextValue;
              return;
            case FormulaData.ValueType.Logical:
              exportData.CellValueType = ExcelCellValues.Boolean;
              if (formulaData.Boolean)
                exportData.ExportTrue();
              else
                exportData.ExportFalse();
              return;
            case FormulaData.ValueType.Error:
              exportData.CellValueType = ExcelCellValues.Error;
              exportData.ExportError(formulaData.ByteValue);
              return;
            case FormulaData.ValueType.Null:
              exportData.CellValueType = ExcelCellValues.NullFormula;
              return;
            case FormulaData.ValueType.SpilledArray:
              exportData.ExportCellValue(ref formulaData.ArrayReference.FirstValue);
              return;
            case FormulaData.ValueType.SpilledArrayError:
              exportData.CellValueType = ExcelCellValues.Error;
              exportData.ExportError((byte)CalcError.Value);
              return;
            default:
              exportData.CellValueType = ExcelCellValues.String;
              exportData.Text = "";
              return;
          }
        }
        default:
          exportData.CellValueType = ExcelCellValues.Unspecified;
          return;
      }

      // True only when formulas are not being exported and this cell lies in the totals row of a
      // list table. It uses the row captured from the enclosing method.
      bool IsTotalsRow(ref WorksheetExporter.ExportData data)
      {
        if (!data._isNoFormulas || data._worksheet._listTables == null)
          return false;
        Table table = data._worksheet._listTables.GetTable(row, ColumnIndex);
        return table != null && row == table.TotalsRow;
      }

      // Tries the cell converter only when data-only export is off, a converter exists, and the
      // style's number format id is 164 or higher with a cell type set. For example id 170 checks
      // entry 6 of NumberFormatLookup.
      bool ExportConverted(ref WorksheetExporter.ExportData data, object value)
      {
        if (data._isDataOnly || !data._isCellConverterAvailable || data.StyleDataId <= 0)
          return false;
        int numberFormatId = data.StyleDataLookup[data.StyleDataId]._numberFormatID;
        if (numberFormatId < 164 || data.NumberFormatLookup[numberFormatId - 164]._cellType == null)
          return false;
        return ExportThroughConverter(ref data, value);
      }

      // Returns true whenever the converter accepts the cell, even if ExportPrimitive then fails
      // and the cell is marked unspecified. Callers therefore stop their own export on any true
      // result.
      bool ExportThroughConverter(ref WorksheetExporter.ExportData data, object value)
      {
        PrimitiveValue primitiveValue = data._cachedPrimitiveValue;
        if (!data._cellConverter.Export(data._context, row, ColumnIndex, value, null, data.StyleDataId, primitiveValue))
          return false;
        if (!ExportPrimitive(ref data, primitiveValue))
          data.CellValueType = ExcelCellValues.Unspecified;
        return true;
      }

      // Writes an arbitrary object value. Local images become #VALUE! with image metadata in
      // OOXML, or a boxed #VALUE! otherwise, before the converter is tried.
      void ExportObject(ref WorksheetExporter.ExportData data, object value)
      {
        LocalImage localImage = value as LocalImage;
        if (localImage != null)
        {
          data.CellValueType = ExcelCellValues.Error;
          if (data.OOXmlCompatible)
          {
            ExportContext exportContext = data._context;
            data.ValueMetadata = exportContext.Workbook.Metadata.GetLocalImageValueMetadata(exportContext, localImage);
            data.ExportError((byte)CalcError.Value);
            return;
          }
          data._cellObjectValue = CalcError.Value;
          return;
        }
        if (!data._isDataOnly && data._isCellConverterAvailable && data.StyleDataId > 0 && ExportThroughConverter(ref data, value))
          return;
        if (data._isExchangeable)
        {
          // Formatted values in the exchangeable format are exported through their basic value,
          // which is wrapped in a new PrimitiveValue when it is not one already. If
          // ExportPrimitive fails, the object itself is exported instead.
          IFormattedCellValue formattedValue = value as IFormattedCellValue;
          if (formattedValue != null)
          {
            PrimitiveValue primitiveValue = formattedValue.BasicValue as PrimitiveValue;
            if (primitiveValue == null)
            {
              primitiveValue = new PrimitiveValue();
              primitiveValue.SetValue(formattedValue.BasicValue);
            }
            if (ExportPrimitive(ref data, primitiveValue))
              return;
          }
          else if (value is DBNull)
          {
            data.CellValueType = ExcelCellValues.DBNull;
            data.Text = null;
            return;
          }
          data.CellValueType = ExcelCellValues.Object;
          data._cellObjectValue = value;
          data.Text = null;
          return;
        }
        // Other formats write the object as text: ExportAsText is used when PreferTextOnExport is
        // set and it succeeds, and otherwise ToString is used.
        if (!data.PreferTextOnExport || !data.ExportAsText(value))
        {
          data.Text = value.ToString();
          data.CellValueType = ExcelCellValues.String;
        }
      }
    }
  }
}
