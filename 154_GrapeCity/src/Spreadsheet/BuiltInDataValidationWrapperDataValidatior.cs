/*
 * Adapts a BuiltInDataValidation to the DataValidator item form used by the ConditionalObjects
 * machinery, so that operand counts, expressions and cloning all go through the wrapped object.
 * The number of operands depends on the validation type and its operator. Expression queries read
 * the wrapped object's first or second value and expression fields. Cloning copies the wrapped
 * validation into the target's range collection and wraps the copy. Calc-engine queries answer
 * false, and matching is left to the match data's context.
 */
namespace GrapeCity.Spreadsheet
{
	using GrapeCity.CalcEngine;
	using GrapeCity.Spreadsheet.Conditional;
	using System;
	using System.Collections.Generic;

	internal sealed class BuiltInDataValidationWrapperDataValidatior : DataValidator
	{
		/// <summary>
		/// The wrapped validation; every operand read, expression write and clone is routed through
		/// it, so it must be set for those members to work.
		/// </summary>
		internal BuiltInDataValidation _builtInDataValidation;

		public BuiltInDataValidationWrapperDataValidatior(BuiltInDataValidation builtInDataValidation)
		{
			this._builtInDataValidation = builtInDataValidation;
		}

		/// <summary>
		/// Counts operands from type and operator: WholeNumber with Between or NotBetween gives 2
		/// (lower and upper bound), WholeNumber with any other operator gives 1, List and Custom
		/// give 1 formula, and any other type gives 0.
		/// </summary>
		internal sealed override int GetValuesCount()
		{
			switch (this._builtInDataValidation.Type)
			{
				case DataValidationType.WholeNumber:
				case DataValidationType.Decimal:
				case DataValidationType.Date:
				case DataValidationType.Time:
				case DataValidationType.TextLength:
				{
					switch (this._builtInDataValidation.Operator)
					{
						case DataValidationOperator.Between:
						case DataValidationOperator.NotBetween:
						{
							return 2;
						}
						default:
						{
							return 1;
						}
					}
				}
				case DataValidationType.List:
				case DataValidationType.Custom:
				{
					return 1;
				}
				default:
				{
					return 0;
				}
			}
		}

		internal override void SetPriorityFromCopy(ref int priority)
		{
		}

		/// <summary>
		/// An operand counts as a formula only when no literal value is stored but an expression
		/// is; index 0 checks the first value/expression pair and any other index checks the
		/// second.
		/// </summary>
		internal sealed override bool ContainFormula(int valueIndex)
		{
			if (valueIndex == 0)
			{
				return this._builtInDataValidation._value1 == null && this._builtInDataValidation._expression1 != null;
			}
			return this._builtInDataValidation._value2 == null && this._builtInDataValidation._expression2 != null;
		}

		internal override void SetExpression(int valueIndex, GrapeCity.CalcEngine.Expression expression)
		{
			this._builtInDataValidation.SetExpression(valueIndex, expression);
		}

		internal override GrapeCity.CalcEngine.Expression GetCalcEngineExpression(ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.ConditionalObject rangeItem, int valueIndex)
		{
			return null;
		}

		internal override bool RequiresUsingCalcEngine(int valueIndex)
		{
			return false;
		}

		protected internal override bool Apply(ref MatchData matchingData, ref DataValidationExecutedResult result)
		{
			return false;
		}

		/// <summary>
		/// A null target yields null ranges; otherwise the wrapped validation is cloned against the
		/// target's range collection and the copy gets a new wrapper, so the original and the clone
		/// share no BuiltInDataValidation.
		/// </summary>
		protected internal override DataValidator Clone(ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.ConditionalObject targetConditionalObject, FormulaEngine originEngine, FormulaEngine targetEngine)
		{
			ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult> ranges;
			ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.ConditionalObject conditionalObject = targetConditionalObject;
			if (conditionalObject != null)
			{
				ranges = conditionalObject._rangeItems;
			}
			else
			{
				ranges = null;
			}
			return new BuiltInDataValidationWrapperDataValidatior((BuiltInDataValidation)this._builtInDataValidation.CloneInstance(ranges, originEngine, targetEngine));
		}

		/// <summary>
		/// Index 0 selects the first expression; any other index, including negatives, selects the
		/// second.
		/// </summary>
		internal override GrapeCity.CalcEngine.Expression GetExpression(int valueIndex)
		{
			if (valueIndex != 0)
			{
				return this._builtInDataValidation._expression2;
			}
			return this._builtInDataValidation._expression1;
		}

		protected internal override bool IsValid(int rangeIndex, int row, int column, object value)
		{
			return false;
		}

		internal override void AttachFormulas(ref ConditionalExpressionViewArray expressionViewArray)
		{
		}

		/// <summary>
		/// With no context data every item matches; otherwise the context decides, using the
		/// splitable object carried in the match data.
		/// </summary>
		internal override bool IsMatchedInternal(ref MatchData matchingData)
		{
			MatchData.IContextData contextData = matchingData.ContextData;
			return contextData == null || contextData.IsMatched(matchingData._splitableObj);
		}

		internal override bool RequiresUsingCalcEngine()
		{
			return false;
		}
	}
}
