/*
 * Counts sheets. A null argument gives the workbook's sheet count. A reference gives 1, or, when
 * its first range has an end sheet, the number of positions from the start sheet to the end sheet.
 * An empty constant gives the workbook count, and text and logical constants give a Value error.
 * An error constant passes its own error through, and a single-area constant gives NA.
 */
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal class SheetsFunction : NumberFunction
    {
        public SheetsFunction() : base(new string[] { "SHEETS" }) { FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value }); }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase er = args.EvaluateAt(context, 0);
            double result = 0;
            // Null or empty cell or WorkSheet object
            if (context.Error != CalcError.None) return 0;
            if (er == null)
            {
                return context.Sheet.Workbook.Sheets.Count;
            }
            else if (er.RefKind == ReferenceKind2.Reference)
            {
                // Only the first range is examined; without an end sheet the reference covers one
                // sheet, so the count is 1.
                if (er.Ranges.First().HasEndSheet)
                {
                    string sheet1Name = er.Ranges.First().SheetName;
                    string sheet2Name = er.Ranges.First().EndSheetName;
                    // Positions come from GetSheetNumber, so a span from sheet 2 to sheet 4 gives
                    // 4 - 2 + 1 = 3. A name that is not found counts as 0 in this arithmetic, and
                    // the value is returned directly, skipping the check at the end.
                    return SheetFunction.GetSheetNumber(context, sheet2Name) - SheetFunction.GetSheetNumber(context, sheet1Name) + 1;
                }
                else return 1;
            }
            // Logical, Error(the error is returned as it is), Blank
            else if (er.RefKind == ReferenceKind2.Const)
            {
                if (er.HasSingleArea)
                {
                    context.Error = CalcError.NA;
                    return 0;
                }
                switch (er.ValueType)
                {
                    case ValueKind2.Empty:
                        return context.Sheet.Workbook.Sheets.Count;
                    case ValueKind2.Text:
                    case ValueKind2.Logical:
                        context.Error = CalcError.Value;
                        return 0;
                    case ValueKind2.Error:
                        context.Error = er.ErrorValue;
                        return 0;
                }
            }
            // result is never assigned above, so any path reaching here, such as a Number constant
            // or a value that is neither a reference nor a constant, ends as NA.
            if (result <= 0)
            {
                context.Error = CalcError.NA;
                return 0;
            }
            return result;
        }
    }
}
