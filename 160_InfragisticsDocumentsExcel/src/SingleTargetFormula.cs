using System.Collections;
using System.Collections.Generic;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// A formula with one target: the cell it stands in, or the cell a conditional format, a
	/// chart or a data validation rule evaluates it for. Its calculated value is kept until a
	/// value of the workbook changes, and calculated again when it is next read.
	/// </summary>
	internal class SingleTargetFormula : Formula, IExcelCalcReferenceCollectionEx
	{
		#region Member Variables

		private RefBase _targetReference;
		private ExcelCalcValue _calculatedValue;
		private int _calculatedVersion = -1;

		#endregion // Member Variables

		#region Constructors

		internal SingleTargetFormula(byte creationCellReferenceModeEncoded, FormulaType type)
			: base(creationCellReferenceModeEncoded, type)
		{
		}

		internal SingleTargetFormula(Formula formula, bool keepSharedGroup)
			: base(formula, keepSharedGroup)
		{
		}

		/// <summary>A result cell of a what-if data table: it has no tokens of its own.</summary>
		internal SingleTargetFormula(WorksheetDataTable dataTable)
			: base(0, FormulaType.DataTable)
		{
		}

		/// <summary>A formula of a cell that takes its tokens from a formula over many cells, such as an array formula.</summary>
		internal SingleTargetFormula(Formula owningFormula)
			: base(0, owningFormula.Type)
		{
		}

		#endregion // Constructors

		#region Properties

		/// <summary>The reference the formula is evaluated for; null until it is put somewhere.</summary>
		internal RefBase TargetReference { get { return _targetReference; } }

		internal Workbook Workbook { get { return _targetReference != null ? _targetReference.Workbook : null; } }

		/// <summary>The sheet of the target: the sheet whose cells references without a sheet name read.</summary>
		internal Sheet Sheet
		{
			get
			{
				TempCellCalcReference temp = _targetReference as TempCellCalcReference;
				if (temp != null && temp.Row != null && temp.Row.Worksheet == null)
					return null;

				return _targetReference != null ? _targetReference.Worksheet : null;
			}
		}

		/// <summary>
		/// The formula's value, calculated when a value of the workbook changed since it was last
		/// calculated. In manual calculation mode the last value is kept.
		/// </summary>
		internal ExcelCalcValue CalculatedValue
		{
			get
			{
				Workbook workbook = this.Workbook;
				if (workbook == null)
					return _calculatedValue ?? new ExcelCalcValue(ExcelCalcErrorValue.ReferenceError);

				int version = workbook.CalcEngine.CalculationVersion;
				bool keepValue = _calculatedValue != null
					&& (_calculatedVersion == version || workbook.CalculationMode == CalculationMode.Manual);

				if (keepValue == false)
				{
					ExcelCalcValue value = this.EvaluateHelper(workbook, _targetReference, true);
					_calculatedValue = ToStoredValue(value);
					_calculatedVersion = version;
				}

				return _calculatedValue;
			}
			set
			{
				_calculatedValue = value;
				Workbook workbook = this.Workbook;
				_calculatedVersion = workbook != null ? workbook.CalcEngine.CalculationVersion : -1;
			}
		}

		#endregion // Properties

		#region Methods

		internal override Formula Clone()
		{
			return new SingleTargetFormula(this, true);
		}

		internal override Worksheet GetFormulaWorksheet()
		{
			return this.Sheet as Worksheet;
		}

		/// <summary>
		/// Registers the formula again with the target that owns it, so that its value is
		/// calculated anew.
		/// </summary>
		internal virtual void RefreshInCalcNetwork()
		{
			if (_targetReference != null && _targetReference.Formula == this)
				_targetReference.SetFormula(this, false, true, false);
		}

		/// <summary>
		/// Sets the reference the formula is evaluated for. Where addToCalcNetwork is true the
		/// target owns the formula, as a cell owns its formula; the references of the formula are
		/// then tied to the workbook's sheets.
		/// </summary>
		internal void SetTargetReference(RefBase targetReference, Workbook workbook, bool addToCalcNetwork)
		{
			RefBase oldTarget = _targetReference;
			_targetReference = targetReference;
			_calculatedVersion = -1;

			if (oldTarget != null && oldTarget != targetReference && oldTarget.Formula == this)
				oldTarget.SetFormulaInternal(null);

			if (targetReference != null && addToCalcNetwork)
				targetReference.SetFormulaInternal(this);

			if (workbook != null)
				this.ReconnectReferences(workbook);
		}

		/// <summary>Evaluates the formula for its own target, resolving a reference result to its value.</summary>
		internal ExcelCalcValue Evaluate(Workbook workbook)
		{
			return this.EvaluateHelper(workbook, _targetReference, true);
		}

		/// <summary>Evaluates the formula for its own target.</summary>
		internal ExcelCalcValue EvaluateHelper(Workbook workbook)
		{
			return this.EvaluateHelper(workbook, _targetReference, true);
		}

		/// <summary>
		/// Evaluates the formula for the target. A result that is a reference stays one unless
		/// resolveReferences is true.
		/// </summary>
		internal ExcelCalcValue EvaluateHelper(Workbook workbook, RefBase target, bool resolveReferences)
		{
			target = target ?? _targetReference;

			Worksheet worksheet = target != null ? target.Worksheet : null;
			WorksheetRow row = target != null ? target.Row : null;
			int rowIndex = row != null ? row.Index : this.OriginRowIndex;
			short columnIndex = target != null && target.ColumnIndex >= 0 ? target.ColumnIndex : this.OriginColumnIndex;

			// A cell of an array formula shows the item of the array's result at its place.
			ArrayInteriorFormula interior = this as ArrayInteriorFormula;
			if (interior != null)
				return interior.ArrayFormula.GetCellValue(rowIndex, columnIndex);

			return this.Evaluate(workbook ?? (worksheet != null ? worksheet.Workbook : null), worksheet, rowIndex, columnIndex, resolveReferences);
		}

		// An array result keeps its top left value; a number that is not finite is #NUM!.
		private static ExcelCalcValue ToStoredValue(ExcelCalcValue value)
		{
			if (value.IsArray)
			{
				ArrayProxy array = value.ToArrayProxy();
				return array.GetLength(0) > 0 && array.GetLength(1) > 0 ? array[0, 0] : new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Value));
			}

			if (value.Value is double)
			{
				double number = (double)value.Value;
				if (double.IsNaN(number) || double.IsInfinity(number))
					return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
			}

			return value;
		}

		/// <summary>The references the formula reads, for the calculation of its target.</summary>
		public IEnumerator<IExcelCalcReference> GetEnumerator()
		{
			Formula owner = this.FormulaOwningTokensToEvaluate;
			Worksheet worksheet = this.GetFormulaWorksheet();
			int rowOffset = 0, columnOffset = 0;
			if (_targetReference != null && _targetReference.Row != null)
			{
				rowOffset = _targetReference.Row.Index - this.OriginRowIndex;
				columnOffset = _targetReference.ColumnIndex - this.OriginColumnIndex;
			}

			foreach (FormulaToken token in owner.PostfixTokenList)
			{
				ReferenceToken reference = token as ReferenceToken;
				if (reference == null)
					continue;

				Worksheet sheet = ResolveWorksheet(reference, worksheet);
				if (sheet == null)
				{
					yield return ExcelReferenceError.Instance;
					continue;
				}

				int row = reference.RowAbsolute ? reference.Row : reference.Row + rowOffset;
				int column = reference.ColumnAbsolute ? reference.Column : reference.Column + columnOffset;
				if (row < 0 || column < 0)
				{
					yield return ExcelReferenceError.Instance;
					continue;
				}

				if (reference.IsArea == false)
				{
					yield return GetCellReference(sheet, row, (short)column);
					continue;
				}

				int row2 = reference.Row2Absolute ? reference.Row2 : reference.Row2 + rowOffset;
				int column2 = reference.Column2Absolute ? reference.Column2 : reference.Column2 + columnOffset;
				yield return new RegionCalcReference(sheet.GetCachedRegion(
					System.Math.Min(row, row2), System.Math.Min(column, column2), System.Math.Max(row, row2), System.Math.Max(column, column2)));
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion // Methods
	}

	/// <summary>Reads formula text into the formula of a cell, a conditional format or a named reference.</summary>
	internal static class FormulaParser
	{
		/// <summary>The context for text read for the cell of the row (no row: for no cell).</summary>
		internal static FormulaUtilities.FormulaContext CreateFormulaContext(Workbook workbook, Worksheet worksheet, WorksheetRow row, int columnIndex,
			System.Globalization.CultureInfo culture, CellReferenceMode cellReferenceMode, FormulaType formulaType)
		{
			return new FormulaUtilities.FormulaContext(workbook, worksheet, row != null ? row.Index : 0, (short)System.Math.Max(columnIndex, 0), culture, cellReferenceMode, formulaType);
		}

		/// <summary>The error value of its text, such as "#N/A"; text that names no error gives #VALUE!.</summary>
		internal static ErrorValue ParseError(string text, System.Globalization.CultureInfo culture)
		{
			int code = System.Array.IndexOf(FormulaToken.ErrorTexts, text);
			return ErrorValue.FromCalcErrorCode(code < 0 ? ExcelCalcErrorCode.Value : (ExcelCalcErrorCode)code);
		}

		/// <summary>
		/// Parses the text; relative references are taken as written for the source cell. On bad
		/// text the exception is handed back and null returned.
		/// </summary>
		internal static Formula ParseFormula(string value, CellReferenceMode cellReferenceMode, FormulaType formulaType,
			WorkbookFormat format, System.Globalization.CultureInfo culture, IList indexedReferencesDuringLoad,
			int sourceRowIndex, short sourceColumnIndex, out FormulaParseException parseException)
		{
			parseException = null;
			try
			{
				FormulaToken[] tokens = Formula.ParseTokens(value, cellReferenceMode);
				SingleTargetFormula formula = formulaType == FormulaType.NamedReferenceFormula
					? new NamedReferenceFormula((byte)cellReferenceMode, formulaType)
					: new SingleTargetFormula((byte)cellReferenceMode, formulaType);
				formula.PostfixTokenList = tokens;
				formula.SetOrigin(sourceRowIndex, sourceColumnIndex);
				formula.VerifyFormatLimits(format);
				return formula;
			}
			catch (FormulaParseException e)
			{
				parseException = e;
				return null;
			}
			catch (System.InvalidOperationException e)
			{
				parseException = new FormulaParseException(value, 0, e.Message);
				return null;
			}
		}

		/// <summary>The character that joins regions into one reference: "," unless the culture writes decimals with it.</summary>
		internal static char GetUnionOperatorResolved(System.Globalization.CultureInfo culture)
		{
			culture = culture ?? System.Globalization.CultureInfo.CurrentCulture;
			return culture.NumberFormat.NumberDecimalSeparator == "," ? ';' : ',';
		}
	}
}
