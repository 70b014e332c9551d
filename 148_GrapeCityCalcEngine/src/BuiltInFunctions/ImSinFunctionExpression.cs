/*
 * Evaluates IMSIN by reading its one operand as text, treating that text as a complex number and
 * storing the sine as text. All three overrides return false, so the operand is not narrowed to a
 * single cell here.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    sealed class ImSinFunctionExpression : OneArgumentFunctionExpression
    {
        public ImSinFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return false;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
			bool isReference = operand._valueType == ValueType.AdjustableReference || operand._valueType == ValueType.Reference || operand._valueType == ValueType.Reference3D;
			string inumberText = operand.GetOneCellAvailableTextExceptLogical(context);
			if (context.Error == CalcError.None)
			{
				if (isReference && operand._valueType == ValueType.Empty)
					result.SetValue("0");
				else
				{
					// Parsing uses context.Culture, ExcelDateTimeCompatible and Date1904. Text
					// that does not parse sets CalcError.Number; otherwise Complex.Sin's result is
					// formatted through ToString(context).
					if (Complex.TryParse(inumberText, context.Culture, out Complex inumber, context.ExcelDateTimeCompatible, context.Date1904))
						result.SetValue(Complex.Sin(inumber).ToString(context));
					else
						context.Error = CalcError.Number;
				}
			}
        }
	}
}
