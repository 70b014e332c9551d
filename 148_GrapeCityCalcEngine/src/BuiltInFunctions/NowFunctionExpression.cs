/*
 * Supplies NOW as one shared expression. The static constructor looks up the built-in NOW
 * descriptor by name and creates the singleton Instance. Evaluation reads the context's current
 * time; it stores that value as is in Excel-compatible mode and converts it with CalcHelper.ToDate
 * otherwise.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class NowFunctionExpression : SelcalFunctionExpression
    {
        internal static Function NowFunction;
        public static NowFunctionExpression Instance;

        internal NowFunctionExpression(Function function) : base(function)
        {
        }

        static NowFunctionExpression()
        {
            NowFunction = BuiltInDatas.BuiltInFunctions.GetFunction("NOW", true);
            Instance = new NowFunctionExpression(NowFunction);
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            if (context.ExcelDateTimeCompatible)
            {
                result.SetValue(context.Now());
            }
            else
            {
                // In this branch ExcelDateTimeCompatible is false, so ToDate always receives false
                // as its last argument, along with the context's Date1904 setting.
                result.SetValue(CalcHelper.ToDate(context.Now(), context.Date1904, context.ExcelDateTimeCompatible));
            }
        }

        public override int GetHashCode()
        {
            // The hash uses only constants and the NOW id, so all instances hash alike.
            return MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(32) + 12345, (int)BuiltinFunction.NOW);
        }

        internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            isFromCell = false;
            return 22;
        }
    }
}
