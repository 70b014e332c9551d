/*
 * Evaluates DAYS. It truncates both operands to int serials, validates each against the workbook's
 * 1904 setting and compatibility mode, and returns the first minus the second.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class DaysFunctionExpression : TwoArgumentsFunctionExpression
    {
        public DaysFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
            this.RemoveFlags(ExpressionFlags.AutoFormatting);
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            int firstDayNumber = context.CastToInt(operand1.GetNumber(context, true));
            int secondDayNumber = context.CastToInt(operand2.GetNumber(context, true));
            var isExcelDateCompatible = context.ExcelDateTimeCompatible;
            // Either serial failing validation gives #NUM!. Otherwise, for example, DAYS(45010,
            // 45000) gives 10, and reversing the arguments gives −10.
            if (!CalcHelper.IsDateValid(firstDayNumber, context._date1904, isExcelDateCompatible) ||
                !CalcHelper.IsDateValid(secondDayNumber, context._date1904, isExcelDateCompatible))
            {
                context.Error = CalcError.Number;
                return;
            }
            result.SetValue(firstDayNumber - secondDayNumber);
        }
    }
}
