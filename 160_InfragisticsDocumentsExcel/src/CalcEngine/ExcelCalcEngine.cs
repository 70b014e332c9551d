using System;
using System.Collections.Generic;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;

namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>
	/// The calculation of a workbook's formulas. Values are calculated when they are read: each
	/// change of a value of the workbook moves <see cref="CalculationVersion"/> on, and a formula
	/// calculated for an older version is calculated again when it is next read.
	/// </summary>
	internal sealed class ExcelCalcEngine
	{
		private readonly Workbook _workbook;
		private readonly ExcelCalcFunctionFactory _functionFactory = new ExcelCalcFunctionFactory();
		private int _calculationVersion;

		internal ExcelCalcEngine(Workbook workbook)
		{
			_workbook = workbook;
		}

		/// <summary>Moves on with each change of a value, a formula or the sheets of the workbook.</summary>
		internal int CalculationVersion { get { return _calculationVersion; } }

		internal ExcelCalcFunctionFactory FunctionFactory { get { return _functionFactory; } }

		/// <summary>Marks every calculated value as out of date.</summary>
		internal void DirtyAllFormulas()
		{
			unchecked { _calculationVersion++; }
		}

		/// <summary>
		/// Formulas whose value can change without a change of their references (such as those
		/// that read the sheets of the workbook) are calculated again when next read.
		/// </summary>
		internal void DirtyVolatileFormulasDelayed(bool sizeChanged)
		{
			this.DirtyAllFormulas();
		}

		/// <summary>
		/// The references of formulas are read when the formulas are calculated, so there are no
		/// pending links to process before the network can be asked about references.
		/// </summary>
		internal void VerifyCalcNetwork()
		{
		}

		/// <summary>True where a formula of the workbook reads the cell.</summary>
		internal bool IsReferenced(CellCalcReference cellReference)
		{
			Worksheet worksheet = cellReference.Worksheet;
			if (worksheet == null)
				return false;

			WorksheetRegionAddress cellAddress = new WorksheetRegionAddress(cellReference.Row.Index, cellReference.Row.Index, cellReference.ColumnIndex, cellReference.ColumnIndex);
			bool isReferenced = false;
			_workbook.IterateFormulas(delegate(Sheet sheet, Formula formula)
			{
				if (isReferenced == false && formula.IsReferencingAnythingInRegion(_workbook, worksheet, cellAddress))
					isReferenced = true;
			}, true);

			return isReferenced;
		}

		/// <summary>The object a reference stands for: a cell, a region, a named reference or the reference.</summary>
		internal static object GetInternalContext(RefBase reference)
		{
			return reference != null ? reference.Context : null;
		}
	}

	/// <summary>The operators a formula can apply, as the calculation engine names them.</summary>
	internal enum UltraCalcOperatorFunction
	{
		Add,
		Subtract,
		Multiply,
		Divide,
		Exponent,
		Concatenate,
		Equal,
		NotEqual,
		LessThan,
		LessThanOrEqual,
		GreaterThan,
		GreaterThanOrEqual,
	}

	/// <summary>Hands out the functions of the calculation engine, operators included.</summary>
	internal sealed class ExcelCalcFunctionFactory
	{
		private readonly Dictionary<UltraCalcOperatorFunction, ExcelCalcFunction> _operators = new Dictionary<UltraCalcOperatorFunction, ExcelCalcFunction>();

		internal ExcelCalcFunction GetOperator(UltraCalcOperatorFunction operatorFunction)
		{
			ExcelCalcFunction function;
			if (_operators.TryGetValue(operatorFunction, out function) == false)
			{
				function = new OperatorFunction(operatorFunction);
				_operators.Add(operatorFunction, function);
			}
			return function;
		}

		/// <summary>An operator as a function of two arguments.</summary>
		private sealed class OperatorFunction : ExcelCalcFunction
		{
			private static readonly string[] OperatorTexts = { "+", "-", "*", "/", "^", "&", "=", "<>", "<", "<=", ">", ">=" };

			private readonly UltraCalcOperatorFunction _operator;

			internal OperatorFunction(UltraCalcOperatorFunction operatorFunction)
			{
				_operator = operatorFunction;
			}

			public override string Name { get { return OperatorTexts[(int)_operator]; } }

			public override int MinArgs { get { return 2; } }

			public override int MaxArgs { get { return 2; } }

			protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
			{
				ExcelCalcValue right = Formula.ResolveReference(numberStack.Pop());
				ExcelCalcValue left = Formula.ResolveReference(numberStack.Pop());
				return Formula.EvaluateBinary(this.Name, left, right);
			}
		}
	}

	/// <summary>Turns the values cells hold into values of the calculation.</summary>
	internal static class CalcUtilities
	{
		internal static ExcelCalcValue CreateExcelCalcValue(object value)
		{
			ErrorValue errorValue = value as ErrorValue;
			if (errorValue != null)
				return new ExcelCalcValue(errorValue.ToCalcErrorValue());

			FormattedString formattedString = value as FormattedString;
			if (formattedString != null)
				return new ExcelCalcValue(formattedString.UnformattedString);

			if (value is Formula)
				return new ExcelCalcValue();

			return new ExcelCalcValue(value);
		}
	}

	/// <summary>The result of the HYPERLINK function: the text a cell shows for a link.</summary>
	internal sealed class HyperlinkResult
	{
		private readonly string _displayText;

		internal HyperlinkResult(string displayText)
		{
			_displayText = displayText;
		}

		public override string ToString()
		{
			return _displayText;
		}
	}
}
