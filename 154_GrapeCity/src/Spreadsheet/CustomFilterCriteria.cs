/*
 * Wraps a Criteria that pairs an operator with a comparison value for a custom filter condition.
 * The typed public constructors start from Criteria.Filtering and store their value in a new
 * PrimitiveValue. String values go through SetCriteria, which deals with blank text and detects
 * wildcards. ImportValue applies the same rules to text read from a file, and also records a
 * numeric reading of that text. IsMatchedEmpty decides whether an empty cell satisfies a criteria.
 */
using GrapeCity.Spreadsheet.IO;
using GrapeCity.CalcEngine;
using System;
using System.Globalization;

namespace GrapeCity.Spreadsheet
{
	public struct CustomFilterCriteria
	{
		public static readonly CustomFilterCriteria None;

		internal Criteria _criteria;

		static CustomFilterCriteria()
		{
			// None differs from default(CustomFilterCriteria) because the static constructor gives
			// it Criteria.None rather than a zeroed Criteria.
			None._criteria = Criteria.None;
		}

		internal CustomFilterCriteria(Criteria criteria)
		{
			_criteria = criteria;
		}

		internal CustomFilterCriteria(CustomFilterOperator op, PrimitiveValue primitiveValue)
		{
			_criteria = Criteria.Filtering;
			// The cast assumes CustomFilterOperator and CriteriaOperatorType share numeric values;
			// the Operator property casts back the same way.
			_criteria.Operator = (CriteriaOperatorType)op;
			_criteria.Value = primitiveValue;
		}

		public CustomFilterCriteria(CustomFilterOperator op, CalcError value)
		{
			_criteria = Criteria.Filtering;
			_criteria.Operator = (CriteriaOperatorType)op;
			_criteria.Value = new PrimitiveValue();
			_criteria.Value.SetValue(value);
		}

		public CustomFilterCriteria(CustomFilterOperator op, DateTime value)
		{
			_criteria = Criteria.Filtering;
			_criteria.Operator = (CriteriaOperatorType)op;
			_criteria.Value = new PrimitiveValue();
			_criteria.Value.SetValue(value);
		}

		public CustomFilterCriteria(CustomFilterOperator op, double value)
		{
			_criteria = Criteria.Filtering;
			_criteria.Operator = (CriteriaOperatorType)op;
			_criteria.Value = new PrimitiveValue();
			_criteria.Value.SetValue(value);
		}

		public CustomFilterCriteria(CustomFilterOperator op, bool value)
		{
			_criteria = Criteria.Filtering;
			_criteria.Operator = (CriteriaOperatorType)op;
			_criteria.Value = new PrimitiveValue();
			_criteria.Value.SetValue(value);
		}

		public CustomFilterCriteria(CustomFilterOperator op, string value)
		{
			_criteria = Criteria.Filtering;
			SetCriteria(op, value);
		}

		internal static CustomFilterCriteria CreateCustomPivotFilterCriteria(CustomFilterOperator op, string value)
		{
			// Starts from Criteria.Default instead of Criteria.Filtering, then applies the same
			// string rules.
			var result = new CustomFilterCriteria(Criteria.Default);
			result.SetCriteria(op, value);
			return result;
		}

		private void SetCriteria(CustomFilterOperator op, string value)
		{
			_criteria.Value = new PrimitiveValue();
			_criteria.Operator = (CriteriaOperatorType)op;
			if (string.IsNullOrWhiteSpace(value))
			{
				// Only NotEqual with non-empty whitespace keeps a value, collapsed to a single
				// space; NotEqual with "" or null, or any other operator with blank text, resets
				// the value.
				if (_criteria.Operator != CriteriaOperatorType.NotEqual || string.IsNullOrEmpty(value))
				{
					_criteria.Value.Reset();
					return;
				}
				_criteria.stringMode = Criteria.STRING_MODE_NORMAL;
				_criteria.Value.SetValue(" ");
				return;
			}
			_criteria.stringMode = (Wildcard.IsWildcardPattern(value) ? Criteria.STRING_MODE_WILDCARD : Criteria.STRING_MODE_NORMAL);
			if (_criteria.StringContainWildCard)
			{
				// Tokens are parsed once here so matching can reuse them.
				_criteria.wilcardTokens = Wildcard.ParseTokens(value, false);
			}
			_criteria.Value.SetValue(value);
		}

		public IPrimitiveValue Value => _criteria.Value;

		public CustomFilterOperator Operator => (CustomFilterOperator)_criteria.Operator;

		/// <summary>
		/// Keeps the operator already set, so Operator must be assigned before this is called;
		/// blank text for NotEqual is stored unchanged rather than as a space.
		/// </summary>
		internal void ImportValue(string value, IO.OpenXml.ImportContext context)
		{
			_criteria.Value = new PrimitiveValue();
			if (string.IsNullOrWhiteSpace(value))
			{
				if (_criteria.Operator != CriteriaOperatorType.NotEqual || string.IsNullOrEmpty(value))
				{
					_criteria.Value.Reset();
					return;
				}
				_criteria.stringMode = Criteria.STRING_MODE_NORMAL;
				_criteria.Value.SetValue(value);
				return;
			}
			_criteria.stringMode = (Wildcard.IsWildcardPattern(value) ? Criteria.STRING_MODE_WILDCARD : Criteria.STRING_MODE_NORMAL);
			if (_criteria.StringContainWildCard)
			{
				_criteria.wilcardTokens = Wildcard.ParseTokens(value, false);
			}
			else if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, context.Workbook.WorkbookSet.Culture, out var num))
			{
				// Plain text that parses under the workbook culture, such as "1,000" giving 1000
				// when the culture uses comma grouping, is flagged for numeric comparison while
				// Value keeps the original text.
				_criteria._useTextAsNumeric = true;
				_criteria._dStringValue = num;
			}
			_criteria.Value.SetValue(value);
		}
		/// <summary>
		/// NotEqual matches an empty cell unless the filter value is itself empty or blank text;
		/// Equal matches only an Empty filter value; every other operator never matches.
		/// </summary>
		internal static bool IsMatchedEmpty(Criteria criteria)
		{
			if(criteria.Operator == CriteriaOperatorType.NotEqual)
			{
				if (criteria.FilterValueType == GrapeCity.CalcEngine.ValueType.Empty || (criteria.FilterValueType == GrapeCity.CalcEngine.ValueType.String && String.IsNullOrWhiteSpace(criteria.Value._text)))
					return false;
				else return true;
			}
			else if(criteria.Operator == CriteriaOperatorType.Equal)
			{
				if (criteria.FilterValueType == GrapeCity.CalcEngine.ValueType.Empty)
					return true;
				else return false;
			}
			return false;
		}
	}
}
