/*
 * Computes ROW. With no argument it returns the 1-based row of the cell being calculated;
 * otherwise it returns the 1-based row numbers of the referenced range. The argument is kept as a
 * complete reference, with no single-cell reduction or implicit intersection, so ROW sees the
 * whole range and can choose between one number and a column of numbers. GuessReturnTypeCore
 * predicts that choice before evaluation, and the UpdateArrayDimensions overloads size array
 * formulas for the argument-less form. EvaluateCore and EvaluateRebuild share one routine, and the
 * rebuild path also adjusts the precedent it just recorded, because ROW uses only the position of
 * the range.
 */
using System;
using System.Runtime.CompilerServices;

namespace GrapeCity.CalcEngine.BuiltInFunctions;

// Row([Expression range])
internal sealed class RowFunctionExpression : MultiArgumentsFunctionExpression
{
    /// <summary>
    /// In GuessReturnTypeCore, a defined name whose expression type is at or below this threshold
    /// is predicted as a number.
    /// </summary>
    private const ExpressionTypes LastConstantExpressionType = (ExpressionTypes)5;

    public RowFunctionExpression(Function function, Expression[] args) : base(function, args) { }

    /// <summary>
    /// Returning false here and in the next two overrides keeps the argument a full reference, so
    /// it is never narrowed to one cell.
    /// </summary>
    internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
    {
      return false;
    }

    internal override bool ShouldWrapBySingleFunction(int expressionIndex)
    {
      return false;
    }

    internal override bool IsAppliedImplicitIntersection(int expressionIndex)
    {
      return false;
    }

    /// <summary>
    /// ROW() and a plain cell reference predict Number. Range references, range or intersection
    /// operators, spilled anchors and array constants predict Array.
    /// </summary>
    internal override ExpressionFlags GuessReturnTypeCore()
    {
      if ((_arguments == null) || (_arguments.Length == 0))
      {
        return ExpressionFlags.Number;
      }

      Expression arg = _arguments[0];
      DefinedNameExpression nameExpr;

      switch (arg._exprType)
      {
        // A spillable function always predicts Array. Otherwise the function's guessed return type
        // decides, and a reference or array result from a function is treated as Array.
        case ExpressionTypes.Function:
          {
            FunctionExpression funcExpr = (FunctionExpression)arg;
            if ((funcExpr.Function._flags & ExpressionFlags.Spillable) != 0)
            {
              return ExpressionFlags.Array;
            }

            ExpressionFlags returnType = arg.GuessReturnType();
            switch (returnType)
            {
              case ExpressionFlags.Reference:
                if (arg._exprType != ExpressionTypes.CellReference)
                {
                  return ExpressionFlags.Array;
                }
                else
                {
                  return ExpressionFlags.Number;
                }
              case ExpressionFlags.Array:
              case ExpressionFlags.SpilledArray:
                return ExpressionFlags.Array;
              default:
                return ExpressionFlags.Number;
            }
          }
        // For a sheet-qualified reference the right operand decides: a single cell gives Number, a
        // range gives Array, and a defined name is resolved after the switch.
        case ExpressionTypes.SourceOperator:
          {
            Expression expr = ((BinaryOperatorExpression)arg)._rightExpr;
            switch (expr._exprType)
            {
              case ExpressionTypes.CellReference:
                return ExpressionFlags.Number;
              case ExpressionTypes.RangeReference://Ref3D
                return ExpressionFlags.Array;
              case ExpressionTypes.DefinedName:
                nameExpr = (DefinedNameExpression)expr;
                break;
              default:
                return ExpressionFlags.Number;
            }
          }
          break;
        // A bare defined name is also resolved after the switch.
        case ExpressionTypes.DefinedName:
          nameExpr = (DefinedNameExpression)arg;
          break;
        case ExpressionTypes.IntersectOperator:
        case ExpressionTypes.RangeOperator:
        case ExpressionTypes.SpilledAnchor:
        case ExpressionTypes.ArrayConstants:
        case ExpressionTypes.RangeReference:
          return ExpressionFlags.Array;
        default:
          return ExpressionFlags.Number;
      }

      // An unresolved name, or one whose expression is missing or at most
      // LastConstantExpressionType, falls through to Number.
      IDefinedName name = nameExpr.GetDefinedName();
      if (name != null)
      {
        Expression nameExpression = name.Expression;
        if ((nameExpression != null) && (nameExpression._exprType > LastConstantExpressionType))
        {
          // Inside the name, a cell reference gives Number and a sheet-qualified range or name
          // gives Array. Any other right side under that operator falls through to Number, and
          // every other expression type gives Array.
          switch (nameExpression._exprType)
          {
            case ExpressionTypes.SourceOperator:
              {
                var rExpr = ((BinaryOperatorExpression)nameExpression)._rightExpr;
                switch (rExpr._exprType)
                {
                  case ExpressionTypes.DefinedName:
                  case ExpressionTypes.RangeReference:
                    return ExpressionFlags.Array;
                }
              }
              break;
            case ExpressionTypes.CellReference:
              return ExpressionFlags.Number;
            default:
              return ExpressionFlags.Array;
          }
        }
      }
      return ExpressionFlags.Number;
    }

