/*
 * Returns the k-th smallest number for SMALL. ComputeSmall collects numbers from the first
 * argument, or from every array element when allValues is true, sorts them and indexes by k
 * truncated to an integer. A value is read in one of three ways. A volatile value is evaluated to
 * one number, a value whose areas FindAreas exposes is walked cell by cell through a cursor, and
 * anything else falls back to GetError and TryGetNumber.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
  // https://support.office.com/ja-jp/article/small-%E9%96%A2%E6%95%B0-17da8222-7c82-42b2-961b-14c45384df07
  // https://msdn.microsoft.com/ja-jp/library/gg278060(v=vs.110).aspx
  // k番目に小さい要素（セル配列から算出し小さい順に並び替えてk番目）を返す関数。
  // k が配列の数値より大きい場合，SMALL は #NUM! エラー値を返す。

  /// <summary>SMALL</summary>
  internal class SmallFunction :
    NumberFunction
  {
    public SmallFunction()
        : base(new string[] { "SMALL" })
    {
      this.FixedArguments = new OperandList(
        new Operand(ArgumentValueFlags.Value),
        new Operand(ArgumentValueFlags.Number)
      );
    }
    protected override double EvaluateNumber(
      EvalContext context,
      ArgumentReader args)
    {
      CalcError error = CalcError.None;
      double result = SmallFunction.ComputeSmall(context, ref error, args.EvaluateFrom(context, 0), args.GetNumberAt(context, 1));
      if (error != CalcError.None)
      {
        context.Error = error;
      }
      return result;

    }

    public static double ComputeSmall(
      EvalContext context,
      ref CalcError error,
      CalcReferenceBase[] values,
      double k,
      bool allValues = false)
    {
      var numbers = new List<double>();

      int count = allValues == true ? values.Length : 1;

      for (int index = 0; index < count; ++index)
      {
        var value = values[index];
        double number;
        if (value == null)
        {
          error = CalcError.Num;
          return 0.0;
        }
        else if (value.IsVolatile)
        {
          // The number is added before the context's error is checked; an error there ends the
          // call.
          number = value.EvaluateNumber(context);
          numbers.Add(number);
          if (context.Error != CalcError.None)
          {
            return 0.0;
          }
        }
        else
        {
          // Only error and number cells are requested. The finally block releases matrix on every
          // exit from the try block, including the early error return.
          var grid = value.FindAreas(AllocationKind.PoolAllocatedItems, out var matrix, new[] { ValueKind2.Error, ValueKind2.Number });
          if (grid != null)
          {
            try
            {
              var cursor = grid.TryGetCursor();
              if (cursor != null)
              {
                // The cursor advances once per cell across the whole rows-by-columns extent, and
                // the first error cell ends the call with that error.
                for (int cellCount = grid.RowExtent * grid.ColumnExtent, cellIndex = 0; cellIndex < cellCount; ++cellIndex)
                {
                  cursor.Advance();
                  CalcValue cell = cursor.Current2;
                  switch (cell.RawType)
                  {
                    case ValueKind2.Empty:
                    case ValueKind2.Text:
                    case ValueKind2.Logical:
                    case ValueKind2.Array:
                      continue;
                    case ValueKind2.Number:
                      numbers.Add(cell.NumberValue);
                      break;
                    case ValueKind2.Error:
                      error = cell.ErrorValue;
                      return 0.0;
                    default:
                      continue;
                  }
                }

                // Moves to the next value once the cursor has read this one. With no grid or no
                // cursor the fallback below reads the value instead.
                continue;
              }
            }
            finally
            {
              matrix?.Release();
            }
          }

          error = value.GetError(true);
          if (error != CalcError.None)
          {
            return 0.0;
          }

          value.Reset();
          while (value.TryGetNumber(out number))
          {
            numbers.Add(number);
          }
        }
      }

      numbers.Sort();

      // A k of zero or less, or one beyond the number count, gives #NUM!. Example: numbers 5, 1, 3
      // with k = 2 sort to 1, 3, 5 and return 3.
      if ((int)k <= 0 || numbers.Count < k)
      {
        error = CalcError.Num;
        return 0.0;
      }

      return numbers[(int)k - 1];
    }
  }
}
