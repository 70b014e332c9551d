/*
 * Reads, formats and calculates the cells of one DataEntry: a run of Length rows starting at
 * RowIndex, whose values sit in one of the ColumnData's typed heaps at ArrayIndex plus the row's
 * offset. GetFormatResult and GetValue decode that stored form for each DataType, either into
 * formatter output or into a CellValue for the calc engine. Formula runs go through
 * FormulaData.Calculate, and the result is checked for errors that need a full-stack calculation
 * and for dynamic arrays that spilled. After a spill, the ColumnData and slot index are read again
 * from the worksheet storage. Changed-cell tracking is opened before calculating and closed
 * afterwards when the workbook's value-changed event is available.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using System;
using System.Data;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace GrapeCity.Spreadsheet
{
  internal partial class ColumnData : IExpressionRangeContainer, IEquatable<ColumnData>
  {
    internal partial struct DataEntry
    {
      /// <summary>
      /// Formats the cell at row with dataFormatter after decoding the stored value by DataType.
      /// Numeric kinds jump to L1 and text kinds to L2, Double goes through L0 and DateTime through
      /// L4. Kinds that format directly break out of the switch and return at its end. A formula
      /// cell is calculated first when its flags show it as stale, so formatting can trigger
      /// recalculation.
      /// </summary>
      internal void GetFormatResult (ColumnData columnData, int row, IFormatter dataFormatter, out FormatResult result)
      {
        // Position of row inside this run; its value is at heap slot ArrayIndex + offset. With
        // RowIndex 100, ArrayIndex 40 and row 103, the slot is 43.
        var offset = row - RowIndex;
        double v;
        string s;
        // Rows past the end of the run get an empty FormatResult.
        if (offset >= Length)
        {
          result = new FormatResult ();
          return;
        }

        switch (DataType)
        {
          case DataType.Boolean:
            // Booleans are stored as one byte, and only byte.MaxValue reads as true; any other
            // byte formats as false.
            result = dataFormatter.Format (columnData._byteHeap.Values [ArrayIndex + offset] == byte.MaxValue, FormatOptions.None);
            break;
          case DataType.Error:
            result = FormatResult.Default;
            // The stored byte is cast to CalcError and shown as the language package's error text,
            // left unformatted.
            result._unformattedText = columnData._worksheet._workbookSet.LanguagePackage.GetErrorText ((CalcError) columnData._byteHeap.Values [ArrayIndex + offset]);
            break;
          case DataType.Char:
            // Char values are kept in the 16-bit heap.
            s = ((char) columnData._shortHeap.Values [ArrayIndex + offset]).ToString ();
            goto L2;
          case DataType.String:
            // String cells hold an int index into the workbook's shared strings rather than the
            // text itself.
            s = columnData._worksheet._workbook._sharedStrings.GetText (columnData._intHeap.Values [ArrayIndex + offset]);
            goto L2;
          case DataType.SByte:
            // The byte heap holds unsigned bytes, so the cast restores the sign: a stored 255
            // formats as -1.
            v = (sbyte) columnData._byteHeap.Values [ArrayIndex + offset];
            goto L1;
          case DataType.Byte:
            v = columnData._byteHeap.Values [ArrayIndex + offset];
            goto L1;
          case DataType.Int16:
            v = columnData._shortHeap.Values [ArrayIndex + offset];
            goto L1;
          case DataType.UInt16:
            // Reading the 16-bit slot as ushort keeps values above 32767 positive; a stored -1
            // becomes 65535.
            v = (ushort) columnData._shortHeap.Values [ArrayIndex + offset];
            goto L1;
          case DataType.Int32:
            v = columnData._intHeap.Values [ArrayIndex + offset];
            goto L1;
          case DataType.UInt32:
            // Same idea for 32-bit storage: a stored -1 formats as 4294967295.
            v = (uint) columnData._intHeap.Values [ArrayIndex + offset];
            goto L1;
          case DataType.Int64:
            // 64-bit integers are kept as raw bit patterns in the double heap. DoubleToInt64Bits
            // recovers the integer itself, not a numeric conversion of the double.
            v = BitConverter.DoubleToInt64Bits (columnData._doubleHeap.Values [ArrayIndex + offset]);
            goto L1;
          case DataType.UInt64:
            // The same bit pattern read as ulong, so a pattern of all one bits formats as
            // 18446744073709551615.
            v = (ulong) BitConverter.DoubleToInt64Bits (columnData._doubleHeap.Values [ArrayIndex + offset]);
            goto L1;
          case DataType.Single:
            // Single values are the float's bits stored in the int heap; the four bytes are
            // reinterpreted as a float.
            v = BitConverter.ToSingle (BitConverter.GetBytes (columnData._intHeap.Values [ArrayIndex + offset]), 0);
            goto L1;
          case DataType.Decimal:
            // Decimals become double before formatting, so digits beyond double precision are not
            // shown.
            v = (double) columnData._decimalHeap.Values [ArrayIndex + offset];
            goto L1;
          case DataType.Double:
            v = columnData._doubleHeap.Values [ArrayIndex + offset];
            // Double goes to L0, which reads the slot and then falls into the shared numeric path.
            goto L0;
          case DataType.TimeSpan:
            // TimeSpan ticks are stored as a bit pattern in the double heap and rebuilt into a
            // TimeSpan.
            result = dataFormatter.Format (new TimeSpan (BitConverter.DoubleToInt64Bits (columnData._doubleHeap.Values [ArrayIndex + offset])), FormatOptions.None);
            break;
          case DataType.DateTime:
            // The double holds the bits of a DateTime binary form, which L4 decodes with
            // DateTime.FromBinary.
            v  = columnData._doubleHeap.Values [ArrayIndex + offset];
            goto L4;
          case DataType.Formula:
          {
            var worksheet = columnData._worksheet;
            var workbook = worksheet._workbookSet;
            // Tracking is started only when the value-changed event is available, and the matching
            // stop comes after the calculation block.
            var cellChanged = workbook.IsCellValueChangedEventAvailable ();
            if (cellChanged) workbook.StartTrackingValueChangedCells ();

            var calcEngine = workbook._calcEngine;
            var autoCalculation = calcEngine.IsAutoCalculation (worksheet, true, false);
            // Prepares the engine before any FormulaData.Calculate on this path; EnsureCalculated
            // uses the same arguments.
            calcEngine.StartGettingFormulaValues (false, true, false);
            var formulaData = columnData._formulaDataHeap.Values;
            var arrayIndex = ArrayIndex + offset;
            // Recalculate when auto calculation is on and the cell is neither being calculated nor
            // calculated, or when its value is undefined and it is not mid-calculation. Flags of
            // UndefinedValue alone force a calculation even in manual mode, while Calculating plus
            // UndefinedValue skips it, so a cell already in progress is not entered again here.
            if (autoCalculation && (formulaData [arrayIndex]._flags & (FormulaData.FormulaDataFlags.Calculating | FormulaData.FormulaDataFlags.Calculated)) == 0 ||
                (formulaData [arrayIndex]._flags & (FormulaData.FormulaDataFlags.Calculating | FormulaData.FormulaDataFlags.UndefinedValue)) == FormulaData.FormulaDataFlags.UndefinedValue)
            {
              // The column index is captured before Calculate because, after a spill, the
              // ColumnData is looked up again from the worksheet by this index.
              var columnIndex = columnData.ColumnIndex;
              var evaluationContext = calcEngine._evaluationContext;
              switch (formulaData [arrayIndex].Calculate (calcEngine, evaluationContext, columnData, row, true, true, true))
              {
                // An error result may be completed by a full-stack calculation. If the evaluation
                // context then reports a spill, it is handled exactly like a spill returned by
                // Calculate.
                case FormulaData.CalculationResult.Error:
                {
                  if (evaluationContext.IsFullStackCalculatable)
                  {
                    bool isSequenceFunctionCalculated = false;
                    evaluationContext.CalculateFullStack (ref isSequenceFunctionCalculated);
                  }

                  if (evaluationContext.SpilledDynamicArray)
                    goto case FormulaData.CalculationResult.SpilledDynamicArray;
                  break;
                }
                case FormulaData.CalculationResult.SpilledDynamicArray:
                {
                  // After a spill, the ColumnData, slot index and heap are read again from the
                  // worksheet. The value reads below then use the storage as it stands after the
                  // spill, not the references held before Calculate.
                  columnData = worksheet._dataStorage [columnIndex];
                  arrayIndex = columnData.GetArrayIndex (row);
                  formulaData = columnData._formulaDataHeap.Values;

                  if (cellChanged)
                  {
                    var col = columnData.ColumnIndex;
                    // The tracked range covers the whole spill. A 3-row by 2-column result
                    // anchored at row 5, column 2 records rows 5–7 and columns 2–3.
                    formulaData [arrayIndex].GetSpilledDynamicArraySize (out var rowCount, out var colCount);
                    workbook.TrackCalculatedCell ((Worksheet) worksheet, row, col, row + rowCount - 1, col + colCount - 1);
                  }
                  break;
                }
                default:
                {
                  // Even a normal result may have spilled, so the evaluation context flag is
                  // checked before treating it as a single cell.
                  if (evaluationContext.SpilledDynamicArray)
                    goto case FormulaData.CalculationResult.SpilledDynamicArray;

                  if (cellChanged)
                    workbook.TrackCalculatedCell ((Worksheet) worksheet, row, columnData.ColumnIndex);
                  break;
                }
              }
            }

            // Tracking stops whether or not a calculation ran above.
            if (cellChanged) workbook.StopTrackingValueChangedCells ();

            // Formats the formula's current value by its value type. Numbers and Zero take the
            // numeric path, and text takes L2.
            switch (formulaData [arrayIndex]._valueType)
            {
              case FormulaData.ValueType.Number:
                v = formulaData [arrayIndex].Value;
                goto L1;
              case FormulaData.ValueType.Text:
                s = formulaData [arrayIndex].TextValue;
                goto L2;
              case FormulaData.ValueType.Logical:
                result = dataFormatter.Format (formulaData [arrayIndex].Boolean, FormatOptions.None);
                break;
              case FormulaData.ValueType.Error:
                result = FormatResult.Default;
                result._unformattedText = workbook.LanguagePackage.GetErrorText (formulaData [arrayIndex].Error);
                break;
              case FormulaData.ValueType.Zero:
                v = 0;
                goto L1;
              case FormulaData.ValueType.Date:
                // Formula dates use the workbook's FormatOptions, while logical and TimeSpan
                // results are formatted with none.
                result = dataFormatter.Format (formulaData [arrayIndex].Date, worksheet._workbook.FormatOptions);
                break;
              case FormulaData.ValueType.TimeSpan:
                result = dataFormatter.Format (formulaData [arrayIndex].TimeSpan, FormatOptions.None);
                break;
              case FormulaData.ValueType.SpilledArrayError:
                result = FormatResult.Default;
                // Spilled-array errors take their text from the engine's fixed error-string map,
                // not from the language package.
                result._unformattedText = FormulaEngine.ERROR_2_STRING_MAP [9];
                break;
              case FormulaData.ValueType.SpilledArray:
                // A spilled array formats only its first value, through the CellValue overload of
                // GetFormatResult.
                GetFormatResult (columnData, ref formulaData [arrayIndex].ArrayReference.FirstValue, dataFormatter, out result);
                break;
              case FormulaData.ValueType.Object:
              {
                var o = formulaData [arrayIndex].Obj;
                // For VisualizationData, the main value is assigned into a fresh CellValue and
                // formatted as that value. Other objects go to the formatter unchanged.
                if (o is VisualizationData visualizationData)
                {
                  var cellValue = new CellValue ();
                  visualizationData.MainValue.AssignValue (calcEngine._evaluationContext, ref cellValue, true, true);
                  GetFormatResult (columnData, ref cellValue, dataFormatter, out result);
                  break;
                }
                result = dataFormatter.Format (o, FormatOptions.None);
                break;
              }
              default:
                // Value types not listed above format as empty text.
                s = string.Empty;
                goto L2;
            }

            break;
          }
          case DataType.Object:
          {
            // IConvertible objects are dispatched by TypeCode to the same paths as typed storage.
            // TypeCode.Object, and objects that are not IConvertible, reach the generic
            // Format(obj) call after the switch.
            var obj = columnData._objectHeap.Values [ArrayIndex + offset];
            if (obj is IConvertible convertible)
              switch (convertible.GetTypeCode ())
              {
                // Empty and DBNull format as empty text rather than going to the formatter as
                // objects.
                case TypeCode.Empty:
                case TypeCode.DBNull:
                  s = string.Empty;
                  goto L2;
                case TypeCode.Boolean:
                  result = dataFormatter.Format (convertible.ToBoolean (null), FormatOptions.None);
                  break;
                case TypeCode.Char:
                  s = convertible.ToChar (null).ToString ();
                  goto L2;
                case TypeCode.SByte:
                  v = convertible.ToSByte (null);
                  goto L1;
                case TypeCode.Byte:
                  v = convertible.ToByte (null);
                  goto L1;
                case TypeCode.Int16:
                  v = convertible.ToInt16 (null);
                  goto L1;
                case TypeCode.UInt16:
                  v = convertible.ToUInt16 (null);
                  goto L1;
                case TypeCode.Int32:
                  v = convertible.ToInt32 (null);
                  goto L1;
                case TypeCode.UInt32:
                  v = convertible.ToUInt32 (null);
                  goto L1;
                case TypeCode.Int64:
                  v = convertible.ToInt64 (null);
                  goto L1;
                case TypeCode.UInt64:
                  v = convertible.ToUInt64 (null);
                  goto L1;
                case TypeCode.Single:
                  v = convertible.ToSingle (null);
                  goto L1;
                case TypeCode.Double:
                  v = convertible.ToDouble (null);
                  goto L1;
                case TypeCode.Decimal:
                  v = (double) convertible.ToDecimal (null);
                  goto L1;
                case TypeCode.DateTime:
                  // Like stored DateTime cells, converted dates use the workbook's FormatOptions.
                  result = dataFormatter.Format (convertible.ToDateTime (null), columnData._worksheet._workbook.FormatOptions);
                  break;
                case TypeCode.String:
                  s = convertible.ToString (null);
                  goto L2;
              }

            result = dataFormatter.Format (obj, FormatOptions.None);
            break;
          }
          default:
            // Empty and any other DataType format as empty text.
            s = string.Empty;
            goto L2;
        }
        return;
      // L2 is the text path and always passes the workbook's FormatOptions.
      L2:
        result = dataFormatter.Format (s, columnData._worksheet._workbook.FormatOptions);
        return;
      // Reached only from the Double case; after loading v it falls straight into L1.
      L0:
        v = columnData._doubleHeap.Values [ArrayIndex + offset];
      // Numbers get the workbook's FormatOptions only when the formatter's format contains a
      // date-time part; otherwise they are formatted with none.
      L1:
        if (dataFormatter.ContainsDateTimeFormat ())
          result = dataFormatter.Format (v, columnData._worksheet._workbook.FormatOptions);
        else
          result = dataFormatter.Format (v, FormatOptions.None);
        return;
      // Reached only from the DateTime case, with v still holding the raw bits.
      L4:
        result = dataFormatter.Format (DateTime.FromBinary (BitConverter.DoubleToInt64Bits (v)), columnData._worksheet._workbook.FormatOptions);
      }

      /// <summary>
      /// Calculates one formula cell without checking its flags, unlike EnsureCalculated. It reads
      /// _formulaDataHeap at the row's slot, so this must be a Formula run that contains row.
      /// </summary>
      [MethodImpl (MethodImplOptions.AggressiveInlining)]
      internal void Calculate (ColumnData columnData, int row)
      {
        var worksheet = columnData._worksheet;
        var workbook = worksheet._workbookSet;
        var calcEngine = workbook._calcEngine;
        var evaluationContext = (SpreadEvaluationContext) calcEngine._evaluationContext;
        // An error result gets a full-stack calculation when the context allows it. This method
        // does not re-read the storage after a spill.
        if (columnData._formulaDataHeap.Values [ArrayIndex + row - RowIndex].Calculate (calcEngine, evaluationContext, columnData, row, true, true, true) == FormulaData.CalculationResult.Error &&
            evaluationContext.IsFullStackCalculatable)
        {
          bool isSequenceFunctionCalculated = false;
          evaluationContext.CalculateFullStack (ref isSequenceFunctionCalculated);
        }

        // Records just the cell at row and this column when the value-changed event is in use.
        if (workbook.IsCellValueChangedEventAvailable ()) workbook.TrackCalculatedCell ((Worksheet) worksheet, row, columnData.ColumnIndex);
      }

      /// <summary>
      /// Calculates each stale formula cell from startRow to endRow inclusive within this run.
      /// Cells whose flags show them calculated or in progress are skipped, unless their value is
      /// undefined. Changed-cell tracking is opened here and closed at L0 on every exit path.
      /// </summary>
      internal void EnsureCalculated (ColumnData columnData, SpreadEvaluationContext context, int startRow, int endRow)
      {
        var worksheet = columnData._worksheet;
        var workbook = worksheet._workbookSet;
        var cellChanged = workbook.IsCellValueChangedEventAvailable ();
        if (cellChanged) workbook.StartTrackingValueChangedCells ();

        var calcEngine = workbook._calcEngine;
        var autoCalculation = calcEngine.IsAutoCalculation (worksheet, true, false);
        calcEngine.StartGettingFormulaValues (false, true, false);
        // A distance of 0 takes the single-row branch. Otherwise the loop visits distance + 1
        // slots.
        var distance = endRow - startRow;
        if (distance == 0)
        {
          // The single row is handled only when endRow >= RowIndex. Otherwise nothing is
          // calculated and only tracking is stopped.
          if (endRow >= RowIndex)
          {
            var arrayIndex = ArrayIndex + startRow - RowIndex;
            var formulaData = columnData._formulaDataHeap.Values;
            // This is the negation of the staleness test used in GetFormatResult: a cell that
            // needs no calculation jumps straight to the exit.
            if ((!autoCalculation || (formulaData [arrayIndex]._flags & (FormulaData.FormulaDataFlags.Calculating | FormulaData.FormulaDataFlags.Calculated)) != 0) &&
                (formulaData [arrayIndex]._flags & (FormulaData.FormulaDataFlags.Calculating | FormulaData.FormulaDataFlags.UndefinedValue)) !=
                FormulaData.FormulaDataFlags.UndefinedValue)
              goto L0;
            var columnIndex = columnData.ColumnIndex;
            switch (formulaData [ArrayIndex + startRow - RowIndex].Calculate (calcEngine, context, columnData, startRow, true, true, true))
            {
              case FormulaData.CalculationResult.Error:
              {
                // Without full-stack support the error result is left as is.
                if (!context.IsFullStackCalculatable)
                  goto L0;
                bool isSequenceFunctionCalculated = false;
                context.CalculateFullStack (ref isSequenceFunctionCalculated);
                goto L0;
              }
              case FormulaData.CalculationResult.SpilledDynamicArray:
              {
                // In the single-row branch, the storage is re-read after a spill only to size the
                // tracked range, so it is skipped when nothing is tracked.
                if (!cellChanged) goto L0;
                columnData = worksheet._dataStorage [columnIndex];
                formulaData = columnData._formulaDataHeap.Values;
                var index = columnData.GetArrayIndex (startRow);
                var col = columnData.ColumnIndex;
                formulaData [index].GetSpilledDynamicArraySize (out var rowCount, out var colCount);
                workbook.TrackCalculatedCell ((Worksheet) worksheet, startRow, col, startRow + rowCount - 1, col + colCount - 1);
                goto L0;
              }
              default:
              {
                if (context.SpilledDynamicArray)
                  goto case FormulaData.CalculationResult.SpilledDynamicArray;
                if (cellChanged)
                  workbook.TrackCalculatedCell ((Worksheet) worksheet, startRow, columnData.ColumnIndex);
                goto L0;
              }
            }
          }
        }
        else
        {
          // i walks heap slots while startRow walks rows in step with it. sr keeps the first row
          // and er is the last slot, inclusive. For ArrayIndex 40, RowIndex 100 and rows 103–106,
          // i starts at 43 and er is 46.
          var formulaData = columnData._formulaDataHeap.Values;
          var i = ArrayIndex + startRow - RowIndex;
          var sr = startRow;
          var er = i + distance;
          do
          {
            if (autoCalculation && (formulaData [i]._flags & (FormulaData.FormulaDataFlags.Calculating | FormulaData.FormulaDataFlags.Calculated)) == 0 ||
                (formulaData [i]._flags & (FormulaData.FormulaDataFlags.Calculating | FormulaData.FormulaDataFlags.UndefinedValue)) ==
                FormulaData.FormulaDataFlags.UndefinedValue)
            {
              var columnIndex = columnData.ColumnIndex;
              // startRow is the row of slot i at this point, so it is passed as the row being
              // calculated.
              switch (formulaData [i].Calculate (calcEngine, context, columnData, startRow, true, true, true))
              {
                case FormulaData.CalculationResult.Error:
                {
                  // An error that full-stack calculation cannot take leaves the whole loop through
                  // L0, so later rows in the range are not visited by this call.
                  if (!context.IsFullStackCalculatable)
                    goto L0;
                  bool isSequenceFunctionCalculated = false;
                  context.CalculateFullStack (ref isSequenceFunctionCalculated);
                  if (context.SpilledDynamicArray)
                    goto case FormulaData.CalculationResult.SpilledDynamicArray;

                  break;
                }
                case FormulaData.CalculationResult.SpilledDynamicArray:
                {
                  columnData = worksheet._dataStorage [columnIndex];
                  formulaData = columnData._formulaDataHeap.Values;
                  var arrayIndex = columnData.GetArrayIndex (startRow);
                  // After a spill, i is moved to the current row's slot in the re-read column, and
                  // er is shifted so the same rows remain. For rows 10–14 (sr 10, distance 4) with
                  // a spill at row 12 and new slot 50, er = 50 - 2 + 4 = 52, so rows 13 and 14 map
                  // to slots 51 and 52.
                  er = arrayIndex - (startRow - sr) + distance;
                  i = arrayIndex;
                  if (cellChanged)
                  {
                    var col = columnData.ColumnIndex;
                    formulaData [arrayIndex].GetSpilledDynamicArraySize (out var rowCount, out var colCount);
                    workbook.TrackCalculatedCell ((Worksheet) worksheet, startRow, col, startRow + rowCount - 1, col + colCount - 1);
                  }
                  break;
                }
                default:
                {
                  if (context.SpilledDynamicArray)
                    goto case FormulaData.CalculationResult.SpilledDynamicArray;

                  if (cellChanged)
                    workbook.TrackCalculatedCell ((Worksheet) worksheet, startRow, columnData.ColumnIndex);
                  break;
                }
              }

              // startRow advances in both branches, keeping it aligned with i.
              ++startRow;
            }
            else++startRow;
          }
          while (++i <= er);
        }
      // Common exit for every path of this method: tracking is stopped here if it was started.
      L0:;
        if (cellChanged) workbook.StopTrackingValueChangedCells ();
      }

      /// <summary>
      /// Returns true only when each slot from startRow to endRow inclusive has the Calculated
      /// flag. A cell that is only Calculating counts as not calculated. The do-while always checks
      /// at least the first slot, even when endRow &lt; startRow.
      /// </summary>
      internal bool IsCalculated (ColumnData columnData, int startRow, int endRow)
      {
        var formulaData = columnData._formulaDataHeap.Values;
        var i = ArrayIndex + startRow - RowIndex;
        var end = i + endRow - startRow;
        do
        {
          if ((formulaData [i]._flags & FormulaData.FormulaDataFlags.Calculated) == 0)
            return false;
        }
        while (++i <= end);

        return true;
      }

      /// <summary>
      /// Recalculates one formula cell for iterative calculation. Returns true when the value moved
      /// by at least calcEngine._maximumChange or changed kind, and false when it stayed within
      /// that tolerance. The old value is read before Calculate because the same slot holds the new
      /// value afterwards.
      /// </summary>
      internal bool CalculateWithIterativeMaxChange (ColumnData columnData, int row)
      {
        var formulaData = columnData._formulaDataHeap.Values;
        var arrayIndex = ArrayIndex + row - RowIndex;

        var worksheet = columnData._worksheet;
        var calcEngine = worksheet._workbookSet._calcEngine;
        var evaluationContext = calcEngine._evaluationContext;
        var prevType = formulaData [arrayIndex]._valueType;
        switch (prevType)
        {
          // A previous Zero counts as 0. Staying Zero returns false, a number is compared by its
          // magnitude, and any other result type returns true.
          case FormulaData.ValueType.Zero:
          {
            var columnIndex = columnData.ColumnIndex;
            switch (formulaData [arrayIndex].Calculate (calcEngine, evaluationContext, columnData, row, true, true, true))
            {
              case FormulaData.CalculationResult.Error:
              {
                if (evaluationContext.IsFullStackCalculatable)
                {
                  bool isSequenceFunctionCalculated = false;
                  evaluationContext.CalculateFullStack (ref isSequenceFunctionCalculated);
                }

                if (evaluationContext.SpilledDynamicArray)
                  goto case FormulaData.CalculationResult.SpilledDynamicArray;
                break;
              }
              case FormulaData.CalculationResult.SpilledDynamicArray:
              {
                columnData = worksheet._dataStorage [columnIndex];
                arrayIndex = columnData.GetArrayIndex (row);
                formulaData = columnData._formulaDataHeap.Values;
                break;
              }
              default:
              {
                if (evaluationContext.SpilledDynamicArray)
                  goto case FormulaData.CalculationResult.SpilledDynamicArray;
                break;
              }
            }

            switch (formulaData [arrayIndex]._valueType)
            {
              case FormulaData.ValueType.Zero:
                return false;
              case FormulaData.ValueType.Number:
              {
                // With _maximumChange 0.001, a new value of 0.0004 returns false and 0.002 returns
                // true.
                return Math.Abs (formulaData [arrayIndex].Value) >= calcEngine._maximumChange;
              }
              default:
                return true;
            }
          }
          case FormulaData.ValueType.Number:
          {
            var columnIndex = columnData.ColumnIndex;
            // The previous number is saved before Calculate replaces it.
            var pv = formulaData [arrayIndex].Value;
            switch (formulaData [arrayIndex].Calculate (calcEngine, evaluationContext, columnData, row, true, true, true))
            {
              case FormulaData.CalculationResult.Error:
              {
                if (evaluationContext.IsFullStackCalculatable)
                {
                  bool isSequenceFunctionCalculated = false;
                  evaluationContext.CalculateFullStack (ref isSequenceFunctionCalculated);
                }

                if (evaluationContext.SpilledDynamicArray)
                  goto case FormulaData.CalculationResult.SpilledDynamicArray;
                break;
              }
              case FormulaData.CalculationResult.SpilledDynamicArray:
              {
                columnData = worksheet._dataStorage [columnIndex];
                arrayIndex = columnData.GetArrayIndex (row);
                formulaData = columnData._formulaDataHeap.Values;
                break;
              }
              default:
              {
                if (evaluationContext.SpilledDynamicArray)
                  goto case FormulaData.CalculationResult.SpilledDynamicArray;
                break;
              }
            }
            switch (formulaData [arrayIndex]._valueType)
            {
              case FormulaData.ValueType.Zero:
                // A number that became Zero is compared by its old magnitude: with a previous
                // 0.002 and a tolerance of 0.001, this returns true.
                return Math.Abs (pv) >= calcEngine._maximumChange;
              case FormulaData.ValueType.Number:
              {
                // With a previous 1.0, a new 1.0005 and a tolerance of 0.001, the difference
                // 0.0005 returns false.
                return Math.Abs (formulaData [arrayIndex].Value - pv) >= calcEngine._maximumChange;
              }
              default:
                return true;
            }
          }
          case FormulaData.ValueType.SpilledArray:
          {
            // Snapshot of the spilled array's items before recalculation.
            var arrayOfPrev = formulaData [arrayIndex].ArrayReference.ArrayValues;
            var prevCount = arrayOfPrev.Length;
            var prevCells = arrayOfPrev.GetArrayItems ();
            // In LazyInit mode the items are copied into a new array of prevCount before
            // Calculate. In other modes the item array taken before calculation is compared as it
            // is.
            if (arrayOfPrev._mode == ArrayConstants.ArrayMode.LazyInit)
            {
              prevCells = new CellValue [prevCount];
              Array.Copy (arrayOfPrev.GetArrayItems (), prevCells, prevCount);
            }

            var columnIndex = columnData.ColumnIndex;
            switch (formulaData [arrayIndex].Calculate (calcEngine, evaluationContext, columnData, row, true, true, true))
            {
              case FormulaData.CalculationResult.Error:
              {
                if (evaluationContext.IsFullStackCalculatable)
                {
                  bool isSequenceFunctionCalculated = false;
                  evaluationContext.CalculateFullStack (ref isSequenceFunctionCalculated);
                }

                if (evaluationContext.SpilledDynamicArray)
                  goto case FormulaData.CalculationResult.SpilledDynamicArray;
                break;
              }
              case FormulaData.CalculationResult.SpilledDynamicArray:
              {
                columnData = worksheet._dataStorage [columnIndex];
                arrayIndex = columnData.GetArrayIndex (row);
                formulaData = columnData._formulaDataHeap.Values;
                break;
              }
              default:
              {
                if (evaluationContext.SpilledDynamicArray)
                  goto case FormulaData.CalculationResult.SpilledDynamicArray;
                break;
              }
            }

            var arrayOfResult = formulaData [arrayIndex].ArrayReference.ArrayValues;
            var cells = arrayOfResult.GetArrayItems ();
            // A different element count always counts as a change.
            if (prevCount != arrayOfResult.Length) return true;

            // Elements are compared pairwise, with Empty treated as 0 against numbers. A number
            // that becomes neither empty nor a number returns true. Elements that previously held
            // anything other than Empty or Number are not compared, so changes among them do not
            // count.
            for (var i = 0; i < prevCount; i++)
            {
              switch (prevCells [i]._valueType)
              {
                case GrapeCity.CalcEngine.ValueType.Empty:
                {
                  if (cells [i]._valueType == GrapeCity.CalcEngine.ValueType.Number && Math.Abs (cells [i]._number) >= calcEngine._maximumChange)
                    return true;
                  break;
                }
                case GrapeCity.CalcEngine.ValueType.Number:
                {
                  switch (cells [i]._valueType)
                  {
                    case GrapeCity.CalcEngine.ValueType.Empty:
                    {
                      if (Math.Abs (prevCells [i]._number) >= calcEngine._maximumChange)
                        return true;
                      break;
                    }
                    case GrapeCity.CalcEngine.ValueType.Number:
                    {
                      if (Math.Abs (cells [i]._number - prevCells [i]._number) >= calcEngine._maximumChange)
                        return true;
                      break;
                    }
                    default:
                      return true;
                  }
                  break;
                }
              }
            }

            return false;
          }
          default:
          {
            var columnIndex = columnData.ColumnIndex;
            switch (formulaData [arrayIndex].Calculate (calcEngine, evaluationContext, columnData, row, true, true, true))
            {
              case FormulaData.CalculationResult.Error:
              {
                if (evaluationContext.IsFullStackCalculatable)
                {
                  bool isSequenceFunctionCalculated = false;
                  evaluationContext.CalculateFullStack (ref isSequenceFunctionCalculated);
                }

                if (evaluationContext.SpilledDynamicArray)
                  goto case FormulaData.CalculationResult.SpilledDynamicArray;
                break;
              }
              case FormulaData.CalculationResult.SpilledDynamicArray:
              {
                columnData = worksheet._dataStorage [columnIndex];
                arrayIndex = columnData.GetArrayIndex (row);
                formulaData = columnData._formulaDataHeap.Values;
                break;
              }
              default:
              {
                if (evaluationContext.SpilledDynamicArray)
                  goto case FormulaData.CalculationResult.SpilledDynamicArray;
                break;
              }
            }

            // For other previous types, only a change of value type counts. Text changing to
            // different text returns false.
            return prevType != formulaData [arrayIndex]._valueType;
          }
        }
      }

      [MethodImpl (MethodImplOptions.AggressiveInlining)]
      internal bool IsText (ColumnData columnData, int row)
      {
        // Only String storage counts as text; Char cells and formula text results return false.
        var offset = row - RowIndex;
        return offset < Length && DataType == DataType.String;
      }

      [MethodImpl (MethodImplOptions.AggressiveInlining)]
      internal DataType GetDataType (ColumnData columnData, int row)
      {
        var offset = row - RowIndex;
        // Rows past the run read as Empty; otherwise the stored kind is returned, Formula
        // included.
        return offset >= Length ? DataType.Empty : DataType;
      }

      /// <summary>
      /// For formula runs, the calculated value's type is mapped onto DataType: numbers become
      /// Double, both error kinds become Error, and empty, array or object results become Empty.
      /// Other runs return their stored DataType. offset must already lie within Length, as the
      /// two-argument overload checks.
      /// </summary>
      internal DataType GetRepresentedDataType (ColumnData columnData, int row, int offset)
      {
        var dataType = DataType;
        if (dataType == DataType.Formula)
        {
          var cellValue = new CellValue ();
          GetFormulaValue (columnData._worksheet._workbookSet._calcEngine._evaluationContext, columnData, row, offset, ref cellValue);
          switch (cellValue._valueType)
          {
            case GrapeCity.CalcEngine.ValueType.Number:
              return DataType.Double;
            case GrapeCity.CalcEngine.ValueType.Logical:
              return DataType.Boolean;
            case GrapeCity.CalcEngine.ValueType.Error:
            case GrapeCity.CalcEngine.ValueType.SpilledArrayError:
              return DataType.Error;
            case GrapeCity.CalcEngine.ValueType.Text:
              return DataType.String;
            case GrapeCity.CalcEngine.ValueType.Date:
              return DataType.DateTime;
            case GrapeCity.CalcEngine.ValueType.TimeSpan:
              return DataType.TimeSpan;
            default:
              return DataType.Empty;
          }
        }

        return dataType;
      }

      [MethodImpl (MethodImplOptions.AggressiveInlining)]
      internal DataType GetRepresentedDataType (ColumnData columnData, int row)
      {
        var offset = row - RowIndex;
        return offset >= Length ? DataType.Empty : GetRepresentedDataType (columnData, row, offset);
      }

      /// <summary>
      /// Fills cellValue with the calc engine's form of the stored value. Integer, float and
      /// decimal kinds become Number, DateTime becomes Date, and objects become Anything holding
      /// the raw object.
      /// </summary>
      internal void GetValue (SpreadEvaluationContext context, ColumnData columnData, int row, ref CellValue cellValue)
      {
        var offset = row - RowIndex;
        if (offset >= Length)
        {
          // Rows past the run yield a reset CellValue.
          cellValue.Reset ();
          return;
        }

        switch (DataType)
        {
          case DataType.Object:
            var anything = columnData._objectHeap.Values [ArrayIndex + offset];
            cellValue._valueType = GrapeCity.CalcEngine.ValueType.Anything;
            cellValue._obj = anything;
            break;
          case DataType.Boolean:
            cellValue._valueType = GrapeCity.CalcEngine.ValueType.Logical;
            cellValue._boolean = columnData._byteHeap.Values [ArrayIndex + offset] == byte.MaxValue;
            break;
          case DataType.Char:
            cellValue._valueType = GrapeCity.CalcEngine.ValueType.Text;
            cellValue._text = ((char) columnData._shortHeap.Values [ArrayIndex + offset]).ToString ();
            break;
          case DataType.SByte:
            cellValue._valueType = GrapeCity.CalcEngine.ValueType.Number;
            cellValue._number = (sbyte) columnData._byteHeap.Values [ArrayIndex + offset];
            break;
          case DataType.Byte:
            cellValue._valueType = GrapeCity.CalcEngine.ValueType.Number;
            cellValue._number = columnData._byteHeap.Values [ArrayIndex + offset];
            break;
          case DataType.Int16:
            cellValue._valueType = GrapeCity.CalcEngine.ValueType.Number;
            cellValue._number = columnData._shortHeap.Values [ArrayIndex + offset];
            break;
          case DataType.UInt16:
            cellValue._valueType = GrapeCity.CalcEngine.ValueType.Number;
            cellValue._number = (ushort) columnData._shortHeap.Values [ArrayIndex + offset];
            break;
          case DataType.Int32:
            cellValue._valueType = GrapeCity.CalcEngine.ValueType.Number;
            cellValue._number = columnData._intHeap.Values [ArrayIndex + offset];
            break;
          case DataType.UInt32:
            cellValue._valueType = GrapeCity.CalcEngine.ValueType.Number;
            cellValue._number = (uint) columnData._intHeap.Values [ArrayIndex + offset];
            break;
          case DataType.Int64:
            cellValue._valueType = GrapeCity.CalcEngine.ValueType.Number;
            cellValue._number = BitConverter.DoubleToInt64Bits (columnData._doubleHeap.Values [ArrayIndex + offset]);
            break;
          case DataType.UInt64:
            cellValue._valueType = GrapeCity.CalcEngine.ValueType.Number;
            cellValue._number = (ulong) BitConverter.DoubleToInt64Bits (columnData._doubleHeap.Values [ArrayIndex + offset]);
            break;
          case DataType.Single:
            cellValue._valueType = GrapeCity.CalcEngine.ValueType.Number;
            cellValue._number = BitConverter.ToSingle (BitConverter.GetBytes (columnData._intHeap.Values [ArrayIndex + offset]), 0);
            break;
          case DataType.Double:
            cellValue._valueType = GrapeCity.CalcEngine.ValueType.Number;
            cellValue._number = columnData._doubleHeap.Values [ArrayIndex + offset];
            break;
          case DataType.Decimal:
            cellValue._valueType = GrapeCity.CalcEngine.ValueType.Number;
            cellValue._number = (double) columnData._decimalHeap.Values [ArrayIndex + offset];
            break;
          case DataType.DateTime:
            cellValue._valueType = GrapeCity.CalcEngine.ValueType.Date;
            cellValue._date = DateTime.FromBinary (BitConverter.DoubleToInt64Bits (columnData._doubleHeap.Values [ArrayIndex + offset]));
            break;
          case DataType.String:
          {
            cellValue._valueType = GrapeCity.CalcEngine.ValueType.Text;
            var index = columnData._intHeap.Values [ArrayIndex + offset];
            // A non-negative index points into plain string storage. A negative index is the
            // bitwise complement of a rich-text slot, and only that entry's Text is read: -1 maps
            // to slot 0 and -5 to slot 4.
            if (index >= 0)
              cellValue._text = columnData._worksheet._workbook._sharedStrings._stringStorage.Get (index);
            else
              cellValue._text = columnData._worksheet._workbook._sharedStrings._richTextStorage.Get (~index).Text;
            break;
          }
          case DataType.Formula:
            GetFormulaValue (context, columnData, row, offset, ref cellValue);
            break;
          case DataType.Error:
            cellValue._valueType = GrapeCity.CalcEngine.ValueType.Error;
            cellValue._error = (CalcError) columnData._byteHeap.Values [ArrayIndex + offset];
            break;
          case DataType.TimeSpan:
            cellValue._valueType = GrapeCity.CalcEngine.ValueType.Number;
            // TimeSpan cells reach the engine as a Number produced by CalcHelper.ToNumber, not as
            // a TimeSpan value.
            cellValue._number = CalcHelper.ToNumber (new TimeSpan (BitConverter.DoubleToInt64Bits (columnData._doubleHeap.Values [ArrayIndex + offset])));
            break;
          case DataType.Empty:
            cellValue._valueType = GrapeCity.CalcEngine.ValueType.Empty;
            break;
          // Any other DataType leaves cellValue as the caller passed it.
          default:
            break;
        }
      }
    }

  }
}
