using System;
using Infragistics.Documents.Excel.CalcEngine;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// A formula over a region of cells whose result is an array: each cell of the region shows
	/// the item of the array at its place. The cells hold an <see cref="ArrayInteriorFormula"/>
	/// each; the region can't be split by a shift or partly changed.
	/// </summary>
	public class ArrayFormula : Formula, IRegionBlockingValue
	{
		#region Member Variables

		private WorksheetRegion _cellRange;
		private ExcelCalcValue _calculatedValue;
		private int _calculatedVersion = -1;

		#endregion // Member Variables

		#region Constructors

		internal ArrayFormula(byte creationCellReferenceModeEncoded)
			: base(creationCellReferenceModeEncoded, FormulaType.ArrayFormula)
		{
		}

		internal ArrayFormula(Formula formula)
			: base(formula, false)
		{
		}

		#endregion // Constructors

		#region Properties

		/// <summary>True where the file asked for the formula to be calculated when it is loaded.</summary>
		internal bool IsDirtyOnLoad { get; set; }

		/// <summary>True where the formula is calculated on every calculation (a macro formula).</summary>
		internal bool RecalculateAlways { get; set; }

		/// <summary>The region the array formula is applied to; null until it is applied.</summary>
		public WorksheetRegion CellRange { get { return _cellRange; } }

		internal Workbook Workbook
		{
			get { return _cellRange != null && _cellRange.Worksheet != null ? _cellRange.Worksheet.Workbook : null; }
		}

		WorksheetRegion IRegionBlockingValue.BlockedRegion { get { return _cellRange; } }

		#endregion // Properties

		#region Methods

		public static ArrayFormula Parse(string value, CellReferenceMode cellReferenceMode)
		{
			ArrayFormula formula = new ArrayFormula((byte)cellReferenceMode);
			formula.PostfixTokenList = ParseTokens(value, cellReferenceMode);
			return formula;
		}

		/// <summary>Parses an array formula; false, with the parse error, where the text is no formula.</summary>
		internal static bool TryParse(string value, CellReferenceMode cellReferenceMode, WorkbookFormat format, System.Globalization.CultureInfo culture, out ArrayFormula formula, out FormulaParseException exception, System.Collections.IList indexedReferencesDuringLoad)
		{
			Formula parsed;
			formula = Formula.TryParse(value, cellReferenceMode, FormulaType.ArrayFormula, format, culture, indexedReferencesDuringLoad, out parsed, out exception)
				? parsed as ArrayFormula ?? new ArrayFormula(parsed)
				: null;
			return formula != null;
		}

		internal override Formula Clone()
		{
			return new ArrayFormula(this);
		}

		internal override Worksheet GetFormulaWorksheet()
		{
			return _cellRange != null ? _cellRange.Worksheet : null;
		}

		public override void ApplyTo(WorksheetCell cell)
		{
			if (cell == null)
				throw new ArgumentNullException("cell");

			this.ApplyTo(cell.Worksheet.GetCachedRegion(cell.RowIndex, cell.ColumnIndexInternal, cell.RowIndex, cell.ColumnIndexInternal));
		}

		/// <summary>Puts the formula in each cell of the region, in place of their values.</summary>
		public override void ApplyTo(WorksheetRegion region)
		{
			if (region == null)
				throw new ArgumentNullException("region");

			Worksheet worksheet = region.Worksheet;
			if (worksheet == null)
				throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_RegionShiftedOffWorksheet"));

			// The array can't replace part of another array.
			foreach (WorksheetRow row in worksheet.Rows.GetItemsInRange(region.FirstRow, region.LastRow))
			{
				for (int column = region.FirstColumn; column <= region.LastColumn; column++)
				{
					ArrayInteriorFormula interior = row.GetCellValueRaw((short)column) as ArrayInteriorFormula;
					if (interior != null && interior.ArrayFormula != this && region.Address.Contains(interior.ArrayFormula.CellRange.Address) == false)
						((IRegionBlockingValue)interior.ArrayFormula).ThrowBlockingException();
				}
			}

			_cellRange = region;
			this.SetOrigin(region.FirstRow, (short)region.FirstColumn);
			_calculatedVersion = -1;

			for (int rowIndex = region.FirstRow; rowIndex <= region.LastRow; rowIndex++)
			{
				WorksheetRow row = worksheet.Rows[rowIndex];
				for (int column = region.FirstColumn; column <= region.LastColumn; column++)
					row.SetCellValue((short)column, new ArrayInteriorFormula(this));
			}

			if (worksheet.Workbook != null)
				this.ReconnectReferences(worksheet.Workbook);
		}

		/// <summary>The value the cell of the region shows: the item of the result at its place.</summary>
		internal ExcelCalcValue GetCellValue(int rowIndex, short columnIndex)
		{
			Workbook workbook = this.Workbook;
			if (workbook == null)
				return new ExcelCalcValue(ExcelCalcErrorValue.ReferenceError);

			int version = workbook.CalcEngine.CalculationVersion;
			if (_calculatedValue == null || (_calculatedVersion != version && workbook.CalculationMode != CalculationMode.Manual))
			{
				_calculatedValue = this.Evaluate(workbook, _cellRange.Worksheet, _cellRange.FirstRow, (short)_cellRange.FirstColumn, true);
				_calculatedVersion = version;
			}

			if (_calculatedValue.IsArray == false)
				return _calculatedValue;

			ArrayProxy array = _calculatedValue.ToArrayProxy();
			int x = columnIndex - _cellRange.FirstColumn;
			int y = rowIndex - _cellRange.FirstRow;

			// A one column or one row result fills the region across; cells past it give #N/A.
			if (array.GetLength(0) == 1)
				x = 0;
			if (array.GetLength(1) == 1)
				y = 0;

			if (x >= array.GetLength(0) || y >= array.GetLength(1))
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.NA));

			return array[x, y];
		}

		/// <summary>
		/// Prepares the formula for a shift of cells: an array whose cells are all deleted is
		/// taken out of its cells and true returned. Otherwise the region and, in manual
		/// calculation, the values are kept to put the formula back after the shift.
		/// </summary>
		internal bool OnBeforeShift(CellShiftOperation shiftOperation, WorksheetRegionAddress? deletedRegionAddress, out ShiftingArrayFormulaInfo shiftingInfo)
		{
			shiftingInfo = null;
			if (_cellRange == null)
				return true;

			if (deletedRegionAddress != null && deletedRegionAddress.Value.Contains(_cellRange.Address))
			{
				this.ClearCells();
				return true;
			}

			shiftingInfo = new ShiftingArrayFormulaInfo(this);
			return false;
		}

		/// <summary>Puts the formula back in its region, which moved with the shift.</summary>
		internal void OnAfterShift(CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride, ShiftingArrayFormulaInfo shiftingInfo)
		{
			if (shiftingInfo != null)
				shiftingInfo.Reapply(shiftOperation, this);
		}

		private void ClearCells()
		{
			Worksheet worksheet = _cellRange.Worksheet;
			if (worksheet != null)
			{
				foreach (WorksheetRow row in worksheet.Rows.GetItemsInRange(_cellRange.FirstRow, _cellRange.LastRow))
				{
					for (int column = _cellRange.FirstColumn; column <= _cellRange.LastColumn; column++)
					{
						ArrayInteriorFormula interior = row.GetCellValueRaw((short)column) as ArrayInteriorFormula;
						if (interior != null && interior.ArrayFormula == this)
							row.SetCellValueRaw((short)column, null);
					}
				}
			}

			_cellRange = null;
		}

		void IRegionBlockingValue.ThrowBlockingException()
		{
			throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_CannotChangePartOfArrayFormula"));
		}

		#endregion // Methods
	}
}
