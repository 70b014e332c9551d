/*
 * Returns the most frequent number among the arguments for MODE and MODE.SNGL. EvaluateNumber
 * rejects missing arguments, evaluates every argument and passes them to ComputeMode. ComputeMode
 * first gathers numbers into one list and then counts repeats pairwise. The argument shapes are
 * handled differently: single-area references skip text and stop on an error cell, single-area
 * constants stop on any non-number with #N/A, and other arguments must be numbers or give #VALUE!.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Functions
{
  // https://support.office.com/ja-jp/article/mode-sngl-%E3%81%AE%E6%A9%9F%E8%83%BD-147a5ba4-58b3-4a35-8e69-99fbf9e2d156
  // https://msdn.microsoft.com/en-us/library/8x85bezd(v=vs.110).aspx
  // The data area consists of 1-255 numbers, logical values, text, numeric
  // values as text, or references. The argument can be a number, or a name,
  // range or cell reference.
  // empty cell in data area is not included in the calculation.
  // cell that contain text is not recognized.
  /// <summary>MODE</summary>
  internal class ModeFunction :
    NumberFunction
  {

    public ModeFunction()
        : base(new string[] { "MODE", "MODE.SNGL" })
    {


      this.VariableArguments = new OperandList(
        ArgumentValueFlags.Value
      );
      this.IsRangeResult = true;
    }

    protected override double EvaluateNumber(
      EvalContext context,
      ArgumentReader args)
    {
      CalcError error = CalcError.None;
      if (FunctionHelpers.ContainsMissingArgument(args))
      { context.Error = CalcError.Value; return 0.0; }
      var values = args.EvaluateFrom(context, 0);
      var result = ModeFunction.ComputeMode(ref error, values);
      if (error != CalcError.None)
      { context.Error = error; }
      return result;
    }
    public static double ComputeMode(
      ref CalcError error,
      CalcReferenceBase[] values)
    {
      if (values == null)
      { error = CalcError.Value; return 0.0; }

      double mode = 0;
      int maxCount = 0;
      List<double> numbers = new List<double>();

      for (int index = 0; index < values.Length; index++)
      {
        CalcReferenceBase item = values[index];
        // Cell references skip non-number cells such as text or logicals without comment, but the
        // first error cell ends the call with that error.
        if (item.HasSingleArea && item.RefKind == ReferenceKind2.Reference)
        {
          item.Reset();
          while (item.IsNumericValue())
          {
            CalcValue cell = item.GetValue();
            if (cell.RawType == ValueKind2.Number)
            {
              numbers.Add(cell.NumberValue);
            }
            else if (cell.RawType == ValueKind2.Error)
            {
              error = cell.ErrorValue;
              return 0.0;
            }
          }
        }
        else if (item.HasSingleArea && item.RefKind == ReferenceKind2.Const)
        {
          item.Reset();
          while (item.IsNumericValue())
          {
            CalcValue cell = item.GetValue();
            if (cell.RawType == ValueKind2.Number)
            {
              numbers.Add(cell.NumberValue);
            }
            else
            {
              // In an array constant any value that is not a number, text included, makes the
              // result #N/A.
              error = CalcError.NA;
              return 0.0;
            }
          }
        }
        else
        {
          double number;
          if (item.ValueCategory == ValueKind2.Number)
          { number = item.NumberValue; }
          else
          { error = CalcError.Value; return 0.0; }
          numbers.Add(number);
        }
      }

      // For each position, counts how many other positions hold an equal value, so the work grows
      // with the square of the list size. Only a strictly larger count replaces the mode, so on a
      // tie the value seen first wins: for 3, 1, 3, 1 both values count 1 and 3 is returned.
      for (int current = 0; current < numbers.Count; ++current)
      {
        int occurrences = 0;
        for (int other = 0; other < numbers.Count; ++other)
        {
          if (current != other && numbers[current] == numbers[other])
          { occurrences++; }
        }
        if (occurrences > maxCount)
        {
          maxCount = occurrences;
          mode = numbers[current];
        }
      }

      // A maxCount of zero means no value repeats, which includes a list of one number or none;
      // MODE reports that as #N/A.
      if (maxCount == 0)
      { error = CalcError.NA; return 0.0; }

      return mode;
    }
  }
}