    /// <summary>
    /// The implicit intersection operator wraps the whole ROW call, not its argument.
    /// </summary>
    internal override Expression AddImplicitIntersectionOperator()
    {
      return new ImplicitIntersectionOperatorExpression(this);
    }

    /// <summary>
    /// The formula is exported as an array only when an argument exists and implicit intersection
    /// applies to it.
    /// </summary>
    internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
    {
      return (ExpressionCount > 0) && Expression.IsAppliedImplicitIntersection(this._arguments[0]);
    }

    /// <summary>
    /// With no argument inside an array formula, the height is raised to at least the array
    /// formula's row count, so each row gets its own row number. All other cases use the base
    /// sizing.
    /// </summary>
    internal override void UpdateArrayDimensions(EvaluationContext context, ref int rowCount, ref int columnCount, Value result)
    {
      if (_arguments == null)
      {
        if (context.IsCalculatingArrayFormula)
        {
          int arrayContextRow = context._arrayRowCount;
          if (rowCount < arrayContextRow)
          {
            rowCount = arrayContextRow;
          }
        }
      }
      else
      {
        base.UpdateArrayDimensions(context, ref rowCount, ref columnCount, result);
      }
    }

    /// <summary>
    /// This overload raises the height in the same way and also lowers the minimum row count to the
    /// array formula's row count.
    /// </summary>
    internal override void UpdateArrayDimensions(EvaluationContext context, ref int rowCount, ref int columnCount, ref int minRowCount, ref int minColumnCount, Value result)
    {
      if (_arguments == null)
      {
        if (context.IsCalculatingArrayFormula)
        {
          int arrayContextRow = context._arrayRowCount;
          if (rowCount < arrayContextRow)
          {
            rowCount = arrayContextRow;
          }

          if (minRowCount > arrayContextRow)
          {
            minRowCount = arrayContextRow;
          }
        }
      }
      else
      {
        base.UpdateArrayDimensions(context, ref rowCount, ref columnCount, ref minRowCount, ref minColumnCount, result);
      }
    }

    internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
    {
      EvaluateCoreInternal(context, result, false);
    }

    internal override void EvaluateRebuild(EvaluationContext context, Value result)
    {
      EvaluateCoreInternal(context, result, true);
    }

