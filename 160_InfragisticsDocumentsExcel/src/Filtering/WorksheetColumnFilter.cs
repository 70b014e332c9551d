/*
 * Ties one filter to a single worksheet column within the owner's filter region, and passes the
 * owner's workbook, worksheet and data-area rows through to that filter. The column is stored as a
 * one-column region address derived from an index relative to the owner region. ShiftRegion moves
 * that address when cells shift, and CompareTo orders instances by absolute column. The filter is
 * attached afterwards through InitializeFilter, and OnFilterModified reports any change to it by
 * asking the owner to reapply filters.
 */
using System;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.OfficeOpenXml.Excel;

namespace Infragistics.Documents.Excel.Filtering
{
	internal class WorksheetColumnFilter : IFilterable, IWorkbookProvider, IWorksheetProvider, System.IComparable<WorksheetColumnFilter>
	{
		#region Constructors 

		/// <summary>
		/// Leaves the region and filter unset; InitializeRelativeIndex and InitializeFilter supply
		/// them.
		/// </summary>
		internal WorksheetColumnFilter( WorksheetFilterSettings owner )
		{
			_owner = owner;
		}

		internal WorksheetColumnFilter
		(
			WorksheetFilterSettings owner,
			int relativeColumnIndex
		)
			: this( owner )
		{
			this.InitializeRelativeIndex( relativeColumnIndex );
		}

		internal WorksheetColumnFilter( Worksheet worksheet )
			: this( worksheet.FilterSettings )
		{
		}

		internal WorksheetColumnFilter( Worksheet worksheet, int relativeColumnIndex )
			: this( worksheet.FilterSettings, relativeColumnIndex )
		{
		}

		internal void InitializeFilter( Filter filter )
		{
			_filter = filter;
		}

		internal void InitializeRelativeIndex( int relativeColumnIndex )
		{
			WorksheetRegionAddress region = _owner.Region.Address;
			// The relative index is added to the owner region's first column, and the address is
			// narrowed to that one column while keeping the region's rows: first column 3 plus
			// relative 2 gives columns 5 to 5.
			short absoluteColumnIndex = ( short ) ( region.FirstColumnIndex + relativeColumnIndex );

			_regionAddress = region
				.WithFirstColumnIndex( absoluteColumnIndex )
				.WithLastColumnIndex( absoluteColumnIndex );
		}

		#endregion Constructors 

		#region Methods 


		#region Internal Methods 

		internal ShiftAddressResult ShiftRegion
		(
			CellShiftOperation shiftOperation,
			ICellShiftOperationOverride operationOverride
		)
		{
			// The shift works on a copy, so the stored address changes only when the result
			// differs, and the return value reports whether it did.
			var originalRegion = _regionAddress;
			var region = originalRegion;

			shiftOperation.ShiftRegionAddress( ref region, false );

			if ( originalRegion == region )
				return ShiftAddressResult.NoShiftResult;

			_regionAddress = region;

			return ShiftAddressResult.DidShiftResult;
		}

		#endregion Internal Methods

		#region Public Methods 

		public void OnFilterModified()
		{
			_owner.ReapplyFilters();
		}

		#endregion Public Methods

		#endregion Methods


		#region IComparable<WorksheetColumnFilter> Members

		int System.IComparable<WorksheetColumnFilter>.CompareTo( WorksheetColumnFilter other )
		{
			// Null sorts before any instance; otherwise the order follows the absolute column
			// index.
			if ( other == null )
				return +1;

			return this.ColumnIndex.CompareTo( other.ColumnIndex );
		}

		#endregion

		#region Properties 


		#region Public 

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

		internal WorksheetFilterSettings FilterSettings
		{
			get
			{
				return _owner;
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
				// With no owner region the offset is 0, so the absolute column index is returned.
				int firstSortColumnIndex = _owner.Region != null
					? _owner.Region.FirstColumn
					: 0;

				return _regionAddress.FirstColumnIndex - firstSortColumnIndex;
			}
		}

		#endregion Public 

		#endregion Properties

		#region Fields 

		private readonly WorksheetFilterSettings _owner;
		private WorksheetRegionAddress _regionAddress;
		private Filter _filter;

		#endregion Fields

		#region IWorkbookProvider Members

		public Workbook Workbook
		{
			get
			{
				return ( ( IWorkbookProvider ) _owner ).Workbook;
			}
		}

		#endregion

		#region IWorksheetProvider Members

		public Worksheet Worksheet
		{
			get
			{
				return ( ( IWorksheetProvider ) _owner ).Worksheet;
			}
		}

		#endregion

		#region IFilterable Members

		public void GetDataAreaRowIndexes(out int dataAreaTopRowIndex, out int dataAreaBottomRowIndex)
		{
			var area = _owner.SortAndFilterAreaRegion;
			// Without a sort and filter area, both outputs are -1.
			if (area == null)
			{
				dataAreaBottomRowIndex = -1;
				dataAreaTopRowIndex = -1;
				return;
			}
			dataAreaTopRowIndex = area.FirstRow;
			dataAreaBottomRowIndex = area.LastRow;
		}

		#endregion
	}
}
