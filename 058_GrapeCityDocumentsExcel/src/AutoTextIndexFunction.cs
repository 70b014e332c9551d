/*
 * Returns an index taken from the evaluation context's row or column offset, either as a number or
 * as column-name text.
 */
namespace GrapeCity.Documents.Excel
{
    internal class AutoTextIndexFunction: ElementFunction
    {
        public AutoTextIndexFunction(): base("AutoTextIndex") 
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Logical, 2);
        }

        protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
        {
            var byRow = reader.GetLogicalAt(context, 0);
            var asText = reader.GetLogicalAt(context, 1);
            var index = 0;
            if (byRow)
            {
                // The row position adds the extra row offset to the row offset, while the column
                // position uses the column offset alone.
                index = (context.RowOffset + context.ExtraRowOffset);
            }
            else
            {
                index = context.ColumnOffset;
            }

            CalcValue value;
            value = default(CalcValue);
            if (asText)
            {
                value.TextValue = CellAddressing.ToColumnName(index);
            }
            else
            {
                // Offsets are zero-based, so a column offset of 2 returns 3.
                value.NumberValue = index + 1;
            }

            return value;
        }
    }
}
