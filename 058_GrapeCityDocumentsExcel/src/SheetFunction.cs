/*
 * Returns the 1-based position of a sheet in the workbook. When the argument evaluates to null,
 * the current sheet is used. A reference uses the sheet named by its first resolved range. A
 * number or text constant is treated as a sheet name and looked up through GetSheetNumber. A
 * lookup that finds no sheet gives 0, which the final check turns into NA. The static
 * GetSheetNumber helper is also used by SheetsFunction.
 */
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal class SheetFunction : NumberFunction
    {
        public SheetFunction() : base(new string[] { "SHEET" }) { FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value }); }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase er = args.EvaluateAt(context, 0);
            double result = 0;
            // Null or empty cell or WorkSheet object
            if (context.Error != CalcError.None) return 0;
            if (er == null)
            {
                // IndexOf is zero-based, so the first sheet gives 0 + 1 = 1.
                return context.Sheet.Workbook.Sheets.IndexOf(context.Sheet) + 1;
            }
            else if (er.RefKind == ReferenceKind2.Reference)
            {
                CalcError e = CalcError.None;
                string sheetName = er.GetRanges(context.Sheet.Name, ref e).First().SheetName;
                if (e != CalcError.None)
                {
                    context.Error = e;
                    return 0;
                }
                result = GetSheetNumber(context, sheetName);
            }
            // Logical, Error(the error is returned as it is), Blank
            else if (er.HasSingleArea)
            {
                context.Error = CalcError.NA;
                return 0;
            }
            else
            {
                switch (er.ValueType)
                {
                    case ValueKind2.Number:
                        // A number is formatted as text with the host culture and used as a sheet
                        // name, so 2 looks for a sheet named "2", not for the second sheet.
                        result = GetSheetNumber(context, ValueConversion.NumberToText(er.NumberValue, args.Host.Culture));
                        break;
                    case ValueKind2.Text:
                        result = GetSheetNumber(context, er.TextValue);
                        break;
                    case ValueKind2.Error:
                        context.Error = er.ErrorValue;
                        return 0;
                }
            }
            // A missing sheet gives 0, and kinds the switch does not handle, such as a logical
            // constant, leave result at 0; both end as NA.
            if (result <= 0)
            {
                context.Error = CalcError.NA;
                return 0;
            }
            return result;
        }

        /// <summary>
        /// Looks a sheet up by name in the current workbook and returns its 1-based index, or 0
        /// when the indexer returns null. Callers treat 0 as not found.
        /// </summary>
        public static double GetSheetNumber(EvalContext context, string sheetName)
        {
            var wb = context.Sheet.Workbook;
            var sheet = wb.Sheets[sheetName];
            if (sheet == null) return 0;
            else return wb.Sheets.IndexOf(sheet) + 1;
        }
    }
}
