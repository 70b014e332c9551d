/*
 * Implements a spreadsheet Z-test: the first argument is the data set, the second is the value
 * being tested, and an optional third is a known standard deviation. The override hooks exempt
 * only that first argument from single-cell handling and implicit intersection. The evaluation
 * works from the already-evaluated argument values in the context, starting at startIndex. It
 * accumulates a count, a sum and a sum of squares for the data set. From these it returns one
 * minus the normal cumulative distribution of the z statistic.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions;

internal sealed class ZtestFunctionExpression : MultiArgumentsFunctionExpression
{
  public ZtestFunctionExpression(Function function, Expression[] args)
    : base(function, args)
  {
  }

  internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) => expressionIndex != 0;

  internal override bool ShouldWrapBySingleFunction(int expressionIndex) => expressionIndex != 0;

  internal override bool IsAppliedImplicitIntersection(int expressionIndex) => expressionIndex != 0;

  /// <summary>
  /// A reference in the tested value or the supplied deviation forces single-cell re-evaluation.
  /// </summary>
  internal override bool ShouldReevaluateInSingleCell(EvaluationContext context) => this._arguments[1].ContainsReference() || (this._arguments.Length == 3 && this._arguments[2].ContainsReference());

  protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
  {
    Value val = context.GetValue(startIndex);
    // An error in the data set is passed through before any other argument is read.
    if (val._valueType == ValueType.Error)
    {
      context.Error = val._error;
    }
    else
    {
      double number = context.GetValue(startIndex + 1).GetNumber(context, true);
      double num1 = 0.0;
      double num2 = 0.0;
      int valueCount = 0;
      double standardDevPa;
      if (this.ExpressionCount == 3)
      {
        standardDevPa = context.GetValue(startIndex + 2).GetNumber(context, true);
        // A supplied deviation of zero or below gives a Number error and skips the data set
        // entirely.
        if (standardDevPa <= 0.0)
        {
          context.Error = CalcError.Number;
          return;
        }
        // An error raised while reading the second or third argument stops evaluation with that
        // error.
        if (context.Error == CalcError.Unknown)
        {
          AggregateArgumentExtensions.AccumulateValueStatistics(context, val, ref num1, ref num2, ref valueCount, ref GettingNumberOptions.Default);
        }
        else
        {
          return;
        }
      }
      else
      {
        AggregateArgumentExtensions.AccumulateValueStatistics(context, val, ref num1, ref num2, ref valueCount, ref GettingNumberOptions.Default);
        // This is the sample standard deviation. For example, with 1, 2, 3 the count is 3, the sum
        // is 6 and the sum of squares is 14, giving sqrt((42-36)/6) = 1.
        standardDevPa = Math.Sqrt(((double) valueCount * num2 - num1 * num1) / ((double) valueCount * ((double) valueCount - 1.0)));
      }
      if (standardDevPa == 0.0)
      {
        context.Error = CalcError.DivideByZero;
      }
      else
      {
        // With one value or none, the computed deviation is NaN rather than zero, so those cases
        // end here. One value gives DivideByZero and none gives NotAvailable.
        if (valueCount > 1)
        {
          // For example, with data 1, 2, 3 and x = 1, z = (2-1)/(1/sqrt(3)) ≈ 1.732, so the result
          // is about 0.0416.
          result.SetValue(context, 1.0 - Distribution.NormDistCumulative(((num1 / (double) valueCount) - number) / (standardDevPa / Math.Sqrt((double) valueCount))));
          return;
        }
        context.Error = valueCount == 0 ? CalcError.NotAvailable : CalcError.DivideByZero;
      }
    }
  }
}