    private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
    {
      if (_arguments == null)
      {
        // Example: context row 4 (0-based) at array row offset 2 yields 4 + 2 + 1 = 7.
        result.SetValue((double)(context._contextRow + context._arrayRowOffset + 1));
        return;
      }

      // In rebuild mode the argument records precedents for dependency tracking, and the newest of
      // them is adjusted below.
      if (rebuild)
      {
        _arguments[0].EvaluateRebuild(context, result);

        switch (result._valueType)
        {
          case ValueType.Reference:
          case ValueType.AdjustableReference:
            {
              int lastIndex = context.PrecedentNodeLength - 1;
              if (lastIndex >= 0)
              {
                var Flags = context.PrecedentNodes[lastIndex].Flags;
                // ROW reads no cell data. A precedent with none of the three masked flags is
                // removed by shortening the list, and one that is only Adjustable is marked
                // ReferenceOnly. Any other combination is kept as is.
                switch (Flags & (PrecedentFlags.AffectToDependencies | PrecedentFlags.Adjustable | PrecedentFlags.AnchorCell))
                {
                  case PrecedentFlags.None:
                    context.PrecedentNodeLength = lastIndex;
                    break;
                  case PrecedentFlags.Adjustable:
                    context.MarkPrecedents(lastIndex, PrecedentFlags.ReferenceOnly);
                    break;
                }
              }
            }
            break;
        }
      }
      else
      {
        // allowSpilling is always passed as true here, whatever value the caller received.
        _arguments[0].EvaluateCore(context, result, true);
      }

      if (context.Error == CalcError.None)
      {
        switch (result._valueType)
        {
          // An array of references is mapped item by item to row numbers, in a new array of the
          // same shape.
          case ValueType.ValuesArray:
            {
              ArrayConstants arrayConstants = result.GetValuesArray();
              int rowCount = arrayConstants._rowCount;
              int columnCount = arrayConstants._columnCount;
              var cvArray = result.CreateValuesArray(rowCount, columnCount);

              for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
              {
                for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                {
                  arrayConstants.GetArrayItemRef(rowIndex, columnIndex).GetReference(out _, out int row1, out int column1, out int row2, out int column2);
                  // A single-row item yields its row + 1, and a negative row is read as the first
                  // row.
                  if (row1 == row2)
                  {
                    cvArray.GetArrayItemRef(rowIndex, columnIndex).SetValue((double)(row1 < 0 ? 1 : (row1 + 1)));
                  }
                  else
                  {
                    // A multi-row item yields the row at the current array row offset, or #N/A
                    // when the offset lies past the item's last row. For rows 4..9 and offset 2
                    // the value is 4 + 2 + 1 = 7.
                    if (context._arrayRowOffset <= (row2 - row1))
                    {
                      cvArray.GetArrayItemRef(rowIndex, columnIndex).SetValue((double)(row1 < 0 ? (context._arrayRowOffset + 1) : (row1 + context._arrayRowOffset + 1)));
                    }
                    else
                    {
                      cvArray.GetArrayItemRef(rowIndex, columnIndex).SetValue(CalcError.NotAvailable);
                    }
                  }
                }
              }

              result.SetValue(cvArray);
            }
            return;
          case ValueType.Reference:
          case ValueType.AdjustableReference:
            {
              int rowCount = result.GetRowCount(context);

              // In array and single-cell formulas, a multi-row reference becomes a one-column
              // array of consecutive row numbers. For rows 2..4 (0-based) that is {3;4;5}, and a
              // negative start row counts from 1.
              if (context.IsCalculatingArrayFormula || context._isCalculatingSingleCellFormula)
              {
                if (rowCount != 1)
                {
                  var cvArray = result.CreateValuesArray(rowCount, 1);
                  CellValue[] cvs = cvArray.GetArrayItems();

                  if (result._row < 0)
                  {
                    for (int i = 0; i < rowCount; i++)
                    {
                      cvs[i].SetValue((double)(i + 1));
                    }
                  }
                  else
                  {
                    int tmp = result._row + 1;
                    for (int i = 0; i < rowCount; i++)
                    {
                      cvs[i].SetValue((double)(tmp + i));
                    }
                  }

                  result.SetValue(cvArray);
                  return;
                }
              }
              // Otherwise a single-row reference gives its row + 1. For a taller range the array
              // row offset picks the row, and an offset past the last row sets #N/A.
              if (rowCount == 1)
              {
                result.SetValue((double)(result._row < 0 ? 1 : result._row + 1));
              }
              else
              {
                if (context._arrayRowOffset + 1 <= rowCount)
                {
                  result.SetValue((double)(result._row < 0 ? context._arrayRowOffset + 1 : result._row + context._arrayRowOffset + 1));
                }
                else
                {
                  context.Error = CalcError.NotAvailable;
                }
              }
            }
            return;
          case ValueType.Reference3D:
            // 3D references give a result only when they cover a single sheet.
            {
              if (result.Start3DReferenceIndex != result.End3DReferenceIndex)
              {
                context.Error = CalcError.Value;
              }
              else
              {
                // Only the first range is read. In array and single-cell formulas its height Row2
                // - Row + 1 sizes the result array; other formulas get just the first row number.
                RangeReference rangeReference = result._rangeReferences[0];
                int row = rangeReference.Row;

                if (context.IsCalculatingArrayFormula || context._isCalculatingSingleCellFormula)
                {
                  int rowCount = rangeReference.Row2 - row + 1;
                  var cvArray = result.CreateValuesArray(rowCount, 1);
                  CellValue[] cvs = cvArray.GetArrayItems();

                  if (row < 0)
                  {
                    row = 1;
                  }
                  else
                  {
                    row = row + 1;
                  }

                  for (int i = 0; i < rowCount; i++)
                  {
                    cvs[i].SetValue((double)(row + i));
                  }

                  result.SetValue(cvArray);
                }
                else
                {
                  result.SetValue((double)(row < 0 ? 1 : row + 1));
                }
              }
            }
            return;
        }

        // Any other value type, such as a plain number or text, sets #REF!.
        context.Error = CalcError.Reference;
      }
    }
}
