using System;
using System.Globalization;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;

namespace Infragistics.Documents.Excel
{
	/// <summary>The kind of a data validation rule, numbered as the 97-2003 format stores it.</summary>
	internal enum DataValidationType
	{
		AnyValue = 0,
		WholeNumber = 1,
		Decimal = 2,
		List = 3,
		Date = 4,
		Time = 5,
		TextLength = 6,
		Formula = 7,
	}

	/// <summary>The alert style of a rule as the 97-2003 format stores it.</summary>
	internal enum ErrorAlertStyle
	{
		Stop = 0,
		Warning = 1,
		Information = 2,
	}

	/// <summary>The input method (of East Asian languages) Excel switches to in a cell of the rule.</summary>
	public enum DataValidationImeMode
	{
		NoControl,
		Off,
		On,
		Disabled,
		Hiragana,
		FullKatakana,
		HalfKatakana,
		FullAlpha,
		HalfAlpha,
		FullHangul,
		HalfHangul,
	}

	/// <summary>What Excel does when a value that breaks a rule is entered.</summary>
	public enum DataValidationErrorStyle
	{
		Stop = 0,
		Warning = 1,
		Information = 2,
	}

	/// <summary>The comparison of a rule, numbered as the 97-2003 format stores it.</summary>
	internal enum DataValidationOperatorType
	{
		Between = 0,
		NotBetween = 1,
		Equal = 2,
		NotEqual = 3,
		GreaterThan = 4,
		LessThan = 5,
		GreaterThanOrEqual = 6,
		LessThanOrEqual = 7,
	}

	/// <summary>The comparison of a value with one constraint (numbered as DataValidationOperatorType).</summary>
	public enum OneConstraintDataValidationOperator
	{
		Equal = 2,
		NotEqual = 3,
		GreaterThan = 4,
		LessThan = 5,
		GreaterThanOrEqual = 6,
		LessThanOrEqual = 7,
	}

	/// <summary>The comparison of a value with two constraints (numbered as DataValidationOperatorType).</summary>
	public enum TwoConstraintDataValidationOperator
	{
		Between = 0,
		NotBetween = 1,
	}

	/// <summary>What of a value is compared with the constraints (numbered as DataValidationType).</summary>
	public enum DataValidationCriteria
	{
		WholeNumber = 1,
		Decimal = 2,
		Date = 4,
		Time = 5,
		TextLength = 6,
	}

	/// <summary>A rule that takes any value: it only shows its input message.</summary>
	public class AnyValueDataValidationRule : DataValidationRule
	{
		internal override DataValidationType ValidationType { get { return DataValidationType.AnyValue; } }

		internal override bool IsValueValid(Worksheet worksheet, WorksheetCellAddress cellAddress, object value)
		{
			return true;
		}
	}

	/// <summary>
	/// A rule that takes the values of a list: the text of the first formula with the items
	/// between commas, or the cells the formula refers to.
	/// </summary>
	public class ListDataValidationRule : DataValidationRule
	{
		public ListDataValidationRule()
		{
			this.ShowDropdown = true;
		}

		/// <summary>Whether the cells show a drop-down of the list's values.</summary>
		public bool ShowDropdown { get; set; }

		internal override DataValidationType ValidationType { get { return DataValidationType.List; } }

		internal override bool IsValueValid(Worksheet worksheet, WorksheetCellAddress cellAddress, object value)
		{
			if (value == null)
				return this.AllowNullInternal;

			Formula formula = this.GetFormula1(null);
			if (formula == null)
				return true;

			string text = Convert.ToString(value, CultureInfo.InvariantCulture);
			FormulaToken[] tokens = formula.PostfixTokenList;
			if (tokens.Length == 1 && tokens[0] is StrToken)
			{
				foreach (string item in ((StrToken)tokens[0]).Value.Split(','))
				{
					if (string.Equals(item.Trim(), text, StringComparison.CurrentCultureIgnoreCase))
						return true;
				}
				return false;
			}

			ExcelCalcValue result = this.Evaluate(formula, worksheet, cellAddress, false);
			if (result.IsReference)
			{
				WorksheetRegion region = result.ToReference().Context as WorksheetRegion;
				if (region != null)
				{
					foreach (WorksheetCell cell in region)
					{
						if (string.Equals(Convert.ToString(cell.Value, CultureInfo.InvariantCulture), text, StringComparison.CurrentCultureIgnoreCase))
							return true;
					}
					return false;
				}
			}
			return string.Equals(Convert.ToString(Formula.ResolveReference(result).Value, CultureInfo.InvariantCulture), text, StringComparison.CurrentCultureIgnoreCase);
		}
	}

	/// <summary>A rule whose formula gives true for the values it takes.</summary>
	public class CustomDataValidationRule : DataValidationRule
	{
		internal override DataValidationType ValidationType { get { return DataValidationType.Formula; } }

