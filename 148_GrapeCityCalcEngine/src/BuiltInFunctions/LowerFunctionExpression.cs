/*
 * Implements LOWER: the operand is read out of any reference or array, rich value objects give
 * #VALUE!, and the text is lower-cased using the context's culture.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
	internal sealed class LowerFunctionExpression : OneArgumentFunctionExpression
	{
		public LowerFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
		{
			operand.ReadValueFromNonPrimitive(context);
			if (operand._valueType == ValueType.Object && operand._obj is IRichValue)
			{
				context.Error = CalcError.Value;
				return;
			}
			string text = operand.GetText(context, allowFullRowColumnReferences: true);
			if (context.Error == CalcError.None)
			{
				result.SetValue(context, text.ToLower(context.Culture));
			}
		}
	}
}
