using System;
using System.Globalization;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// A cell of a worksheet. It holds no data of its own: the value or formula stands in its row,
	/// so two WorksheetCell objects for the same address see the same contents. The cell follows
	/// its contents when cells are shifted; a cell whose contents were deleted belongs to no
	/// worksheet any more.
	/// </summary>
	public class WorksheetCell
	{
		#region Member Variables

		private WorksheetRow _row;
		private short _columnIndex;
		private int _cellShiftHistoryVersion;

		#endregion // Member Variables

		#region Constructor

		internal WorksheetCell(WorksheetRow row, short columnIndex)
		{
			_row = row;
			_columnIndex = columnIndex;

			Worksheet worksheet = row.Worksheet;
			_cellShiftHistoryVersion = worksheet != null ? worksheet.CellShiftHistoryVersion : 0;
		}

		#endregion // Constructor

		#region Properties

		public int ColumnIndex { get { return this.ColumnIndexInternal; } }

		internal short ColumnIndexInternal
		{
			get
			{
				this.VerifyAddress();
				return _columnIndex;
			}
		}

		public int RowIndex
		{
			get
			{
				WorksheetRow row = this.Row;
				return row != null ? row.Index : -1;
			}
		}

		public WorksheetRow Row
		{
			get
			{
				this.VerifyAddress();
				return _row;
			}
		}

		/// <summary>The worksheet; null once the cell was shifted off it or deleted.</summary>
		public Worksheet Worksheet
		{
			get
			{
				WorksheetRow row = this.Row;
				return row != null && row.WasRemoved == false ? row.Worksheet : null;
			}
		}

		/// <summary>The address of the cell; invalid once the cell was deleted.</summary>
		internal WorksheetCellAddress Address
		{
			get
			{
				if (this.Worksheet == null)
					return WorksheetCellAddress.InvalidReference;

				return new WorksheetCellAddress(_row.Index, _columnIndex);
			}
		}

		/// <summary>The cell's value; for a formula cell, the calculated value. Setting a value removes a formula.</summary>
		public object Value
		{
			get
			{
				WorksheetRow row = this.Row;
				return row != null ? row.GetCellValue(_columnIndex) : null;
			}
			set
			{
				this.VerifyIsOnWorksheet();
				_row.SetCellValue(_columnIndex, value);
			}
		}

		/// <summary>The formula of the cell, or null.</summary>
		public Formula Formula
		{
			get
			{
				WorksheetRow row = this.Row;
				return row != null ? row.GetCellFormula(_columnIndex) : null;
			}
		}

		/// <summary>The merged region the cell is part of, or null.</summary>
		public WorksheetMergedCellsRegion AssociatedMergedCellsRegion
		{
			get
			{
				Worksheet worksheet = this.Worksheet;
				return worksheet != null ? worksheet.GetCellAssociatedMergedCellsRegion(_row.Index, _columnIndex) : null;
			}
		}

		#endregion // Properties

		#region Methods

		/// <summary>Parses the formula text, such as "=A1*2", and puts it in the cell.</summary>
		public void ApplyFormula(string value)
		{
			this.VerifyIsOnWorksheet();
			Workbook workbook = this.Worksheet.Workbook;
			Formula.Parse(value, workbook != null ? workbook.CellReferenceMode : CellReferenceMode.A1).ApplyTo(this);
		}

		/// <summary>The region of the cell alone.</summary>
		internal WorksheetRegion GetCachedRegion()
		{
			Worksheet worksheet = this.Worksheet;
			if (worksheet == null)
				return null;

			return worksheet.GetCachedRegion(_row.Index, _columnIndex, _row.Index, _columnIndex);
		}

		/// <summary>The A1 address of the cell, such as "B3".</summary>
		public override string ToString()
		{
			return this.ToString(CellReferenceMode.A1, false, true, true);
		}

		/// <summary>The address of the cell, after the worksheet's name where asked.</summary>
		public string ToString(CellReferenceMode cellReferenceMode, bool includeWorksheetName, bool useRelativeColumn, bool useRelativeRow)
		{
			WorksheetRow row = this.Row;
			if (row == null || this.Worksheet == null)
				return "#REF!";

			return row.GetCellAddressString(_columnIndex, cellReferenceMode, includeWorksheetName, useRelativeColumn, useRelativeRow);
		}

		public string ToString(CellReferenceMode cellReferenceMode)
		{
			return this.ToString(cellReferenceMode, false);
		}

		public string ToString(CellReferenceMode cellReferenceMode, bool includeWorksheetName)
		{
			return this.ToString(cellReferenceMode, includeWorksheetName, false, false);
		}

		/// <summary>Moves the cell with the shifts made since it was last read.</summary>
		private void VerifyAddress()
		{
			if (_row == null)
				return;

			Worksheet worksheet = _row.Worksheet;
			if (worksheet == null)
				return;

			if (worksheet.VerifyCellAddress(ref _row, ref _columnIndex, ref _cellShiftHistoryVersion) == false)
				_row = null;
		}

		private void VerifyIsOnWorksheet()
		{
			if (this.Worksheet == null)
				throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_CellShiftedOffWorksheet"));
		}

		public override bool Equals(object obj)
		{
			WorksheetCell other = obj as WorksheetCell;
			return other != null && other.Row == this.Row && other.ColumnIndexInternal == this.ColumnIndexInternal;
		}

		public override int GetHashCode()
		{
			WorksheetRow row = this.Row;
			return (row != null ? row.GetHashCode() : 0) ^ this.ColumnIndexInternal;
		}

		#endregion // Methods
	}
}
