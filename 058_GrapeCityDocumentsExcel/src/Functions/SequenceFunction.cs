/*
 * Builds an array of rows × columns numbers that rise by step in row-major order from start, and
 * all four operands are built with the value 1. For example, 2 rows, 3 columns, start 10 and step
 * 5 give 10, 15, 20 in the first row and 25, 30, 35 in the second.
 */
namespace GrapeCity.Documents.Excel.Functions
{
    internal class SequenceFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public SequenceFunction()
          : base(new[] { "SEQUENCE" })
        {
            FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Number, 1, false, false), new Operand(ArgumentValueFlags.Number, 1, false, false),
              new Operand(ArgumentValueFlags.Number, 1, false, false), new Operand(ArgumentValueFlags.Number, 1, false, false) });
            IsRangeResult = true;
        }

        public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader args)
        {
            // The row and column counts are truncated toward zero, so 2.9 rows becomes 2.
            var rowCount = (int)args.GetNumberAt(context, 0);
            var columnCount = (int)args.GetNumberAt(context, 1);
            var start = args.GetNumberAt(context, 2);
            var step = args.GetNumberAt(context, 3);
            // Negative counts give #VALUE!, while a zero count gives #CALC! instead of an empty
            // array.
            if (rowCount < 0 || columnCount < 0)
            {
                context.Error = CalcError.Value;
                return null;
            }
            if (rowCount == 0 || columnCount == 0)
            {
                context.Error = CalcError.Calc;
                return null;
            }
            var rows = rowCount;
            var columns = columnCount;
            var matrix = new CellMatrix(rows, columns, new CalcValue(), ArrayOptions.Default, AllocationKind.None);
            for (var row = 0; row < rowCount; ++row)
            {
                for (var column = 0; column < columnCount; ++column)
                    matrix[row, column] = new CalcValue
                    {
                        NumberValue = start + (row * columnCount + column) * step
                    };
            }
            // The matrix is wrapped in a new CalcRange, so the caller receives it as an array
            // result.
            var result = new CalcRange(context.Context, true);
            result.OnArea(matrix);
            return result;
        }
    }
}
