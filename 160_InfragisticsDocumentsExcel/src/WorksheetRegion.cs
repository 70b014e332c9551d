using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// A rectangle of cells of a worksheet. The region follows its cells when cells are inserted
	/// or deleted; a region whose cells are all deleted belongs to no worksheet any more.
	/// </summary>
	public class WorksheetRegion : IEnumerable<WorksheetCell>
	{
		#region Member Variables

		private Worksheet _worksheet;
		private WorksheetRegionAddress _address;

		#endregion // Member Variables

		#region Constructor

		/// <param name="addToCache">True to register the region with its worksheet, so it follows shifts of cells.</param>
		internal WorksheetRegion(Worksheet worksheet, int firstRow, int firstColumn, int lastRow, int lastColumn, bool addToCache)
		{
			if (worksheet == null)
				throw new ArgumentNullException("worksheet");

			if (firstRow > lastRow || firstColumn > lastColumn || firstRow < 0 || firstColumn < 0)
				throw new ArgumentException(Utilities.GetString("LE_ArgumentException_InvalidRegion"));

			_worksheet = worksheet;
			_address = new WorksheetRegionAddress(firstRow, lastRow, (short)firstColumn, (short)lastColumn);

			if (addToCache)
			{
				WorksheetRegion existing;
				worksheet.AddCachedRegion(this, out existing, true);
			}
		}

		#endregion // Constructor

		#region Properties

		/// <summary>The worksheet; null once all the region's cells were deleted.</summary>
		public Worksheet Worksheet { get { return _worksheet; } }

		internal WorksheetRegionAddress Address { get { return _address; } }

		public int FirstRow { get { return _address.FirstRowIndex; } }

		public int LastRow { get { return _address.LastRowIndex; } }

		public int FirstColumn { get { return _address.FirstColumnIndex; } }

		public int LastColumn { get { return _address.LastColumnIndex; } }

		internal short FirstColumnInternal { get { return _address.FirstColumnIndex; } }

		internal short LastColumnInternal { get { return _address.LastColumnIndex; } }

		internal int Height { get { return _address.Height; } }

		internal int Width { get { return _address.Width; } }

		internal bool IsSingleCell { get { return _address.IsSingleCell; } }

		/// <summary>The first row of the region.</summary>
		internal WorksheetRow TopRow { get { return _worksheet.Rows[_address.FirstRowIndex]; } }

		#endregion // Properties

		#region Methods

		public bool Contains(int rowIndex, int columnIndex)
		{
			return _address.Contains(rowIndex, columnIndex);
		}

		internal bool Contains(WorksheetRegion region)
		{
			return region != null && region._worksheet == _worksheet && _address.Contains(region._address);
		}

		public bool IntersectsWith(WorksheetRegion region)
		{
			return region != null && region._worksheet == _worksheet && _address.IntersectsWith(region._address);
		}

		internal bool IntersectsWith(WorksheetRegionAddress address)
		{
			return _address.IntersectsWith(address);
		}

		internal bool IntersectsWith(int firstRowIndex, short firstColumnIndex, int lastRowIndex, short lastColumnIndex)
		{
			return _address.IntersectsWith(new WorksheetRegionAddress(firstRowIndex, lastRowIndex, firstColumnIndex, lastColumnIndex));
		}

		/// <summary>
		/// Follows a shift of cells: a region of moved cells moves and one of deleted cells leaves
		/// its worksheet.
		/// </summary>
		internal ShiftAddressResult ShiftRegion(CellShiftOperation shiftOperation, bool keepSize)
		{
			if (_worksheet == null || shiftOperation.Worksheet != _worksheet)
				return ShiftAddressResult.NoShiftResult;

			WorksheetRegionAddress address = _address;
			ShiftAddressResult result = shiftOperation.ShiftRegionAddress(ref address, keepSize);
			if (result.DidShift == false)
				return result;

			if (result.IsDeleted)
				_worksheet = null;
			else
				_address = address;

			return result;
		}

		/// <summary>The cells of the region, row by row.</summary>
		public IEnumerator<WorksheetCell> GetEnumerator()
		{
			Worksheet worksheet = _worksheet;
			if (worksheet == null)
				yield break;

			for (int rowIndex = _address.FirstRowIndex; rowIndex <= _address.LastRowIndex; rowIndex++)
			{
				WorksheetRow row = worksheet.Rows[rowIndex];
				for (int column = _address.FirstColumnIndex; column <= _address.LastColumnIndex; column++)
					yield return row.Cells[column];
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		/// <summary>The A1 text of the region, such as "B3:D7".</summary>
		public override string ToString()
		{
			return this.ToString(this.Worksheet != null ? this.Worksheet.CellReferenceMode : CellReferenceMode.A1, false);
		}

		public string ToString(CellReferenceMode cellReferenceMode, bool includeWorksheetName)
		{
			return this.ToString(cellReferenceMode, includeWorksheetName, false, false);
		}

		/// <summary>The text of the region, after the worksheet's name where asked.</summary>
		public string ToString(CellReferenceMode cellReferenceMode, bool includeWorksheetName, bool useRelativeColumn, bool useRelativeRow)
		{
			string text = _address.ToString(useRelativeColumn, useRelativeRow, _worksheet != null ? _worksheet.CurrentFormat : WorkbookFormat.Excel2007, cellReferenceMode);
			if (includeWorksheetName && _worksheet != null)
				text = FormulaUtilities.CellAddress.GetSheetPrefix(_worksheet.Name) + text;
			return text;
		}

		/// <summary>The text of the region's formula reference, with its worksheet's name.</summary>
		internal string ToString(CellReferenceMode cellReferenceMode, CultureInfo culture)
		{
			return this.ToString(cellReferenceMode, true, false, false);
		}

		#endregion // Methods

		#region HorizontalSorter class

		/// <summary>Orders regions by their first row, then first column, then last row and column.</summary>
		internal sealed class HorizontalSorter : IComparer<WorksheetRegion>
		{
			internal static readonly HorizontalSorter Instance = new HorizontalSorter();

			private HorizontalSorter()
			{
			}

			public int Compare(WorksheetRegion x, WorksheetRegion y)
			{
				if (object.ReferenceEquals(x, y))
					return 0;

				int result = x.FirstRow.CompareTo(y.FirstRow);
				if (result == 0)
					result = x.FirstColumn.CompareTo(y.FirstColumn);
				if (result == 0)
					result = x.LastRow.CompareTo(y.LastRow);
				if (result == 0)
					result = x.LastColumn.CompareTo(y.LastColumn);
				return result;
			}
		}

		#endregion // HorizontalSorter class
	}

	/// <summary>Reads the values of the cells of regions.</summary>
	internal static class WorksheetRegionExtensions
	{
		/// <summary>
		/// The values of the cells of the regions, row by row; null for an empty cell. Formula
		/// cells give their calculated value where useCalculatedValues is true.
		/// </summary>
		internal static IEnumerable<object> GetCellValues(this IEnumerable<WorksheetRegion> regions, bool useCalculatedValues)
		{
			foreach (WorksheetRegion region in regions)
			{
				Worksheet worksheet = region.Worksheet;
				if (worksheet == null)
					continue;

				for (int rowIndex = region.FirstRow; rowIndex <= region.LastRow; rowIndex++)
				{
					WorksheetRow row = worksheet.Rows.GetIfCreated(rowIndex);
					for (int column = region.FirstColumn; column <= region.LastColumn; column++)
					{
						if (row == null)
							yield return null;
						else
							yield return useCalculatedValues ? row.GetCellValue(column) : row.GetCellValueInternal((short)column);
					}
				}
			}
		}
	}
}
