/*
 * Represents the filter on one column of a worksheet's auto-filter region, keeping that column as
 * a single-column region address spanning the auto-filter rows. The address is set from a column
 * offset within the auto-filter region and later moved by cell shift operations. Filter changes
 * trigger a reapply of all the worksheet's filters, and instances sort by absolute column index.
 */
using System; 
using System.Drawing;
using System.Runtime;

using Infragistics.Documents.Excel;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Sorting; 
using Infragistics.Documents;
using Infragistics.Documents.Excel.Filtering; 
using Infragistics.Documents.Excel.CalcEngine; using System.Globalization; using Infragistics.Documents.Excel.Serialization.OpenXml; using System.Xml;
namespace Infragistics.Documents.Excel.Filtering
{
	internal class WorksheetColumnFilter : IFilterable, IWorkbookProvider, IWorksheetProvider, System.IComparable<WorksheetColumnFilter> 
	{
		
		private readonly Worksheet _owner;
		
		private WorksheetRegionAddress _regionAddress;
		
		private Filter _filter = null;
		
		internal WorksheetColumnFilter(Worksheet owner)
		{
			this._owner = owner;
		}
		
		internal WorksheetColumnFilter(Worksheet owner, int relativeColumnIndex) : this (owner)
		{
			this.InitializeRelativeIndex(relativeColumnIndex);
		}
		
		internal void InitializeFilter(Filter filter)
		{
			_filter = filter;
		}
		
		internal void InitializeRelativeIndex(int relativeColumnIndex)
		{
			WorksheetRegionAddress autoFilterRegionAddress = _owner.FilterSettings.Region.Address;
			
			// Adds the offset to the region's first column; e.g. a region starting at column 3
			// with offset 2 gives column 5, and the address keeps the region's rows but narrows
			// first and last column to 5. The filter region must already be set when this runs.
			short regionColumnIndex = (short)(autoFilterRegionAddress.FirstColumnIndex + relativeColumnIndex);

			_regionAddress = autoFilterRegionAddress.WithFirstColumnIndex(regionColumnIndex).WithLastColumnIndex(regionColumnIndex);
		}
		
		public short ColumnIndex
		{
			get
			{
				return _regionAddress.FirstColumnIndex;
			}
		}
		
		public Filter Filter
		{
			get
			{
				return _filter;
			}
		}
		
		
		public WorksheetRegionAddress Region
		{
			get
			{
				return _regionAddress;
			}
		}
		
		
		public int RelativeColumnIndex
		{
			get
			{
				// With no filter region the base is 0, so the absolute column index is returned
				// unchanged.
				int relativeBase = _owner.FilterSettings.Region != null ? _owner.FilterSettings.Region.FirstColumn : 0;

				return _regionAddress.FirstColumnIndex - relativeBase;
			}
		}
		
		
		public Workbook Workbook
		{
			get
			{
				return _owner.Workbook;
			}
		}
		
		
		public Worksheet Worksheet
		{
			get
			{
				return _owner;
			}
		}
		
		public void OnFilterModified()
		{
			_owner.FilterSettings.ReapplyFilters();
		}
		
		internal ShiftAddressResult ShiftRegion(CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
		{
			WorksheetRegionAddress oldAddress = _regionAddress;
			WorksheetRegionAddress regionAddress = oldAddress;

			// Shifts a copy so the stored address changes only when the shift actually moved it,
			// letting callers tell the two results apart.
			shiftOperation.ShiftRegionAddress(ref regionAddress, false);

			if (oldAddress == regionAddress)
				return ShiftAddressResult.NoShiftResult;

			_regionAddress = regionAddress;
			
			return ShiftAddressResult.DidShiftResult;
		}
		
		int IComparable<WorksheetColumnFilter>.CompareTo(WorksheetColumnFilter other)
		{
			// A null other sorts before this filter.
			if (other == null)
				return 1;

			return this.ColumnIndex.CompareTo(other.ColumnIndex);
		}
		
		public void GetDataAreaRowIndexes(out int dataAreaTopRowIndex, out int dataAreaBottomRowIndex)
		{
			WorksheetRegion sortAndFilterRegion = _owner.FilterSettings.SortAndFilterAreaRegion;

			// Both indexes are -1 when there is no sort and filter area.
			if (sortAndFilterRegion == null)
			{
				dataAreaBottomRowIndex = -1;
				dataAreaTopRowIndex = -1;
				return;
			}
			
			dataAreaTopRowIndex = sortAndFilterRegion.FirstRow;
			dataAreaBottomRowIndex = sortAndFilterRegion.LastRow;
		}
	}
}
