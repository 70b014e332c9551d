using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Infragistics.Documents.Excel.CalcEngine;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// A set of cells of a worksheet, kept as rectangles that don't overlap: cells can be taken
	/// out of it, which may cut a rectangle into several.
	/// </summary>
	public class WorksheetReferenceCollection : IEnumerable<WorksheetCell>
	{
		private readonly Worksheet _worksheet;
		private readonly List<WorksheetRegionAddress> _regions = new List<WorksheetRegionAddress>();

		public WorksheetReferenceCollection(WorksheetRegion region)
		{
			if (region == null)
				throw new ArgumentNullException("region");

			_worksheet = region.Worksheet;
			_regions.Add(region.Address);
		}

		/// <summary>An empty set of cells of the worksheet.</summary>
		public WorksheetReferenceCollection(Worksheet worksheet)
		{
			if (worksheet == null)
				throw new ArgumentNullException("worksheet");

			_worksheet = worksheet;
		}

		public Worksheet Worksheet { get { return _worksheet; } }

		/// <summary>Adds the cells of the region that the set does not hold yet.</summary>
		public void Add(WorksheetRegion region)
		{
			if (region == null)
				throw new ArgumentNullException("region");

			this.Remove(region.Address);
			_regions.Add(region.Address);
		}

		/// <summary>Adds the regions of a list of addresses (separated by spaces, or by the list separator of the worksheet's culture).</summary>
		public void Add(string references, CellReferenceMode cellReferenceMode)
		{
			foreach (WorksheetRegion region in GetRegions(_worksheet, references, cellReferenceMode, _worksheet.Culture))
				this.Add(region);
		}

		/// <summary>The rectangles of the set.</summary>
		internal IList<WorksheetRegionAddress> Regions { get { return _regions; } }

		/// <summary>The top left cell of the set's regions; null for an empty set.</summary>
		internal WorksheetCell TopLeftCell
		{
			get
			{
				if (_regions.Count == 0)
					return null;

				int row = int.MaxValue;
				short column = short.MaxValue;
				foreach (WorksheetRegionAddress address in _regions)
				{
					row = Math.Min(row, address.FirstRowIndex);
					column = Math.Min(column, address.FirstColumnIndex);
				}
				return _worksheet.Rows[row].Cells[column];
			}
		}

		/// <summary>The regions, separated by spaces, as a file's list of references writes them.</summary>
		public string ToString(CellReferenceMode cellReferenceMode)
		{
			return ToStringHelper(cellReferenceMode, _worksheet, _regions, " ");
		}

		/// <summary>The addresses joined by the separator, relative (no $), in the worksheet's format.</summary>
		internal static string ToStringHelper(CellReferenceMode cellReferenceMode, Worksheet worksheet, IEnumerable<WorksheetRegionAddress> addresses, string separator)
		{
			List<string> parts = new List<string>();
			foreach (WorksheetRegionAddress address in addresses)
				parts.Add(FormulaUtilities.CellAddress.GetRegionReferenceString(address, true, true, worksheet.Workbook.CurrentFormat, -1, -1, cellReferenceMode));

			return string.Join(separator, parts.ToArray());
		}

		/// <summary>The regions of a list of addresses, separated by spaces or by the culture's list separator.</summary>
		internal static IList<WorksheetRegion> GetRegions(Worksheet worksheet, string references, CellReferenceMode cellReferenceMode, System.Globalization.CultureInfo culture)
		{
			List<WorksheetRegion> regions = new List<WorksheetRegion>();
			string[] separators = { " ", (culture ?? System.Globalization.CultureInfo.InvariantCulture).TextInfo.ListSeparator };
			foreach (string reference in (references ?? string.Empty).Split(separators, StringSplitOptions.RemoveEmptyEntries))
				regions.Add(worksheet.GetRegion(reference, cellReferenceMode));

			return regions;
		}

		internal bool Contains(WorksheetRegionAddress address)
		{
			foreach (WorksheetRegionAddress region in _regions)
			{
				if (region.IntersectsWith(address))
					return true;
			}
			return false;
		}

		/// <summary>Takes the cells of the address out of the set.</summary>
		internal void Remove(WorksheetRegionAddress address)
		{
			for (int i = _regions.Count - 1; i >= 0; i--)
			{
				WorksheetRegionAddress region = _regions[i];
				if (region.IntersectsWith(address) == false)
					continue;

				_regions.RemoveAt(i);
				_regions.InsertRange(i, Subtract(region, address));
			}
		}

		// The parts of the region outside the address: the rows above and below it, then the
		// columns to its left and right beside it.
		private static IEnumerable<WorksheetRegionAddress> Subtract(WorksheetRegionAddress region, WorksheetRegionAddress address)
		{
			int top = Math.Max(region.FirstRowIndex, address.FirstRowIndex);
			int bottom = Math.Min(region.LastRowIndex, address.LastRowIndex);

			if (region.FirstRowIndex < top)
				yield return region.WithLastRowIndex(top - 1);
			if (bottom < region.LastRowIndex)
				yield return region.WithFirstRowIndex(bottom + 1);
			if (region.FirstColumnIndex < address.FirstColumnIndex)
				yield return new WorksheetRegionAddress(top, bottom, region.FirstColumnIndex, (short)(address.FirstColumnIndex - 1));
			if (address.LastColumnIndex < region.LastColumnIndex)
				yield return new WorksheetRegionAddress(top, bottom, (short)(address.LastColumnIndex + 1), region.LastColumnIndex);
		}

		/// <summary>Takes out the cells a shift is about to delete; true where none are left.</summary>
		internal bool OnBeforeShift(CellShiftOperation shiftOperation, WorksheetRegionAddress deletedRegionAddress)
		{
			this.Remove(deletedRegionAddress);
			return _regions.Count == 0;
		}

		/// <summary>Moves the rectangles with the shift; removed tells whether none are left.</summary>
		internal void OnCellsShifted(CellShiftOperation shiftOperation, out bool removed)
		{
			for (int i = _regions.Count - 1; i >= 0; i--)
			{
				WorksheetRegionAddress address = _regions[i];
				ShiftAddressResult result = shiftOperation.ShiftRegionAddress(ref address, false);
				if (result.IsDeleted)
					_regions.RemoveAt(i);
				else if (result.DidShift)
					_regions[i] = address;
			}

			removed = _regions.Count == 0;
		}

		/// <summary>The cells of the set, rectangle by rectangle.</summary>
		public IEnumerator<WorksheetCell> GetEnumerator()
		{
			foreach (WorksheetRegionAddress address in _regions)
			{
				foreach (WorksheetCell cell in _worksheet.GetCachedRegion(address))
					yield return cell;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}

	/// <summary>
	/// A rule the values of cells must keep to, such as a list of allowed values. The kinds of
	/// rules each tell whether a value keeps to them.
	/// </summary>
	public abstract class DataValidationRule
	{
		private DataValidationRuleCollection _collection;
		private SingleTargetFormula _formula1;
		private SingleTargetFormula _formula2;

		internal DataValidationRule()
		{
			this.ShowInputMessage = true;
			this.ShowErrorMessageForInvalidValue = true;
		}

		/// <summary>Whether an empty cell keeps to the rule.</summary>
		internal bool AllowNullInternal { get; set; }

		public DataValidationErrorStyle ErrorStyle { get; set; }

		/// <summary>The input method Excel switches to in the rule's cells.</summary>
		public DataValidationImeMode ImeMode { get; set; }

		public bool ShowInputMessage { get; set; }

		public bool ShowErrorMessageForInvalidValue { get; set; }

		public string InputMessageTitle { get; set; }

		public string InputMessageDescription { get; set; }

		public string ErrorMessageTitle { get; set; }

		public string ErrorMessageDescription { get; set; }

		internal abstract DataValidationType ValidationType { get; }

		/// <summary>The comparison the file stores; rules without one store Between (0).</summary>
		internal virtual DataValidationOperatorType OperatorType { get { return DataValidationOperatorType.Between; } }

		/// <summary>The kind of formula the rule's constraints are.</summary>
		internal FormulaType FormulaType { get { return FormulaType.Formula; } }

		/// <summary>
		/// The first formula, as written for the cell of the address; null for the address gives it
		/// as written for the top left cell of the rule's cells.
		/// </summary>
		internal Formula GetFormula1(string address)
		{
			return this.GetFormula(_formula1, address);
		}

		internal Formula GetFormula2(string address)
		{
			return this.GetFormula(_formula2, address);
		}

		internal void SetFormula1(SingleTargetFormula formula)
		{
			_formula1 = formula;
		}

		internal void SetFormula2(SingleTargetFormula formula)
		{
			_formula2 = formula;
		}

		/// <summary>Sets the first formula, as written for the cell of the address (in the worksheet's reference mode).</summary>
		internal void SetFormula1(SingleTargetFormula formula, string address)
		{
			_formula1 = this.WithOrigin(formula, address);
		}

		internal void SetFormula2(SingleTargetFormula formula, string address)
		{
			_formula2 = this.WithOrigin(formula, address);
		}

		private SingleTargetFormula WithOrigin(SingleTargetFormula formula, string address)
		{
			if (formula != null && address != null)
			{
				WorksheetCell cell = this.Worksheet.GetCell(address, this.Worksheet.CellReferenceMode);
				formula.SetOrigin(cell.RowIndex, cell.ColumnIndexInternal);
			}
			return formula;
		}

		private Formula GetFormula(SingleTargetFormula formula, string address)
		{
			if (formula == null || address == null)
				return formula;

			WorksheetCell cell = this.Worksheet.GetCell(address, CellReferenceMode.A1);
			Formula copy = formula.Clone();
			copy.OffsetRelativeReferences(cell.RowIndex - formula.OriginRowIndex, cell.ColumnIndexInternal - formula.OriginColumnIndex);
			copy.SetOrigin(cell.RowIndex, cell.ColumnIndexInternal);
			return copy;
		}

		/// <summary>Evaluates a formula of the rule for the cell.</summary>
		internal ExcelCalcValue Evaluate(Formula formula, Worksheet worksheet, WorksheetCellAddress cellAddress, bool resolveReferences)
		{
			return formula.Evaluate(worksheet.Workbook, worksheet, cellAddress.RowIndex, cellAddress.ColumnIndex, resolveReferences);
		}

		/// <summary>The formulas of the rule are written for the top left cell of its cells.</summary>
		internal void SetFormulaOrigin(WorksheetRegionAddress address)
		{
			if (_formula1 != null)
				_formula1.SetOrigin(address.FirstRowIndex, address.FirstColumnIndex);
			if (_formula2 != null)
				_formula2.SetOrigin(address.FirstRowIndex, address.FirstColumnIndex);
		}

		internal Worksheet Worksheet { get { return _collection != null ? _collection.Worksheet : null; } }

		internal void OnAddedToCollection(DataValidationRuleCollection collection)
		{
			_collection = collection;
		}

		/// <summary>True where the value of the cell keeps to the rule.</summary>
		internal bool Validate(WorksheetCellAddress cellAddress)
		{
			Worksheet worksheet = this.Worksheet;
			if (worksheet == null)
				return true;

			WorksheetRow row = worksheet.Rows.GetIfCreated(cellAddress.RowIndex);
			object value = row != null ? row.GetCellValue(cellAddress.ColumnIndex) : null;
			return this.IsValueValid(worksheet, cellAddress, value);
		}

		internal abstract bool IsValueValid(Worksheet worksheet, WorksheetCellAddress cellAddress, object value);
	}

	/// <summary>The data validation rules of a worksheet with the cells each applies to.</summary>
	public class DataValidationRuleCollection : IEnumerable<KeyValuePair<DataValidationRule, WorksheetReferenceCollection>>
	{
		private readonly Worksheet _worksheet;
		private readonly List<KeyValuePair<DataValidationRule, WorksheetReferenceCollection>> _rules = new List<KeyValuePair<DataValidationRule, WorksheetReferenceCollection>>();

		internal DataValidationRuleCollection(Worksheet worksheet)
		{
			_worksheet = worksheet;
		}

		internal Worksheet Worksheet { get { return _worksheet; } }

		public int Count { get { return _rules.Count; } }

		/// <summary>The rule that applies to cells of the address; null where none does.</summary>
		internal DataValidationRule FindRule(WorksheetRegionAddress address)
		{
			foreach (KeyValuePair<DataValidationRule, WorksheetReferenceCollection> rule in _rules)
			{
				if (rule.Value.Contains(address))
					return rule.Key;
			}
			return null;
		}

		/// <summary>True where a rule applies to a cell of the address.</summary>
		internal bool Contains(WorksheetRegionAddress address)
		{
			return this.FindRule(address) != null;
		}

		/// <summary>Adds a rule read from a file, with the cells it applies to.</summary>
		internal void AddInternal(DataValidationRule rule, WorksheetReferenceCollection references)
		{
			if (references.Regions.Count != 0)
				rule.SetFormulaOrigin(references.Regions[0]);

			_rules.Add(new KeyValuePair<DataValidationRule, WorksheetReferenceCollection>(rule, references));
			rule.OnAddedToCollection(this);
		}

		public bool Remove(DataValidationRule rule)
		{
			for (int i = 0; i < _rules.Count; i++)
			{
				if (_rules[i].Key == rule)
				{
					_rules.RemoveAt(i);
					rule.OnAddedToCollection(null);
					return true;
				}
			}
			return false;
		}

		public IEnumerator<KeyValuePair<DataValidationRule, WorksheetReferenceCollection>> GetEnumerator()
		{
			return _rules.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}

	/// <summary>
	/// A what-if data table: cells whose values are a formula calculated again for each input
	/// value of its row or column.
	/// </summary>
	public class WorksheetDataTable : IRegionBlockingValue
	{
		private WorksheetRegion _cellsInTable;

		internal WorksheetDataTable(WorksheetRegion cellsInTable)
		{
			_cellsInTable = cellsInTable;
		}

		/// <summary>The cells of the table, its input row and column included.</summary>
		public WorksheetRegion CellsInTable { get { return _cellsInTable; } }

		/// <summary>The cell each value of the table's first column is put in for its row's results; null where none.</summary>
		public WorksheetCell ColumnInputCell { get; internal set; }

		/// <summary>The cell each value of the table's first row is put in for its column's results; null where none.</summary>
		public WorksheetCell RowInputCell { get; internal set; }

		internal WorksheetRegionAddress CellsInTableAddress
		{
			get { return _cellsInTable != null && _cellsInTable.Worksheet != null ? _cellsInTable.Address : WorksheetRegionAddress.InvalidReference; }
		}

		/// <summary>The cells that hold results: all but the first row and column.</summary>
		internal WorksheetRegion InteriorCells
		{
			get
			{
				WorksheetRegionAddress address = this.CellsInTableAddress;
				if (address.IsValid == false || address.Height < 2 || address.Width < 2)
					return null;

				return _cellsInTable.Worksheet.GetCachedRegion(address.FirstRowIndex + 1, address.FirstColumnIndex + 1, address.LastRowIndex, address.LastColumnIndex);
			}
		}

		WorksheetRegion IRegionBlockingValue.BlockedRegion { get { return this.InteriorCells; } }

		void IRegionBlockingValue.ThrowBlockingException()
		{
			throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_CannotChangePartOfDataTable"));
		}

		/// <summary>A table whose cells are all about to be deleted leaves its worksheet; true where it did.</summary>
		internal bool OnCellsShifting(CellShiftOperation shiftOperation, WorksheetRegionAddress? deletedRegionAddress)
		{
			WorksheetRegionAddress address = this.CellsInTableAddress;
			if (deletedRegionAddress == null || address.IsValid == false || deletedRegionAddress.Value.Contains(address) == false)
				return false;

			Worksheet worksheet = _cellsInTable.Worksheet;
			_cellsInTable = null;
			return worksheet.DataTables.RemoveInternal(this);
		}

		/// <summary>The region of the table follows its cells by itself, being one of the worksheet's regions.</summary>
		internal void OnCellsShifted(CellShiftOperation shiftOperation)
		{
		}
	}

	/// <summary>The data tables of a worksheet.</summary>
	public class WorksheetDataTableCollection : IEnumerable<WorksheetDataTable>
	{
		private readonly Worksheet _worksheet;
		private readonly List<WorksheetDataTable> _dataTables = new List<WorksheetDataTable>();

		internal WorksheetDataTableCollection(Worksheet worksheet)
		{
			_worksheet = worksheet;
		}

		public int Count { get { return _dataTables.Count; } }

		public WorksheetDataTable this[int index] { get { return _dataTables[index]; } }

		/// <summary>Adds a data table over the cells, with its input cells.</summary>
		public WorksheetDataTable Add(WorksheetRegion cellsInTable, WorksheetCell columnInputCell, WorksheetCell rowInputCell)
		{
			WorksheetDataTable dataTable = new WorksheetDataTable(cellsInTable) { ColumnInputCell = columnInputCell, RowInputCell = rowInputCell };
			_dataTables.Add(dataTable);
			return dataTable;
		}

		internal bool RemoveInternal(WorksheetDataTable dataTable)
		{
			return _dataTables.Remove(dataTable);
		}

		public IEnumerator<WorksheetDataTable> GetEnumerator()
		{
			return _dataTables.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
