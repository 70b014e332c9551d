/*
 * Computes a single-criterion average. Each cell of the first range is tested against the parsed
 * criteria. The numbers come from the matching cells themselves, or from the cells at the same
 * positions in the average range. Without an average range, the whole sum and count come from one
 * GetNumber call on the criteria range.
 */
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class AverageIfFunction : NumberFunction
    {
        public AverageIfFunction()
          : base(new[] { "AVERAGEIF" })
          => FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Value) });

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            var range = args.EvaluateAt(context, 0);
            var criteria = args.GetScalarAt(context, 1);
            // A #REF! raised while reading the range or the criteria is cleared and reported as
            // #DIV/0! instead.
            if (context.Error == CalcError.Ref)
            {
                context.ResetError();
                context.Error = CalcError.Div0;
                return 0.0;
            }
            var averageRange = args.EvaluateAt(context, 2);
            // The criteria range must be one area of cell references. Zero areas give #NULL!, and
            // several areas or a non-reference give #VALUE!.
            if (range.AreaCount == 0)
            {
                context.Error = CalcError.Null;
                return 0.0;
            }
            if (range.AreaCount > 1 || range.RefKind != ReferenceKind2.Reference)
            {
                context.Error = CalcError.Value;
                return 0.0;
            }
            context.Sheet.Workbook.ReleaseResult(range);
            var num = 0.0;
            var count = 0;
            ValueConversion.ParseCriteria(range.Context, criteria, out CompareOp compareOp, out object criteriaValue, range.Calc, false);
            if (averageRange == null)
            {
                var calcError = context.Error;
                num = range.GetNumber(ref calcError, compareOp, criteriaValue, out count);
                context.Error = calcError;
            }
            else
            {
                if (averageRange.AreaCount == 0)
                {
                    context.Error = CalcError.Null;
                    return 0.0;
                }
                if (averageRange.AreaCount > 1 || averageRange.RefKind != ReferenceKind2.Reference)
                {
                    context.Error = CalcError.Value;
                    return 0.0;
                }
                var e = CalcError.None;
                var cellReference = averageRange.GetRanges(context.Sheet.Name, ref e).First();
                // The average range keeps only its top-left cell and is resized to the shape of
                // the criteria range. It is clamped to the last sheet row, 1048575, and the last
                // column, 16383. For example, a start column of 3 with a 4-column criteria range
                // ends at column 6.
                cellReference.LastRow = cellReference.Row + range.RowCount;
                if (cellReference.LastRow >= 1048576)
                    cellReference.LastRow = 1048575;
                cellReference.LastColumn = cellReference.Column + range.ColumnCount - 1;
                if (cellReference.LastColumn >= 16384)
                    cellReference.LastColumn = 16383;
                var sumRange = context.Sheet.Workbook.CreateFormula(cellReference, false);
                sumRange.Owner = averageRange.Owner;
                sumRange.Transpose(true);
                range.Reset();
                // The criteria cells are walked in order, and for each match the cell at the same
                // position in the resized range is read. Only number cells count, so text in the
                // average range is ignored.
                while (range.IsNumericValue())
                {
                    if (CriteriaEvaluator.MatchCriteria(range.Context, range.GetValue(), compareOp, criteriaValue, args.Host.Culture))
                    {
                        var cell = sumRange.GetCell(range.Flags, range.Level);
                        if (cell.RawType == ValueKind2.Number)
                        {
                            ++count;
                            num += cell.NumberValue;
                        }
                    }
                }
            }
            // No matching numbers gives #DIV/0!.
            if (count == 0)
            {
                context.Error = CalcError.Div0;
                return 0.0;
            }
            return num / count;
        }
    }
}
