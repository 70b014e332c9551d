/*
 * Implements LET, whose arguments alternate between a name and the value bound to it and end in a
 * calculation evaluated with those names in scope. Evaluation pushes each bound value onto the
 * context under its name before evaluating the next pair, so later values and the final
 * calculation can refer to earlier names; all the names are popped afterwards. The remaining
 * overrides direct implicit intersection, array export and return-type guessing to the final
 * calculation, or to the value bound to the name when that calculation is a bare name.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
	internal class LetFunctionExpression : MultiArgumentsFunctionExpression
	{
		internal sealed class LetFunction : XlfnFunction
		{
			public LetFunction()
				: base(BuiltinFunction.LET, "LET", 3, 253, ExpressionFlags.IsSingleCellFormula | ExpressionFlags.Spillable | ExpressionFlags.EvaluatedNameValue | ExpressionFlags.Variant)
			{
				_settings = FunctionSettings.OddArguments;
			}

			/// <summary>
			/// Even indexes are names, except the last one: with 5 arguments, indexes 0 and 2 are
			/// names and index 4 is the calculation.
			/// </summary>
			internal override bool IsInputName(int argIndex, int argCount)
			{
				if ((argIndex & 1) == 0)
				{
					return argIndex != argCount - 1;
				}
				return false;
			}

			private protected override ArgumentType GetArgumentTypeCore(int argIndex, int argCount)
			{
				// An odd argument count ends in the calculation; with an even count the last
				// argument has an odd index and is typed as a value.
				if (argIndex == argCount - 1 && (argCount & 1) != 0)
				{
					return ArgumentType.Calculation;
				}
				if ((argIndex & 1) != 0)
				{
					return ArgumentType.VariableCalculation;
				}
				return ArgumentType.Variable;
			}

			protected internal sealed override bool CanReturnDelegate()
			{
				return true;
			}
		}

		internal const int HASH_COUNT = 8;

		public LetFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
			// The expression's value type is taken from its final calculation, not from the
			// function.
			_exprFlags &= ~ExpressionFlags.ValueTypeMask;
			if (args != null)
			{
				_exprFlags |= args[args.Length - 1]._exprFlags & ExpressionFlags.ValueTypeMask;
			}
		}

		internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex)
		{
			// Names and the final calculation, which sit at even indexes in an odd-length list,
			// are always evaluated as array formulas.
			return (expressionIndex & 1) == 0;
		}

		internal override Expression AddImplicitIntersectionOperatorIfNeeded(FormulaEngine engine)
		{
			// The final calculation is processed separately. The node is cloned before
			// SetExpression, so that an unchanged base result, which is this node, is never
			// modified in place.
			Expression result = base.AddImplicitIntersectionOperatorIfNeeded(engine);
			int num = ExpressionCount - 1;
			Expression expression = GetExpression(num);
			Expression expression2 = expression.AddImplicitIntersectionOperatorIfNeeded(engine);
			if (expression != expression2)
			{
				if (result == this)
				{
					result = Clone(engine);
				}
				result.SetExpression(num, expression2);
			}
			return result;
		}

		internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
		{
			EvaluateCoreInternal(context, result, rebuild: false);
		}

		internal override void EvaluateRebuild(EvaluationContext context, Value result)
		{
			EvaluateCoreInternal(context, result, rebuild: true);
		}

		private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
		{
			if (context._calcError != 0)
			{
				return;
			}
			// Single-cell mode is requested for the whole LET and restored at the end.
			bool isCalculatingSingleCellFormula = context.RequestSingleCellEvaluating();
			Expression[] arguments = _arguments;
			int num = ExpressionCount - 1;
			// Pairs are (0,1), (2,3) and so on, stopping before num, the index of the final
			// calculation.
			for (int i = 0; i < num; i += 2)
			{
				EvaluatedNameValue value = new EvaluatedNameValue(((EvaluatedNameExpression)(object)arguments[i])._name, ((EvaluatedNameExpression)(object)arguments[i])._optional);
				if (rebuild)
				{
					arguments[i + 1].EvaluateRebuild(context, value);
				}
				else
				{
					arguments[i + 1].EvaluateCore(context, value, allowSpilling: true);
				}
				// An error in a bound value is kept as the name's value and cleared, so the rest
				// of LET still runs; plain arrays are marked as wrapped by a single function.
				if (context._calcError != 0)
				{
					value.SetValue(context._calcError);
					context._calcError = CalcError.None;
				}
				else if (value._valueType == ValueType.ValuesArray && value._valuesArray._mode == ArrayConstants.ArrayMode.Plain)
				{
					value._valuesArray._mode = ArrayConstants.ArrayMode.WrappedBySingleFunction;
				}
				// Pushing the name before the next pair is evaluated is what lets later values
				// refer to it.
				context.Push(value);
			}
			if (rebuild)
			{
				arguments[num].EvaluateRebuild(context, result);
			}
			else
			{
				// The final calculation writes straight into result, and any error it raises stays
				// set in the context.
				arguments[num].EvaluateCore(context, result, allowSpilling: true);
			}
			// Each pushed name is popped by name once the calculation is done.
			for (int j = 0; j < num; j += 2)
			{
				context.Pop(((EvaluatedNameExpression)(object)arguments[j])._name);
			}
			context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormula;
		}

		internal override Expression OnRemovedDefinedName(IDefinedName removedDefinedName, IDefinedName replacedDefinedName, FormulaEngine engine)
		{
			bool flag = true;
			Expression expression = this;
			int num = ExpressionCount;
			// Value arguments (odd indexes) and the final calculation can hold defined names. A null
			// from any of them makes the whole LET null.
			for (int i = 1; i < num; i = (i + 2 == num) ? num - 1 : i + 2)
			{
				// The loop visits the value indexes and then the final one: with 5 expressions, i
				// runs 1, 3, then jumps to 4, and the next step, 6, ends the loop. Only
				// expressions flagged as containing a defined name are processed.
				Expression expression2 = GetExpression(i);
				if ((expression2._exprFlags & ExpressionFlags.DefinedName) == 0)
				{
					continue;
				}
				Expression expression3 = expression2.OnRemovedDefinedName(removedDefinedName, replacedDefinedName, engine);
				if (expression3 == null)
				{
					return null;
				}
				if (expression3 != expression2)
				{
					// The node is cloned once, on the first change, so an unchanged LET returns
					// itself.
					if (flag)
					{
						expression = Clone(engine);
						flag = false;
					}
					expression.SetExpression(i, expression3);
				}
			}
			return expression;
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex)
		{
			// Values and the final calculation are excluded, and names defer to the base rule;
			// ShouldWrapBySingleFunction below applies the same split.
			if ((expressionIndex & 1) != 0 || expressionIndex == ExpressionCount - 1)
			{
				return false;
			}
			return base.IsAppliedImplicitIntersection(expressionIndex);
		}

		protected internal override bool IsImplicitIntersectionOperatorAdded()
		{
			// Whether LET carries an implicit intersection depends only on its final calculation.
			return Expression.IsAppliedImplicitIntersection(GetExpression(ExpressionCount - 1));
		}

		internal override bool ShouldWrapBySingleFunction(int expressionIndex)
		{
			if ((expressionIndex & 1) != 0 || expressionIndex == ExpressionCount - 1)
			{
				return false;
			}
			return base.ShouldWrapBySingleFunction(expressionIndex);
		}

		internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
		{
			// LET is exported as an array if its final calculation is, or if any argument at an
			// odd index carries an implicit intersection.
			int expressionCount = ExpressionCount;
			Expression expression = _arguments[expressionCount - 1];
			if (expression.ShouldExportAsArray(contextRow, contextColumn))
			{
				return true;
			}
			for (int i = 1; i < expressionCount; i += 2)
			{
				Expression expression2 = _arguments[i];
				if (expression2.IsImplicitIntersectionOperatorAdded())
				{
					return true;
				}
			}
			return false;
		}

		internal override Expression AddImplicitIntersectionOperator()
		{
			return new ImplicitIntersectionOperatorExpression(this);
		}

		internal override ExpressionFlags ReturnedType()
		{
			int i = ExpressionCount - 1;
			Expression expression = GetExpression(i);
			// A final calculation that is a bare name takes the type of the value in the first
			// pair with that name, compared case-insensitively. An unmatched name or an
			// unguessable type gives None.
			if (expression._exprType == ExpressionTypes.EvaluatedName)
			{
				string name = ((EvaluatedNameExpression)(object)expression)._name;
				for (int j = 0; j < i; j += 2)
				{
					if (string.Equals(name, ((EvaluatedNameExpression)(object)GetExpression(j))._name, StringComparison.OrdinalIgnoreCase))
					{
						expression = GetExpression(j + 1);
						if (!TryGuessReturnType(expression, out var flags))
						{
							return ExpressionFlags.None;
						}
						return flags;
					}
				}
				return ExpressionFlags.None;
			}
			return expression.ReturnedType();
		}

		internal override ExpressionFlags GuessReturnTypeCore()
		{
			Expression expression = GetExpression(ExpressionCount - 1);
			ExpressionFlags flags;
			// A final implicit intersection, or a type that TryGuessReturnType rejects, falls back
			// to Variant.
			if (expression._exprType != ExpressionTypes.ImplicitIntersection && TryGuessReturnType(expression, out flags))
			{
				return flags;
			}
			return ExpressionFlags.Variant;
		}

		/// <summary>
		/// Accepts only array-like and reference guesses; a reference is rejected when it is a
		/// single cell reference, either directly or as the right side of a source operator.
		/// </summary>
		private bool TryGuessReturnType(Expression expression, out ExpressionFlags flags)
		{
			flags = expression.GuessReturnType();
			switch (flags)
			{
			case ExpressionFlags.Reference:
				if (expression._exprType == ExpressionTypes.SourceOperator)
				{
					if (((SourceOperatorExpression)(object)expression)._rightExpr._exprType == ExpressionTypes.CellReference)
					{
						return false;
					}
				}
				else if (expression._exprType == ExpressionTypes.CellReference)
				{
					return false;
				}
				return true;
			case ExpressionFlags.Array:
			case ExpressionFlags.MultiReference:
			case ExpressionFlags.SpilledArray:
				return true;
			default:
				return false;
			}
		}
	}
}
