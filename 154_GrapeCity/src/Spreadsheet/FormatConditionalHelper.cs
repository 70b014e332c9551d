/*
 * Turns conditional-formatting rule data into display values: GetFormula renders one operand of a
 * rule as text, and GetAboveBelow classifies an average-based rule.
 */
using System;
using System.ComponentModel;

using GrapeCity.CalcEngine;
using Expression = GrapeCity.CalcEngine.Expression;

namespace GrapeCity.Spreadsheet
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class FormatConditionalHelper
	{
		/// <summary>
		/// Returns "" when expressionIndex is past the rule's values or the value is empty. A
		/// literal value becomes its text, with errors looked up in
		/// FormulaEngine.ERROR_2_STRING_MAP and booleans written as TRUE/FALSE. An expression is
		/// unparsed and prefixed with "=".
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static string GetFormula(Worksheet worksheet, Reference[] references, CfRule rule, int expressionIndex)
		{
			if (expressionIndex >= rule.GetValuesCount())
				return "";

			Expression expression = rule.GetExpression(expressionIndex);
			if (expression == null)
			{
				PrimitiveValue value = rule.GetValue(expressionIndex)._primitiveValue;
				if (value != null)
				{
					switch (value._valueType)
					{
						case GrapeCity.CalcEngine.ValueType.Error: return FormulaEngine.ERROR_2_STRING_MAP[(byte)value._error];
						case GrapeCity.CalcEngine.ValueType.Boolean: return value._boolean ? "TRUE" : "FALSE";
						case GrapeCity.CalcEngine.ValueType.String: return value._text;
						case GrapeCity.CalcEngine.ValueType.Number: return value._number.ToString();
						case GrapeCity.CalcEngine.ValueType.DateTime: return value._date.ToString();
						case GrapeCity.CalcEngine.ValueType.TimeSpan: return value._timeSpan.ToString();
					}
				}
				return "";
			}
			else
			{
				FormulaEngine fe = worksheet.Workbook.FormulaEngine;
				Reference r = references[0];
				// The context set here carries the first reference's row and column and whether A1
				// style is used; Unparse runs against it, so references must not be empty, and
				// ExitContext closes it afterwards.
				fe.EnterContext(worksheet, r.Row, r.Column, worksheet._workbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1);
				string f = fe.Unparse(expression);
				fe.ExitContext();
				return "=" + f;
			}
		}

		/// <summary>
		/// A positive _rank_Or_stdDev selects a standard-deviation variant regardless of
		/// EqualsIncluded; otherwise EqualsIncluded picks the variant that includes equal values.
		/// Example: AboveAverage false, _rank_Or_stdDev 0 and EqualsIncluded true give
		/// EqualBelowAverage.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static AboveBelow GetAboveBelow(ClassicCfRule classicCfRule)
		{
			if (classicCfRule.AboveAverage)
			{
				if (classicCfRule._rank_Or_stdDev > 0)
					return AboveBelow.AboveStdDev;
				else
					if (classicCfRule.EqualsIncluded)
					return AboveBelow.EqualAboveAverage;
				else
					return AboveBelow.AboveAverage;
			}
			else
			{
				if (classicCfRule._rank_Or_stdDev > 0)
					return AboveBelow.BelowStdDev;
				else
					if (classicCfRule.EqualsIncluded)
					return AboveBelow.EqualBelowAverage;
				else
					return AboveBelow.BelowAverage;
			}
		}
	}
}