		internal override bool IsValueValid(Worksheet worksheet, WorksheetCellAddress cellAddress, object value)
		{
			Formula formula = this.GetFormula1(null);
			if (formula == null)
				return true;

			ExcelCalcValue result = this.Evaluate(formula, worksheet, cellAddress, true);
			return result.IsError == false && result.IsNull == false && result.ToBoolean();
		}
	}

	/// <summary>A rule that compares a value, or its length, with the constraints of its formulas.</summary>
	public abstract class ValueConstraintDataValidationRule : DataValidationRule
	{
		private readonly DataValidationCriteria _criteria;

		internal ValueConstraintDataValidationRule(DataValidationCriteria criteria)
		{
			_criteria = criteria;
		}

		public DataValidationCriteria ValidationCriteria { get { return _criteria; } }

		internal override DataValidationType ValidationType { get { return (DataValidationType)_criteria; } }

		/// <summary>The number the criteria compares: the length of text, else the value as a number.</summary>
		internal double? GetComparedNumber(object value)
		{
			if (_criteria == DataValidationCriteria.TextLength)
				return Convert.ToString(value, CultureInfo.InvariantCulture).Length;

			if (value is DateTime)
				return ((DateTime)value).ToOADate();

			if (value is string || value is bool || value is ErrorValue)
				return null;

			double number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
			if (_criteria == DataValidationCriteria.WholeNumber && number != Math.Floor(number))
				return null;

			return number;
		}

		/// <summary>The constraint of the formula as a number; null where it gives none.</summary>
		internal double? GetConstraint(Formula formula, Worksheet worksheet, WorksheetCellAddress cellAddress)
		{
			if (formula == null)
				return null;

			ExcelCalcValue result = this.Evaluate(formula, worksheet, cellAddress, true);
			double number;
			return result.IsError == false && result.ToDouble(out number) ? (double?)number : null;
		}
	}

	/// <summary>A rule that compares a value with one constraint.</summary>
	public class OneConstraintDataValidationRule : ValueConstraintDataValidationRule
	{
		private readonly OneConstraintDataValidationOperator _validationOperator;

		public OneConstraintDataValidationRule(OneConstraintDataValidationOperator validationOperator, DataValidationCriteria validationCriteria)
			: base(validationCriteria)
		{
			_validationOperator = validationOperator;
		}

		public OneConstraintDataValidationOperator ValidationOperator { get { return _validationOperator; } }

		internal override DataValidationOperatorType OperatorType { get { return (DataValidationOperatorType)_validationOperator; } }

		internal override bool IsValueValid(Worksheet worksheet, WorksheetCellAddress cellAddress, object value)
		{
			if (value == null)
				return this.AllowNullInternal;

			double? number = this.GetComparedNumber(value);
			double? constraint = this.GetConstraint(this.GetFormula1(null), worksheet, cellAddress);
			if (number == null || constraint == null)
				return false;

			switch (_validationOperator)
			{
				case OneConstraintDataValidationOperator.Equal: return number == constraint;
				case OneConstraintDataValidationOperator.NotEqual: return number != constraint;
				case OneConstraintDataValidationOperator.GreaterThan: return number > constraint;
				case OneConstraintDataValidationOperator.LessThan: return number < constraint;
				case OneConstraintDataValidationOperator.GreaterThanOrEqual: return number >= constraint;
				default: return number <= constraint;
			}
		}
	}

	/// <summary>A rule that compares a value with the range of two constraints.</summary>
	public class TwoConstraintDataValidationRule : ValueConstraintDataValidationRule
	{
		private readonly TwoConstraintDataValidationOperator _validationOperator;

		public TwoConstraintDataValidationRule(TwoConstraintDataValidationOperator validationOperator, DataValidationCriteria validationCriteria)
			: base(validationCriteria)
		{
			_validationOperator = validationOperator;
		}

		public TwoConstraintDataValidationOperator ValidationOperator { get { return _validationOperator; } }

		internal override DataValidationOperatorType OperatorType { get { return (DataValidationOperatorType)_validationOperator; } }

		internal override bool IsValueValid(Worksheet worksheet, WorksheetCellAddress cellAddress, object value)
		{
			if (value == null)
				return this.AllowNullInternal;

			double? number = this.GetComparedNumber(value);
			double? lower = this.GetConstraint(this.GetFormula1(null), worksheet, cellAddress);
			double? upper = this.GetConstraint(this.GetFormula2(null), worksheet, cellAddress);
			if (number == null || lower == null || upper == null)
				return false;

			bool between = lower <= number && number <= upper;
			return _validationOperator == TwoConstraintDataValidationOperator.Between ? between : !between;
		}
	}
}
