/*
 * Implements MAKEARRAY on the lambda helper base, building a rows-by-columns array by calling the
 * lambda once per cell with the 1-based row and column numbers.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
	internal sealed class MakeArrayFunctionExpression : LambdaHelperFunctionExpression
	{
		public MakeArrayFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		private protected override void EvaluateCore(EvaluationContext context, int startArgValueIndex, DelegateValue @delegate, Value result, bool rebuild)
		{
			// An empty row or column argument counts as 1, and a value of 0 or below gives
			// #VALUE!.
			int num = (context.GetValue(startArgValueIndex)._valueType != ValueType.Empty) ? context.CastToInt(context.GetValue(startArgValueIndex).GetNumber(context, allowFullRowColumnReferences: true)) : 1;
			if (!(context._calcError != 0))
			{
				int num2 = (context.GetValue(startArgValueIndex + 1)._valueType != ValueType.Empty) ? context.CastToInt(context.GetValue(startArgValueIndex + 1).GetNumber(context, allowFullRowColumnReferences: true)) : 1;
				if (!(context._calcError != 0))
				{
					if (num <= 0 || num2 <= 0)
					{
						context._calcError = CalcError.Value;
						return;
					}
					// The delegate's first two parameters receive the row and column numbers;
					// result serves as the target of each call before it is set to the finished
					// array.
					EvaluatedNameValue evaluatedNameValue = @delegate._parameters[0];
					EvaluatedNameValue evaluatedNameValue2 = @delegate._parameters[1];
					ArrayConstants valuesArray = result.CreateValuesArray(num, num2);
					CellValue[] items = valuesArray._items;
					int num3 = 0;
					// Items are filled row-major through num3: with 2 rows and 3 columns, the call
					// for row 2, column 1 writes index 3.
					for (int i = 1; i <= num; i++)
					{
						for (int j = 1; j <= num2; j++)
						{
							evaluatedNameValue.SetValue((double)i);
							evaluatedNameValue2.SetValue((double)j);
							context.Evaluate(@delegate, result, rebuild);
							// A per-cell error is stored in that item and cleared, so the
							// remaining cells are still computed.
							if (context._calcError != 0)
							{
								items[num3].SetValue(context._calcError);
								context._calcError = CalcError.None;
							}
							else
							{
								result.AssignValue(context, ref items[num3], false, true);
							}
							num3++;
						}
					}
					result.SetValue(valuesArray);
				}
			}
		}
	}
}
