/*
 * Evaluates one argument and requires it to be a cell reference with at least one area. It
 * resolves the reference to ranges relative to the current sheet, then reports whether the cell at
 * the first range's Row and Column holds a formula. A non-reference gives a Value error, an empty
 * reference a Null error, and an error from resolving the ranges is passed through unchanged.
 */
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Returns TRUE if the cell at the specified reference contains a formula
    /// </summary>
    internal class IsFormulaFunction : LogicalFunction
    {
        public IsFormulaFunction() : base(new string[] { "ISFORMULA" }) { FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value }); }

        public override bool EvaluateLogical(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase er = args.EvaluateAt(context, 0);
            // Constants and other non-reference results are rejected, since there is no cell to
            // inspect.
            if (er.RefKind != ReferenceKind2.Reference)
            {
                context.Error = CalcError.Value;
                return false;
            }
            // #NULL
            if (er.AreaCount == 0)
            {
                context.Error = CalcError.Null;
                return false;
            }

            CalcError e = CalcError.None;
            var ranges = er.GetRanges(context.Sheet.Name, ref e);
            if (e != CalcError.None)
            {
                context.Error = e;
                return false;
            }
            // Only the first range is used, so for a multi-area reference the later areas do not
            // affect the result.
            var address = ranges.First();

            // The sheet is looked up by the range's own sheet name, so a reference to another
            // sheet is checked in that sheet rather than the current one.
            var sheet = context.Sheet.Workbook.Sheets[address.SheetName];
            return sheet.GetValueType(address.Row, address.Column) == ValueTypeFlags.Formula;
        }
    }
}
