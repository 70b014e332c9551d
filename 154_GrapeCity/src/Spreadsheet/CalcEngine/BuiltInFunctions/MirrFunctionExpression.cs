/*
 * Computes a modified internal rate of return from a range or array of cash flows, a finance rate
 * and a reinvestment rate. Both evaluation entry points call one worker, which evaluates the three
 * arguments (by rebuild or by normal evaluation) and collects the cash flows in order into a list,
 * counting non-negative and negative entries. Cell ranges are walked block by block through a
 * column jumper, and a second helper converts each typed block to doubles; arrays are read item by
 * item. Errors travel through context.Error, and the single-cell evaluation flag taken at the
 * start is restored on every exit.
 */
using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
  internal sealed class MirrFunctionExpression : ThreeArgumentsFunctionExpression
  {
    public MirrFunctionExpression(Function function, Expression[] args)
      : base(function, args)
    {
    }

    /// <summary>
    /// allowSpilling is not passed on; the worker itself asks the first argument for its full,
    /// unspilled-restricted value.
    /// </summary>
    internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
    {
      EvaluateCoreInternal(context, result, false);
    }

    internal override void EvaluateRebuild(EvaluationContext context, Value result)
    {
      EvaluateCoreInternal(context, result, true);
    }

    /// <summary>
    /// The cash-flow argument (index 0) is never wrapped, because the worker consumes it as a whole
    /// range or array; the two rate arguments are wrapped only when their own expressions apply
    /// implicit intersection. Any index above 1 maps to the third argument.
    /// </summary>
    internal override bool ShouldWrapBySingleFunction(int expressionIndex)
    {
      switch (expressionIndex)
      {
        case 0:
          return false;
        case 1:
          return IsAppliedImplicitIntersection(SecondArgument);
        default:
          return IsAppliedImplicitIntersection(ThirdArgument);
      }
    }

    /// <summary>
    /// Uses the same index mapping as ShouldWrapBySingleFunction, so the two answers stay
    /// consistent for each argument.
    /// </summary>
    internal override bool IsAppliedImplicitIntersection(int expressionIndex)
    {
      switch (expressionIndex)
      {
        case 0:
          return false;
        case 1:
          return IsAppliedImplicitIntersection(SecondArgument);
        default:
          return IsAppliedImplicitIntersection(ThirdArgument);
      }
    }

    /// <summary>
    /// The first argument is evaluated into result itself, which is read as the source of cash
    /// flows and later overwritten with the rate. pos and neg count the collected values by sign.
    /// pow accumulates discounted non-negative flows, and npow accumulates discounted negative
    /// flows.
    /// </summary>
    private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
    {
      // Holds the previous single-cell flag so that each return path can put it back.
      var isCalculatingSingleCellFormulaApplied = context.RequestSingleCellEvaluating();
      List<double> list = new List<double>();
      int pos = 0, neg = 0;
      double pow = 0, npow = 0;

      if (rebuild)
        FirstArgument.EvaluateRebuild(context, result);
      else
        FirstArgument.EvaluateCore(context, result, true);

      if (result.IsError)
      {
        // An error in the cash-flow argument becomes the function's error before the rates are
        // even evaluated.
        context.Error = result.Error;
        context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormulaApplied;
        return;
      }

      // One scratch value is reused for both rates: the finance rate is read out as a number
      // before the third argument overwrites it.
      var v2 = context.AllocValue();
      if (rebuild)
        SecondArgument.EvaluateRebuild(context, v2);
      else
        SecondArgument.EvaluateCore(context, v2, true);

      double frate = v2.GetNumber(context, true);

      if (rebuild)
        ThirdArgument.EvaluateRebuild(context, v2);
      else
        ThirdArgument.EvaluateCore(context, v2, true);

      double srate = v2.GetNumber(context, true);
      // Released once both rates are read; v2 is not touched afterwards.
      context.DeallocValue();

      double n1;
      double n2;

      switch (result._valueType)
      {
        case ValueType.Cell:
        case ValueType.MultiCell:
        {
          // A single rectangle. The boolean result is not checked here; an error the helper stores
          // in context.Error is caught by the check after the switch.
          var rr = result.GetAccessibleReference(context);
          AddElementtoList(list, ref pos, ref neg, context, (WorksheetBase) (result.ReferenceSource ?? context._contextRefSource), rr.Row, rr.Column, rr.Row2,
            rr.Column2);
          break;
        }
        case ValueType.MultiReferences:
        {
          // The sheet is resolved once and shared by every rectangle in the union.
          var sheet = (WorksheetBase) (result.ReferenceSource ?? context._contextRefSource);

          for (int refIndex = 0, refCount = result.ReferenceCount; refIndex < refCount; refIndex++)
          {
            var rr = result.GetAccessibleMultiReference(context, refIndex);
            if (AddElementtoList(list, ref pos, ref neg, context, sheet, rr.Row, rr.Column, rr.Row2, rr.Column2))
            {
              context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormulaApplied;
              return;
            }
          }

          break;
        }
        case ValueType.References3D:
        {
          // The start and end indices are inclusive, so a 3D reference over three sheets runs the
          // loop three times, once per sheet.
          for (int refIndex = result.Start3DReferenceIndex, endIndex = result.End3DReferenceIndex; refIndex <= endIndex; refIndex++)
          {
            var sheet = (WorksheetBase) context.GetReferenceSource(refIndex);
            var rr = result.GetAccessibleReference3D(context, sheet);
            if (AddElementtoList(list, ref pos, ref neg, context, sheet, rr.Row, rr.Column, rr.Row2, rr.Column2))
            {
              context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormulaApplied;
              return;
            }
          }

          break;
        }
        case ValueType.ValuesArray:
        {
          var array = result.GetValuesArray();
          var items = array.GetArrayItems();

          for (int i = 0, count = array.Length; i < count; i++)
          {
            // Error items do not stop the loop; the last one seen stays in context.Error and is
            // acted on after the switch. Items that are neither numbers nor errors add nothing and
            // leave the counters unchanged.
            switch (items[i]._valueType)
            {
              case ValueType.Number:
                list.Add(items[i]._number);
                if (items[i]._number >= 0)
                  pos += 1;
                else
                  neg += 1;
                break;
              case ValueType.Error:
                context.Error = items[i]._error;
                break;
              default:
                continue;
            }
          }

          break;
        }
        // A plain number instead of a range or array gives #VALUE!, and any other argument type
        // gives #N/A.
        case ValueType.Number:
          context.Error = CalcError.Value;
          context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormulaApplied;
          return;
        default:
          context.Error = CalcError.NA;
          context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormulaApplied;
          return;
      }

      if (context.Error != CalcError.None)
      {
        context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormulaApplied;
        return;
      }

      // n2 always equals list.Count, because every added value increments exactly one of pos or
      // neg.
      n1 = (double) srate + 1;
      n2 = (double) (neg + pos);

      // Exponents start at 0, so the first flow is undiscounted. Positive flows are discounted at
      // the reinvestment rate and negative flows at the finance rate. For example, with flows
      // -100, 60, 60 and both rates 0.1, this gives npow = -100 and pow = 60/1.1 + 60/1.21 ≈
      // 104.13.
      for (int j = 0; j < n2; j++)
      {
        double tmp = list[j];
        if (tmp >= 0)
          pow += (tmp / MathOptimizer.Pow(n1, j));
        else
          npow += (tmp / MathOptimizer.Pow(1 + (double) frate, j));
      }

      // npow is 0 when there are no negative flows, and pow is 0 when no flow is positive; zeros
      // count as positive but add nothing. Continuing the example: -104.13 * 1.1^3 / (-100 * 1.1)
      // ≈ 1.26, and 1.26^(1/2) - 1 ≈ 0.1225.
      if (npow == 0 || pow == 0 || srate <= -1)
        context.Error = CalcError.Value;
      else
        result.SetValue(context, (System.Math.Pow((-pow) * System.Math.Pow(n1, n2) / (npow * n1), (1 / (n2 - 1)))) - 1);

      context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormulaApplied;
    }

    /// <summary>
    /// Walks the non-empty columns of one rectangle and, within each column, its typed data blocks.
    /// It returns true to make the caller stop, either on an error cell or when the typed helper
    /// aborts. Blocks of any type outside the accepted set are skipped silently.
    /// </summary>
    private static bool AddElementtoList(List<double> list, ref int pos, ref int neg, EvaluationContext context, WorksheetBase worksheet, int row, int column, int row2, int column2)
    {
      var jumper = new ColumnDataJumper();
      for (var columnData = jumper.Init(worksheet, column, column2, row, row2, false, true); columnData != null; columnData = jumper.MoveNextNonEmptyColumn())
      {
        for (; jumper.MoveNextBlock(); )
        {
          if (jumper.DataType == ColumnData.DataType.Error)
          {
            // Error cells keep their error code in the byte heap at the block's array index.
            context.Error = (CalcError) columnData._byteHeap.Values[jumper.ArrayIndex];
            // Interned strings held for data binding are released before an early return.
            if (jumper._isUsedDataBinding)
              jumper.ColumnData.ReleaseInternedStrings();
            return true;
          }

          if (jumper.DataType >= ColumnData.DataType.SByte && jumper.DataType <= ColumnData.DataType.Double ||
              jumper.DataType == ColumnData.DataType.Formula || jumper.DataType == ColumnData.DataType.TimeSpan)
          {
            if (AddElementtoList(context, ref jumper, list, ref neg, ref pos) == true)
            {
              if (jumper._isUsedDataBinding)
                jumper.ColumnData.ReleaseInternedStrings();
              return true;
            }
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Reads one block of Length entries starting at ArrayIndex, converting each entry to a double
    /// with the heap and conversion its block type needs. Every case adds the first entry before
    /// its loop, so each entry from i to end - 1 is added exactly once. It returns true only to
    /// abort: on a formula error, on cancellation, or on a circular reference met while an error is
    /// already recorded.
    /// </summary>
    private static bool AddElementtoList(EvaluationContext context, ref ColumnDataJumper jumper, List<double> list, ref int neg, ref int pos)
    {
      var columnData = jumper.ColumnData;
      var entries = columnData._dataBlock.Values;
      var i = jumper.ArrayIndex;
      var end = i + jumper.Length;
      // The block's storage type comes from its entry in the data-block table, not from the
      // jumper.
      var type = entries[jumper.EntryIndex].DataType;

      switch (type)
      {
        case ColumnData.DataType.SByte:
        {
          var values = columnData._byteHeap.Values;
          var el = (sbyte) values[i];
          list.Add(el);
          if (el >= 0)
            pos = pos + 1;
          else
            neg = neg + 1;
          i++;
          for (; i < end; i++)
          {
            el = (sbyte) values[i];
            list.Add(el);
            if (el >= 0)
              pos = pos + 1;
            else
              neg = neg + 1;
          }

          break;
        }
        case ColumnData.DataType.Byte:
        {
          var values = columnData._byteHeap.Values;
          list.Add(values[i]);
          if (values[i] >= 0)
            pos = pos + 1;
          else
            neg = neg + 1;
          i++;
          for (; i < end; i++)
          {
            list.Add(values[i]);
            if (values[i] >= 0)
              pos = pos + 1;
            else
              neg = neg + 1;
          }

          break;
        }
        case ColumnData.DataType.Int16:
        {
          var values = columnData._shortHeap.Values;
          list.Add(values[i]);
          if (values[i] >= 0)
            pos = pos + 1;
          else
            neg = neg + 1;
          i++;
          for (; i < end; i++)
          {
            list.Add(values[i]);
            if (values[i] >= 0)
              pos = pos + 1;
            else
              neg = neg + 1;
          }

          break;
        }
        // Unsigned values share the signed heap; the cast reinterprets the bits, so a stored short
        // of -1 is read as 65535.
        case ColumnData.DataType.UInt16:
        {
          var values = columnData._shortHeap.Values;
          var el = (ushort) values[i];
          list.Add(el);
          if (el >= 0)
            pos = pos + 1;
          else
            neg = neg + 1;
          i++;
          for (; i < end; i++)
          {
            el = (ushort) values[i];
            list.Add(el);
            if (el >= 0)
              pos = pos + 1;
            else
              neg = neg + 1;
          }

          break;
        }
        case ColumnData.DataType.Int32:
        {
          var values = columnData._intHeap.Values;
          list.Add(values[i]);
          if (values[i] >= 0)
            pos = pos + 1;
          else
            neg = neg + 1;
          i++;
          for (; i < end; i++)
          {
            list.Add(values[i]);
            if (values[i] >= 0)
              pos = pos + 1;
            else
              neg = neg + 1;
          }

          break;
        }
        case ColumnData.DataType.UInt32:
        {
          var values = columnData._intHeap.Values;
          var el = (uint) values[i];
          list.Add(el);
          if (el >= 0)
            pos = pos + 1;
          else
            neg = neg + 1;
          i++;
          for (; i < end; i++)
          {
            el = (uint) values[i];
            list.Add(el);
            if (el >= 0)
              pos = pos + 1;
            else
              neg = neg + 1;
          }

          break;
        }
        case ColumnData.DataType.Int64:
        {
          var values = jumper.GetInt64Array();
          list.Add(values[i]);
          if (values[i] >= 0)
            pos = pos + 1;
          else
            neg = neg + 1;
          i++;
          for (; i < end; i++)
          {
            list.Add(values[i]);
            if (values[i] >= 0)
              pos = pos + 1;
            else
              neg = neg + 1;
          }

          break;
        }
        case ColumnData.DataType.UInt64:
        {
          var values = jumper.GetUInt64Array();
          var el = values[i];
          list.Add(el);
          if (el >= 0)
            pos = pos + 1;
          else
            neg = neg + 1;
          i++;
          for (; i < end; i++)
          {
            el = values[i];
            list.Add(el);
            if (el >= 0)
              pos = pos + 1;
            else
              neg = neg + 1;
          }

          break;
        }
        case ColumnData.DataType.Single:
        {
          var values = jumper.GetFloatArray();
          list.Add(values[i]);
          if (values[i] >= 0)
            pos = pos + 1;
          else
            neg = neg + 1;
          i++;
          for (; i < end; i++)
          {
            list.Add(values[i]);
            if (values[i] >= 0)
              pos = pos + 1;
            else
              neg = neg + 1;
          }

          break;
        }
        case ColumnData.DataType.Double:
        {
          var values = columnData._doubleHeap.Values;
          list.Add(values[i]);
          if (values[i] >= 0)
            pos = pos + 1;
          else
            neg = neg + 1;
          i++;
          for (; i < end; i++)
          {
            list.Add(values[i]);
            if (values[i] >= 0)
              pos = pos + 1;
            else
              neg = neg + 1;
          }

          break;
        }
        case ColumnData.DataType.Decimal:
        {
          var values = columnData._decimalHeap.Values;
          // Decimal values are narrowed to double, which can lose precision beyond about 15 to 17
          // significant digits.
          var el = (double) (decimal) values[i];
          list.Add(el);
          if (el >= 0)
            pos = pos + 1;
          else
            neg = neg + 1;
          i++;
          for (; i < end; i++)
          {
            el = (double) (decimal) values[i];
            list.Add(el);
            if (el >= 0)
              pos = pos + 1;
            else
              neg = neg + 1;
          }

          break;
        }
        // Dates are stored as DateTime binary longs and turned into serial numbers. The serial
        // number depends on the workbook's 1904 date system flag and its Excel-compatibility
        // setting, which are read once per block.
        case ColumnData.DataType.DateTime:
        {
          var excelDateTimeCompatible = context.ExcelDateTimeCompatible;
          var db = context.Date1904;
          var values = jumper.GetInt64Array();
          double el = CalcHelper.ToNumber(System.DateTime.FromBinary(values[i]), db, excelDateTimeCompatible);
          list.Add(el);
          if (el >= 0)
            pos = pos + 1;
          else
            neg = neg + 1;
          i++;
          for (; i < end; i++)
          {
            el = CalcHelper.ToNumber(System.DateTime.FromBinary(values[i]), db, excelDateTimeCompatible);
            list.Add(el);
            if (el >= 0)
              pos = pos + 1;
            else
              neg = neg + 1;
          }

          break;
        }
        case ColumnData.DataType.Formula:
        {
          var spreadContext = (SpreadEvaluationContext) context;
          var values = columnData._formulaDataHeap.Values;
          // The row index advances with the array index, so each formula is calculated against its
          // own row.
          int index = jumper.RowIndex;
          for (; i < end; i++)
          {
            ref var formula = ref values[i];

            // Each formula is calculated on demand before its value is read, so a flow that
            // depends on another uncalculated cell still yields its current result.
            switch (formula.EnsureCalculated(spreadContext, columnData, index++))
            {
              case FormulaData.CalculateResult.CircularReference:
                // While circular references are being detected, an already recorded calculation
                // error aborts the scan. Otherwise the cycle is only flagged and the cell's
                // present value is still read.
                if (context._detectingCircularReferences)
                {
                  if (context._calcError != default)
                    return true;
                  context._circularDetected = true;
                }
                break;
              case FormulaData.CalculateResult.CancelRequested:
                return true;
              case FormulaData.CalculateResult.OK:
                // The heap array is fetched again after a successful calculation, so the value
                // read below comes from the heap's current storage.
                values = columnData._formulaDataHeap.Values;
                break;
            }

            // Only number and error results matter here; results of other types add nothing.
            switch (values[i]._valueType)
            {
              case FormulaData.ValueType.Number:
                list.Add(values[i].Value);
                if (values[i].Value >= 0)
                  pos = pos + 1;
                else
                  neg = neg + 1;
                break;
              case FormulaData.ValueType.Error:
                context.Error = values[i].Error;
                return true;
            }
          }

          break;
        }
        case ColumnData.DataType.TimeSpan:
        {
          var values = jumper.GetInt64Array();
          // Durations stored as longs are converted to their numeric time form before the sign
          // test.
          double el = SpreadsheetHelper.ToTimeSpanNumber(values[i]);
          list.Add(el);
          if (el >= 0)
            pos = pos + 1;
          else
            neg = neg + 1;
          i++;
          for (; i < end; i++)
          {
            el = SpreadsheetHelper.ToTimeSpanNumber(values[i]);
            list.Add(el);
            if (el >= 0)
              pos = pos + 1;
            else
              neg = neg + 1;
          }

          break;
        }
      }

      return false;
    }

    /// <summary>
    /// Reports the same fixed format code for every cell and never takes its format from a source
    /// cell.
    /// </summary>
    internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
    {
      isFromCell = false;
      return 9;
    }
  }
}
