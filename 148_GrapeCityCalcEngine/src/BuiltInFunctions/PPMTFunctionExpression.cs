/*
 * Calls the shared IpmtFunctionExpression.Evaluate with the argument count, which yields ipmt and
 * totalPayment for the same inputs, and stores ipmt minus totalPayment. GetAutoFormatting reports
 * the fixed format code 8, with isFromCell false.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class PPMTFunctionExpression : MultiArgumentsFunctionExpression
    {
        public PPMTFunctionExpression(Function function, Expression[] args)
          : base(function, args) { }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            IpmtFunctionExpression.Evaluate(context, startIndex, _arguments.Length, out double ipmt, out double totalPayment);
            result.SetValue(context, ipmt - totalPayment);
        }

        internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            isFromCell = false;
            return 8;
        }
    }
}
