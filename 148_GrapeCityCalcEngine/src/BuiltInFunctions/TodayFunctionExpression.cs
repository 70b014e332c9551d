/*
 * Supplies TODAY as one shared expression. The static constructor looks up the built-in TODAY
 * descriptor by name and creates the singleton Instance. Evaluation reads the context's current
 * date; it stores that value as is in Excel-compatible mode and converts it with CalcHelper.ToDate
 * otherwise.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class TodayFunctionExpression : SelcalFunctionExpression
    {
        internal static Function TodayFunction;
        public static TodayFunctionExpression Instance;

        internal TodayFunctionExpression(Function function) : base(function)
        {
        }

        static TodayFunctionExpression()
        {
            TodayFunction = BuiltInDatas.BuiltInFunctions.GetFunction("TODAY", true);
            Instance = new TodayFunctionExpression(TodayFunction);
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            if (context.ExcelDateTimeCompatible)
            {
                result.SetValue(context.Today());
            }
            else
            {
                // ExcelDateTimeCompatible is false on this branch, so ToDate always gets false as
                // its last argument, plus the context's Date1904 setting.
                result.SetValue(CalcHelper.ToDate(context.Today(), context.Date1904, context.ExcelDateTimeCompatible));
            }
        }

        public override int GetHashCode()
        {
            // The hash is built from constants and the TODAY id only, so all instances hash alike.
            return MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(32) + 12345, (int)BuiltinFunction.TODAY);
        }

        internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            isFromCell = false;
            // This is a fixed format id that does not depend on the cell asked about; NOW answers
            // 22 instead.
            return 14;
        }
    }
}
