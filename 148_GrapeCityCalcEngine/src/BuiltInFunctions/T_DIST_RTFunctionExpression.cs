using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class T_DIST_RTFunctionExpression : TwoArgumentsFunctionExpression
    {
        public T_DIST_RTFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        /// <summary>
        /// Degrees of freedom are floored, so 2.9 acts as 2; zero or less gives #NUM!.
        /// </summary>
        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
			double t = operand1.GetNumber(context, true);
			double v = Math.Floor(operand2.GetNumber(context, true));
			// An earlier read error is kept; otherwise degrees of freedom of zero or less give #NUM!.
			if (context.Error == CalcError.None && v > 0)
			{
				// The tail is computed for |t|, and a negative t takes the complement; for example
				// a tail of 0.1 becomes 0.9.
				double r = Distribution.TailedStudentTDistribution(Math.Abs(t), v, 1);
				result.SetValue(context, t < 0 ? 1 - r : r);
			}
			else
				context.Error = CalcError.Number;
		}
	}
}
