using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Infragistics.Documents.Excel.ConditionalFormatting;
using Infragistics.Documents.Excel.Sorting;
using O15 = Infragistics.Documents.OfficeOpenXml.Excel;

namespace Infragistics.Documents.Excel.Filtering
{
	/// <summary>
	/// Contains filter settings for a <see cref="Worksheet"/>.
	/// </summary>
	/// <remarks>
	/// <p class="body">The WorksheetFilterSettings object is the entry point for worksheet filtering and sorting.  It defines the scope of filtering and sorting through its <see cref="Region"/> property.  You use this object to apply or modify filters and to sort ranges of data.</p>
	/// <p class="body">The <see cref="Region"/> property defines the filtering scope.  Once set, the client program can call the various Apply*Filter methods to set or replace filters.  You don't have to set settings on the WorksheetFilterSettings object for the filters to take effect.</p>
	/// <p class="body">For each data column in the <see cref="Region"/> there may be one or zero filter.  Without any filters, all rows in the region are visible.  Once one or more filters have been applied, rows that do not meet the criteria are no longer shown in the worksheet.</p>
	/// <p class="body">Each data column's filter operates on the assumption that the topmost row in the column contains all column header captions.  This assumption is based on how Microsoft Excel defines column filtering.</p>
	/// <p class="body">The client program sets the following two properties to define data columns:</p>
	/// <ul class="body">
	///		<li><see cref="Region"/> - defines the total extent of the filtering (i.e. the range of columns and rows).</li>
	/// </ul>
	/// <p class="body">By default, the <see cref="Region"/> property determines the range of rows to which filtering applies.  Client programs can apply filters to data range consisting of a single column by setting them individually. </p>
	/// <p class="body"><b>Note: </b>At most one filter can be applied to a given data column.</p>
	/// <p class="body">The following diagram identifies the various areas of a filtered data range.  The client program may set one or more column filters as shown in the diagram.  Each Apply*Filter method is associated with one or more of the filter types in the diagram.</p>
	/// <p class="body"><image xlink:href="excel_6.jpg"/></p>
	/// <p class="body">The end-user may change any filters and sort order at runtime (or the client program may change them programmatically through the WorksheetFilterSettings API).  If the client program sets a custom sort comparer, that comparer will be used to sort values in a column filter if that column is selected for sorting.  Otherwise, sorting will be based on default comparison rules for the values within the column according to Excel rules.</p>
	/// </remarks>
	/// <seealso cref="Worksheet.FilterSettings"/>
	/// <seealso cref="WorksheetFilterSettings.Region"/>
	/// <seealso cref="WorksheetFilterSettings.SortAndFilterAreaRegion"/>
	/// <seealso cref="Workbook.HasFormats"/>
	/// <seealso cref="Utilities.IsExcel97To2003Compatible(Workbook)"/>
	public class WorksheetFilterSettings : ISortSettingsOwner, IWorkbookProvider, IWorksheetProvider, IChangeInfoContext, ISheetProvider
	{
		private const int AddFilterID			= 0;
		private const int RegionID				= AddFilterID + 1;
		private const int RegionSnapshotID		= RegionID + 1;
		private const int RemoveFilterID		= RegionSnapshotID + 1;
		private const int NextID				= RemoveFilterID + 1;

		#region Constructor
		static WorksheetFilterSettings()
		{
			_ChangeInfos = CreateChangeInfos();
		}

		#endregion //Constructor

		#region Constructor

		internal WorksheetFilterSettings(Worksheet owner)
		{
			_owner = owner;
		}

		#endregion //Constructor	
    
		#region Properties

		#region Public
		#region Region
		/// <summary>
		/// Gets the region that represents the filtering scope. 
		/// </summary>
		/// <value>A <see cref="WorksheetRegion"/> that represents the extent of the filtering.  If this <see cref="WorksheetFilterSettings"/> is of a parent <see cref="Worksheet"/> collection, this value will always be null.</value>
		/// <remarks>
		/// <p class="body">If the WorksheetFilterSettings object is being used as part of a <see cref="Worksheet.FilterSettings"/> collection, this value will always be null.  This property will also be null until it is set by the user via the <see cref="WorksheetFilterSettings.SetRegion(string)"/> method.</p>
		/// <p class="body">The region consists of the fully qualified range of cells that make up the filtering.  The topmost row of the region contains the column headers. The rows below the first row contain the values that are filtered.</p>
		/// </remarks>
		public WorksheetRegion Region
		{
			get
			{
				if (_regionAddress == null)
					return null;

				return this._owner.GetCachedRegion(_regionAddress.Value);
			}
		}
		#endregion //Region

		#region SortAndFilterAreaRegion
		/// <summary>
		/// Gets the region of sortable and filterable cells.
		/// </summary>
		/// <value>A <see cref="WorksheetRegion"/> that is the <see cref="Region"/> without the first (header) row.  If this <see cref="WorksheetFilterSettings"/> is of a parent <see cref="Worksheet"/> collection, or the <see cref="Region"/> is null, or its height is less than two, this value will always be null.</value>
		/// <remarks>
		/// <p class="body">The region consists of the fully qualified range of cells that can be filtered and sorted.  The topmost row of the <see cref="Region"/> property is used for the column header edit regions of the user interface and not for filtering or sorting.</p>
		/// <p class="body">The SortAndFilterAreaRegion is effectively the <see cref="Region"/> with the first row removed.  It represents the area of cells that needs refiltering or resorting when the client program modifies the <see cref="Region"/>, <see cref="SortSettings"/> or filters.</p>
		/// </remarks>
		public WorksheetRegion SortAndFilterAreaRegion
		{
			get
			{
				if (_regionAddress == null || _regionAddress.Value.Height < 2)
					return null;

				// The header row is excluded. For example, rows 4–20 give a sort/filter area of
				// rows 5–20. Below two rows there is no data row, so the result is null.
				return this._owner.GetCachedRegion(_regionAddress.Value.WithFirstRowIndex(_regionAddress.Value.FirstRowIndex + 1));
			}
		}
		#endregion //SortAndFilterAreaRegion

		#region SortSettings

		/// <summary>
		/// Gets the object that specifies cell sorting behavior for the <see cref="Worksheet"/> in which it is contained;
		/// </summary>
		/// <value>The settings object associated with the worksheet to which this object belongs.  If this is a collection object (found on the <see cref="Worksheet"/> object), this value will always be null.</value>
		/// <remarks>
		/// <p class="body">The returned object can be used to apply sort criteria to a range of cells.  If there is no <see cref="Region"/>, or the region's height is less than two, this property will return null.</p>
		/// </remarks>
		/// <seealso cref="SortSettings"/>
		/// <seealso cref="Region"/>
		/// <seealso cref="WorksheetRegion.SortRows()"/>
		/// <seealso cref="WorksheetRegion.SortRows(Comparison{WorksheetRow})"/>
		/// <seealso cref="WorksheetRegion.SortRows(IComparer{WorksheetRow})"/>
		public RelativeIndexSortSettings SortSettings
		{
			get
			{
				if (_sortSettings == null)
				{
					// A sort condition is valid only if it lies within the current Region. The
					// lambda reads Region at validation time, not at creation.
					_sortSettings = new RelativeIndexSortSettings(this,
						item => item.ValidateInRegion(this.Region, WorksheetSortType.Rows));
				}
				return _sortSettings;
			}
		}

		#endregion //SortSettings

		#endregion // Public

		#region Internal

		internal int FiltersCount
		{
			get
			{
				return _filters == null ? 0 : _filters.Count;
			}
		}

		#region Filters
		private SortedList<WorksheetColumnFilter, WorksheetColumnFilter> Filters
		{
			get
			{
				if (null == _filters) 
					_filters = new SortedList<WorksheetColumnFilter, WorksheetColumnFilter>();

				return _filters;
			}
		}
        #endregion //Filters

        #region RegionAddress

        private WorksheetRegionAddress RegionAddress
		{
			get { return _regionAddress != null ? _regionAddress.Value : WorksheetRegionAddress.InvalidReference; }
			set
			{
				if (value.IsValid)
				{
					if (_regionAddress != null && _regionAddress.Value.Equals(value)) 
						return;
				}
				else if (_regionAddress == null)
					return;

				// cancel snapshot pending state if _regionAddress is being changed
				this._isSnapshottingRegion = false;
				_regionAddressSnaphot = null;

				_ChangeInfos[RegionID].UpdateProperty(this, value);
			}
		}
		private void SetRegionAddressCore(WorksheetRegionAddress value)
		{
			if (value.IsValid)
				_regionAddress = value;
			else
				_regionAddress = null;

			// With no undo steps queued for a different region, only the named reference needs
			// updating. Otherwise any queued filter add/remove undos whose recorded region now
			// matches are replayed.
			if (_pendingUndoFilterAdds == null &&
				_pendingUndoFilterRemoves == null)
			{
				// if there are no pending filter changes then the addition,
				// removal or selection of the range determines the new filtering
				// range and therefore its undo/redo counterpart will be applied.
				this.UpdateFilterAreaNamedReference(this._isSynchronizingFromNamedReference);
				return;
			}

			// Filtering is suspended while queued undos are replayed, so rows are refiltered once
			// in ResumeFiltering instead of once per filter.
			this.SuspendFiltering();

			try
			{
				List<RemoveFilterChangeInfo> removeFilterChanges;
				List<AddFilterChangeInfo> addFilterChanges;

				if (_pendingUndoFilterRemoves != null)
				{
					// while we iterate we can replace the store.
					removeFilterChanges = _pendingUndoFilterRemoves;
					_pendingUndoFilterRemoves = null;
					foreach (RemoveFilterChangeInfo info in removeFilterChanges)
					{
						// Only entries recorded against exactly this region address are replayed.
						// Entries for other addresses are discarded when the lists are cleared.
						if (info._filterAreaRegionAddress == value)
							UndoRemoveFilter(info, info._overallColumnIndex);
					}

					// Clearing both lists here drops pending add-undos too whenever removals were
					// pending, so the add loop below then does nothing.
					_pendingUndoFilterRemoves = null;
					_pendingUndoFilterAdds = null;
				}

				if (_pendingUndoFilterAdds != null)
				{
					// while we iterate we can replace the store.
					addFilterChanges = _pendingUndoFilterAdds;
					_pendingUndoFilterAdds = null;
					foreach (AddFilterChangeInfo info in addFilterChanges)
					{
						if (info._filterAreaRegionAddress == value)
							UndoAddFilter(info, info._relativeColumnIndex);

                        _pendingUndoFilterAdds = null;
					}
				}
			}
			finally
			{
				this.ResumeFiltering();
				// The named reference is updated after filtering resumes, whatever path was taken.
				// If the change came from that named reference, notifications are suppressed so
				// the sync does not loop back.
				this.UpdateFilterAreaNamedReference(this._isSynchronizingFromNamedReference);
			}
		}
		
		#endregion //RegionAddress

		#region RegionAddressSnapshot
		private WorksheetRegionAddress RegionAddressSnapshot
		{
			get { return _regionAddressSnaphot != null ? _regionAddressSnaphot.Value : WorksheetRegionAddress.InvalidReference; }
			set
			{
				_ChangeInfos[RegionSnapshotID].UpdateProperty(this, value);
			}
		}
		private void SetRegionAddressSnapshotCore(WorksheetRegionAddress value)
		{
			if (value.IsValid)
				_regionAddressSnaphot = value;
			else
				_regionAddressSnaphot = null;
		}
		#endregion //RegionAddressSnapshot

		#endregion //Internal 

		#endregion //Properties

		#region Methods

		#region Public

		#region ApplyAverageFilter
		/// <summary>
		/// Sets or changes the averaging filter for the specified column.
		/// </summary>
		/// <param name="relativeColumnIndex">The zero-based column position relative to the left of the filtering <see cref="Region"/>.</param>
		/// <param name="type">An <see cref="AverageFilterType"/> member that specifies the filtering behavior.</param>
		/// <returns>The newly created and applied average filter.</returns>
		/// <remarks>
		/// <p class="body">This method applies a filter that includes rows whose column value is less (or greater) than or equals to the average of column values in the unfiltered rows.  For example, if the <i>type</i> value is <b>BelowAverage</b>, then only those rows whose column value is below the average would be visible in the filtered data range.</p>
		/// </remarks>
        /// <exception cref="InvalidOperationException">
        /// <p class="body">The <see cref="RegionAddress"/> property is invalid.</p>
        /// </exception>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <p class="body">The <i>relativeColumnIndex</i> is outside the allowable range.</p>
		/// <p class="body">The <i>type</i> value is undefined.</p>
		/// </exception>
		public AverageFilter ApplyAverageFilter(int relativeColumnIndex, AverageFilterType type)
		{
			ValidateRelativeColumnIndex(relativeColumnIndex);

			WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this._owner, relativeColumnIndex);
			AverageFilter f = new AverageFilter(colFilter, type);
			this.ApplyColumnFilter(colFilter, f);
			return f;
		}
		#endregion //ApplyAverageFilter

		#region ApplyCustomFilter
		/// <summary>
		/// Sets or changes the custom filter using a single filtering condition for the specified column.
		/// </summary>
		/// <param name="relativeColumnIndex">The zero-based column position relative to the left of the filtering <see cref="Region"/>.</param>
		/// <param name="condition">A <see cref="CustomFilterCondition"/> that specifies the values to include in the filtering.</param>
		/// <returns>The newly created and applied custom filter.</returns>
		/// <remarks>
		/// <p class="body">Custom filters are used to include or exclude values according to user defined criteria within such that the filtering might not encompass simple equality.  For example, this type of filter is used to include date ranges or values greater than or less than a certain figure.  A maximum of two conditions can be provided within a custom filter.  If two conditions are specified, they are evaluated together using an operator as described for the <see cref="ApplyCustomFilter(int, CustomFilterCondition, CustomFilterCondition, ConditionalOperator)"/> method.</p>
		/// </remarks>
        /// <exception cref="InvalidOperationException">
        /// <p class="body">The <see cref="RegionAddress"/> property is invalid.</p>
        /// </exception>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <p class="body">The <i>relativeColumnIndex</i> is outside the allowable range.</p>
		/// <p class="body">The <i>condition1</i> value is undefined.</p>
        /// <p class="body">The <see cref="FilterOperatorType"/> property of the <i>condition</i> is <b>Invalid</b>.</p>
        /// <p class="body">The <see cref="FilterOperatorType"/> property of the <i>condition</i> is <b>BeginsWith</b>, <b>EndsWith</b> or <b>Contains</b> and the <see cref="FilterValue"/> property of the <i>condition</i> is not of a <see cref="CellValueType"/> <b>String</b>.</p>
		/// </exception>
		public CustomFilter ApplyCustomFilter(int relativeColumnIndex, CustomFilterCondition condition)
		{
			return this.ApplyCustomFilter(relativeColumnIndex, condition, null, ConditionalOperator.And);
		}

		/// <summary>
		/// Sets or changes the custom filter using two filtering conditions for the specified column.
		/// </summary>
		/// <param name="relativeColumnIndex">The zero-based column position relative to the left of the filtering <see cref="Region"/>.</param>
		/// <param name="condition1">A <see cref="CustomFilterCondition"/> that specifies the values to include in the filtering.</param>
		/// <param name="condition2">An optional <see cref="CustomFilterCondition"/> that further specifies the values to include in the filtering.  Use a <b>null</b> reference if this value is not required.</param>
		/// <param name="conditionalOperator">A <see cref="ConditionalOperator"/> that describes the logic combining the conditions.</param>
		/// <returns>The newly created and applied custom filter.</returns>
		/// <remarks>
		/// <p class="body">Custom filters are used to include or exclude values according to user defined criteria within such that the filtering might not encompass simple equality.  For example, this type of filter is used to include date ranges or values greater than or less than a certain figure.  A maximum of two conditions can be provided within a custom filter, <i>condition1</i> and <i>condition2</i>, joined by the <i>conditionalOperator</i>.  Example uses of these two parameters a follows:</p>
		/// <ul class="body">
		/// <li>Greater than 2000 AND less than 3000.</li>
		/// <li>Greater than 2000 OR Contains "Apple".</li>
		/// <li>Greater than 2000.</li>
		/// </ul>
		/// </remarks>
        /// <exception cref="InvalidOperationException">
        /// <p class="body">The <see cref="RegionAddress"/> property is invalid.</p>
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <p class="body">The <i>relativeColumnIndex</i> is outside the allowable range.</p>
        /// <p class="body">The <i>condition1</i> value is undefined.</p>
        /// <p class="body">The <see cref="FilterOperatorType"/> property of the <i>condition1</i> is <b>Invalid</b>.</p>
        /// <p class="body">The <see cref="FilterOperatorType"/> property of the <i>condition1</i> is <b>BeginsWith</b>, <b>EndsWith</b> or <b>Contains</b> and the <see cref="FilterValue"/> property of the <i>condition1</i> is not of a <see cref="CellValueType"/> <b>String</b>.</p>
        /// <p class="body">The <i>condition2</i> value is undefined.</p>
        /// <p class="body">The <see cref="FilterOperatorType"/> property of the <i>condition2</i> is <b>Invalid</b>.</p>
        /// <p class="body">The <see cref="FilterOperatorType"/> property of the <i>condition2</i> is <b>BeginsWith</b>, <b>EndsWith</b> or <b>Contains</b> and the <see cref="FilterValue"/> property of the <i>condition2</i> is not of a <see cref="CellValueType"/> <b>String</b>.</p>
        /// <p class="body">The <i>conditionalOperator</i> value is undefined.</p>
        /// <p class="body">The <i>conditionalOperator</i> value is not <b>None</b> and the <i>condition2</i> value is null.</p>
        /// </exception>
		public CustomFilter ApplyCustomFilter(int relativeColumnIndex, CustomFilterCondition condition1, CustomFilterCondition condition2, ConditionalOperator conditionalOperator)
		{
			ValidateRelativeColumnIndex(relativeColumnIndex);

			WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this._owner, relativeColumnIndex);
			CustomFilter f = new CustomFilter(colFilter, condition1, condition2, conditionalOperator);
			this.ApplyColumnFilter(colFilter, f);
			return f;
		}
		#endregion //ApplyCustomFilter

		#region ApplyDatePeriodFilter
		/// <summary>
		/// Sets or changes the date period filter for the specified column.
		/// </summary>
		/// <param name="relativeColumnIndex">The zero-based column position relative to the left of the filtering <see cref="Region"/>.</param>
		/// <param name="type">A <see cref="DatePeriodFilterType"/> member defining the meaning of the <i>value</i> parameter.</param>
		/// <param name="value">A value that relates to and depends on the <i>type</i>.</param>
		/// <returns>The newly created and applied date filter.</returns>
		/// <remarks>
		/// <p class="body">Date filters include or exclude rows within a filter column according to dates within the period specified by both of the parameters.  The <i>type</i> parameter specifies the units and behavior of this filter, and the <i>value</i> parameter specifies the period that this type of filter matches.  For example, a date filter with a type of <b>January</b> and a value of <b>3</b> identifies all values in the filter column which use dates with a month value of January in the third year of the gregorian calendar. If the <i>value</i> parameter were instead <b>18</b>, the year match is the nineteenth year, 1918.</p>
		/// </remarks>
        /// <exception cref="InvalidOperationException">
        /// <p class="body">The <see cref="RegionAddress"/> property is invalid.</p>
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <p class="body">The <i>relativeColumnIndex</i> is outside the allowable range.</p>
        /// <p class="body">The <i>type</i> value is undefined.</p>
        /// <p class="body">The <i>type</i> value is <b>January</b>, <b>February</b>, <b>March</b>, <b>April</b>, <b>May</b>, <b>June</b>, <b>July</b>, <b>August</b>, <b>September</b>, <b>October</b>, <b>November</b> or <b>December</b> and the <i>value</i> is less than <b>1</b> or greater than <b>12</b>.</p>
        /// </exception>
		public DatePeriodFilter ApplyDatePeriodFilter(int relativeColumnIndex, DatePeriodFilterType type, int value)
		{
			ValidateRelativeColumnIndex(relativeColumnIndex);


			WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this._owner, relativeColumnIndex);
			DatePeriodFilter f = new DatePeriodFilter(colFilter, type, value);
			this.ApplyColumnFilter(colFilter, f);
			return f;
		}		
		#endregion //ApplyDatePeriodFilter

        #region ApplyFillFilter

        /// <summary>
        /// Sets or changes the fill filter for the specified column.
        /// </summary>
        /// <param name="relativeColumnIndex">The zero-based column position relative to the left of the filtering <see cref="Region"/>.</param>
        /// <param name="fill">The <see cref="CellFill"/> to use to evaluate the filter.</param>
        /// <returns>The newly created and applied fill filter.</returns>
        /// <exception cref="InvalidOperationException">
        /// <p class="body">The <see cref="RegionAddress"/> property is invalid.</p>
        /// </exception>        
        /// <exception cref="ArgumentOutOfRangeException">
        /// <p class="body">The <i>relativeColumnIndex</i> is outside the allowable range.</p>
        /// </exception>
        /// <remarks>
        /// <p class="body">This filter is used to include cells whose fill matches the <i>fill</i> to the filtering.</p>
        /// </remarks>
        public FillFilter ApplyFillFilter(int relativeColumnIndex, CellFill fill)
        {
            this.ValidateRelativeColumnIndex(relativeColumnIndex);

            WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this._owner, relativeColumnIndex);
            FillFilter f = new FillFilter(colFilter, fill);
            this.ApplyColumnFilter(colFilter, f);
            return f;
        }
        #endregion//ApplyFillFilter

        #region ApplyFixedValuesFilter

        /// <summary>
        /// Sets or changes the grouped values filter for the specified column.
        /// </summary>
        /// <param name="relativeColumnIndex">The zero-based column position relative to the left of the filtering <see cref="Region"/>.</param>
        /// <param name="displayValues">An <see cref="IList"/> that contains formatted text values to include in the filtering.</param>
        /// <returns>The newly created and applied fixed values filter.</returns>
        /// <remarks>
        /// <p class="body">This filter is used to include cells whose value matches one of the items in the <i>displayValues</i> list to the filtering.  The values in the <i>displayValues</i> are compared to unfiltered values within the same relative column based upon formatted text categorization.  This is the way Microsoft Excel compares column values to this kind of filter.  The values in the <i>displayValues</i> list should correspond to values displayed by Microsoft Excel when this kind of filter is applied.  To determine whether a cell is filterable as a member of a list, call the <see cref="FixedValuesFilter.GetDisplayTextListForRegion"/> method.  This method returns a list of friendly formatted text from which to add to the <i>displayValues</i> list.</p>
        /// <p class="body">If the <i>displayValues</i> list is empty, no filtering takes place with this filter, and an exception is thrown upon the method call.</p>
        /// <p class="body">If a client program needs to clear a fixed values filter, simply re-apply the filter with an empty items list and then call the <see cref="ReapplyFilters"/> method.</p>
        /// <p class="body"><b>Note:</b> this method does not filter based upon formatted values of date cells.  If you would like to filter based upon formatted values of these cells, use the <see cref="ApplyFixedValuesFilter(int, bool, IEnumerable{FixedDateGroup})"/>.</p>
        /// </remarks>
        /// <exception cref="InvalidOperationException">
        /// <p class="body">The <see cref="RegionAddress"/> property is invalid.</p>
        /// <p class="body">The <i>displayValues</i> collection is empty.</p>
        /// </exception>        
        /// <exception cref="ArgumentOutOfRangeException">
        /// <p class="body">The <i>relativeColumnIndex</i> is outside the allowable range.</p>
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <p class="body">The <i>displayValues</i> parameter is null.</p>
        /// </exception>
        public FixedValuesFilter ApplyFixedValuesFilter(int relativeColumnIndex, bool includeBlanks, params string[] displayValues)
        {
            return this.ApplyFixedValuesFilter(relativeColumnIndex, includeBlanks, (IEnumerable<string>)displayValues);
        }

        /// <summary>
        /// Sets or changes the grouped values filter for the specified column.
        /// </summary>
        /// <param name="relativeColumnIndex">The zero-based column position relative to the left of the filtering <see cref="Region"/>.</param>
        /// <param name="displayValues">An <see cref="IEnumerable&lt;T&gt;"/> that contains formatted text values to include in the filtering.</param>
        /// <returns>The newly created and applied fixed values filter.</returns>
        /// <remarks>
        /// <p class="body">This filter is used to include cells whose value matches one of the items in the <i>displayValues</i> list to the filtering.  The values in the <i>displayValues</i> are compared to unfiltered values within the same relative column based upon formatted text categorization.  This is the way Microsoft Excel compares column values to this kind of filter.  The values in the <i>displayValues</i> list should correspond to values displayed by Microsoft Excel when this kind of filter is applied.  To determine whether a cell is filterable as a member of a list, call the <see cref="FixedValuesFilter.GetDisplayTextListForRegion"/> method.  This method returns a list of friendly formatted text from which to add to the <i>displayValues</i> list.</p>
        /// <p class="body">If the <i>displayValues</i> list is empty, no filtering takes place with this filter, and an exception is thrown upon the method call.</p>
        /// <p class="body">If a client program needs to clear a fixed values filter, simply re-apply the filter with an empty items list and then call the <see cref="ReapplyFilters"/> method.</p>
        /// <p class="body"><b>Note:</b> this method does not filter based upon formatted values of date cells.  If you would like to filter based upon formatted values of these cells, use the <see cref="ApplyFixedValuesFilter(int, bool, IEnumerable{FixedDateGroup})"/>.</p>
        /// </remarks>
        /// <exception cref="InvalidOperationException">
        /// <p class="body">The <see cref="RegionAddress"/> property is invalid.</p>
        /// <p class="body">The <i>displayValues</i> collection is empty.</p>
        /// </exception>        
        /// <exception cref="ArgumentOutOfRangeException">
        /// <p class="body">The <i>relativeColumnIndex</i> is outside the allowable range.</p>
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <p class="body">The <i>displayValues</i> parameter is null.</p>
        /// </exception>
        public FixedValuesFilter ApplyFixedValuesFilter(int relativeColumnIndex, bool includeBlanks, IEnumerable<string> displayValues)
        {
            if (displayValues == null)
                throw new ArgumentNullException("displayValues");

			ValidateRelativeColumnIndex( relativeColumnIndex );

			WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this._owner, relativeColumnIndex);
            FixedValuesFilter f = new FixedValuesFilter(colFilter);
            f.IncludeBlanks = includeBlanks;

            foreach (string displayValue in displayValues)
            {
                f.DisplayValues.Add(displayValue);
            }

            // An empty filter would accept no values, so it is rejected before any existing filter
            // for the column is replaced.
            if (f.IsEmpty)
                throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_FixedValuesFilterMustAcceptAValue"));

            this.ApplyColumnFilter(colFilter, f);
			return f;
		}

        /// <summary>
        /// Sets or changes the grouped values filter for the specified column.
        /// </summary>
        /// <param name="relativeColumnIndex">The zero-based column position relative to the left of the filtering <see cref="Region"/>.</param>
        /// <param name="dateGroups">An <see cref="IEnumerable&lt;T&gt;"/> that contains date groups to include into the filtering.  The <see cref="CalendarType"/> of the filter is defaulted to <b>Gregorian</b>.</param>
        /// <returns>The newly created and applied fixed values filter.</returns>
        /// <remarks>
        ///  <p class="body">This filter is used to include cells whose value matches one of the dates in the <i>dateGroups</i> list to the filtering.  The list is actually composed of date group elements, and morphs into more of these elements over time such as in the future months are empty since the user has not explicitly expanded any of the future years.  The value of the <see cref="CalendarType"/> is defaulted to <b>Gregorian</b> when using this overload.</p>
        /// <p class="body">If the <i>dateGroups</i> list is empty, no filtering takes place with this filter, and an exception is thrown upon the method call.</p>
        /// <p class="body">If a client program needs to clear a fixed values filter, simply re-apply the filter with an empty items list and then call the <see cref="ReapplyFilters"/> method.</p>
        /// </remarks>
        /// <exception cref="InvalidOperationException">
        /// <p class="body">The <see cref="RegionAddress"/> property is invalid.</p>
        /// <p class="body">The <i>dateGroups</i> collection is empty.</p>
        /// </exception>        
        /// <exception cref="ArgumentOutOfRangeException">
        /// <p class="body">The <i>relativeColumnIndex</i> is outside the allowable range.</p>
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <p class="body">The <i>dateGroups</i> parameter is null.</p>
        /// </exception>
        public FixedValuesFilter ApplyFixedValuesFilter(int relativeColumnIndex, bool includeBlanks, IEnumerable<FixedDateGroup> dateGroups)
        {
            return this.ApplyFixedValuesFilter(relativeColumnIndex, includeBlanks, CalendarType.Gregorian, dateGroups);
        }

        /// <summary>
        /// Sets or changes the grouped values filter for the specified column.
        /// </summary>
        /// <param name="relativeColumnIndex">The zero-based column position relative to the left of the filtering <see cref="Region"/>.</param>
        /// <param name="displayValues">An <see cref="IList"/> that contains formatted text values to include in the filtering.</param>
        /// <returns>The newly created and applied fixed values filter.</returns>
        /// <remarks>
        /// <p class="body">This filter is used to include cells whose value matches one of the date in the <i>dateGroups</i> list to the filtering.  The list is actually composed of date group elements, and morphs into more of these elements over time such as in the future months are empty since the user has not explicitly expanded any of the future years.  The <i>calendarType</i> parameter defines the set of dates contained within the filter.</p>
        /// <p class="body">If the <i>displayValues</i> list is empty, no filtering takes place with this filter, and an exception is thrown upon the method call.</p>
        /// <p class="body">If a client program needs to clear a fixed values filter, simply re-apply the filter with an empty items list and then call the <see cref="ReapplyFilters"/> method.</p>
        /// </remarks>
        /// <exception cref="InvalidOperationException">
        /// <p class="body">The <see cref="RegionAddress"/> property is invalid.</p>
        /// <p class="body">The <i>dateGroups</i> collection is empty.</p>
        /// </exception>        
        /// <exception cref="ArgumentOutOfRangeException">
        /// <p class="body">The <i>relativeColumnIndex</i> is outside the allowable range.</p>
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <p class="body">The <i>dateGroups</i> parameter is null.</p>
        /// </exception>
        public FixedValuesFilter ApplyFixedValuesFilter(int relativeColumnIndex, bool includeBlanks, CalendarType calendarType, params FixedDateGroup[] dateGroups)
        {
            return this.ApplyFixedValuesFilter(relativeColumnIndex, includeBlanks, calendarType, (IEnumerable<FixedDateGroup>)dateGroups);
        }

        /// <summary>
        /// Sets or changes the grouped values filter for the specified column.
        /// </summary>
        /// <param name="relativeColumnIndex">The zero-based column position relative to the left of the filtering <see cref="Region"/>.</param>
        /// <param name="displayValues">An <see cref="IEnumerable&lt;T&gt;"/> that contains formatted text values to include in the filtering.</param>
        /// <returns>The newly created and applied fixed values filter.</returns>
        /// <remarks>
        /// <p class="body">This filter is used to include cells whose value matches one of the date in the <i>dateGroups</i> list to the filtering.  The list is actually composed of date group elements, and morphs into more of these elements over time such as in the future months are empty since the user has not explicitly expanded any of the future years.  The <i>calendarType</i> parameter defines the set of dates contained within the filter.</p>
        /// <p class="body">If the <i>displayValues</i> list is empty, no filtering takes place with this filter, and an exception is thrown upon the method call.</p>
        /// <p class="body">If a client program needs to clear a fixed values filter, simply re-apply the filter with an empty items list and then call the <see cref="ReapplyFilters"/> method.</p>
        /// </remarks>
        /// <exception cref="InvalidOperationException">
        /// <p class="body">The <see cref="RegionAddress"/> property is invalid.</p>
        /// <p class="body">The <i>dateGroups</i> collection is empty.</p>
        /// </exception>        
        /// <exception cref="ArgumentOutOfRangeException">
        /// <p class="body">The <i>relativeColumnIndex</i> is outside the allowable range.</p>
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <p class="body">The <i>dateGroups</i> parameter is null.</p>
        /// </exception>
        public FixedValuesFilter ApplyFixedValuesFilter(int relativeColumnIndex, bool includeBlanks, CalendarType calendarType, IEnumerable<FixedDateGroup> dateGroups)
        {
            if (dateGroups == null)
                throw new ArgumentNullException("dateGroups");

            ValidateRelativeColumnIndex(relativeColumnIndex);

            WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this._owner, relativeColumnIndex);
            FixedValuesFilter f = new FixedValuesFilter(colFilter);
            f.CalendarType = calendarType;
            f.IncludeBlanks = includeBlanks;

            foreach (FixedDateGroup group in dateGroups)
            {
                f.DateGroups.Add(group);
            }

            // As with display values, a filter with no date groups and no blanks is rejected
            // before it is applied.
            if ( f.IsEmpty )
                throw new InvalidOperationException( Utilities.GetString("LE_InvalidOperationException_FixedValuesFilterMustAcceptAValue") );

            this.ApplyColumnFilter(colFilter, f);
			return f;
		}
		#endregion //ApplyFixedValuesFilter

        #region ApplyFontColorFilter

        /// <summary>
        /// Sets or changes the font color filter for the specified column.
        /// </summary>
        /// <param name="relativeColumnIndex">The zero-based column position relative to the left of the filtering <see cref="Region"/>.</param>
        /// <param name="fontColor">The <see cref="Color"/> to use to evaluate the filter.</param>
        /// <returns>The newly created and applied font color filter.</returns>
        /// <exception cref="InvalidOperationException">
        /// <p class="body">The <see cref="RegionAddress"/> property is invalid.</p>
        /// </exception>        
        /// <exception cref="ArgumentOutOfRangeException">
        /// <p class="body">The <i>relativeColumnIndex</i> is outside the allowable range.</p>
        /// </exception>
        /// <remarks>
        /// <p class="body">This filter is used to include cells whose font color  matches the <i>fontColor</i> to the filtering.</p>
        /// </remarks>
        public FontColorFilter ApplyFontColorFilter(int relativeColumnIndex, Color fontColor)
        {
            return this.ApplyFontColorFilter(relativeColumnIndex, Utilities.ToColorInfo(fontColor));
        }

        /// <summary>
        /// Sets or changes the font color filter for the specified column.
        /// </summary>
        /// <param name="relativeColumnIndex">The zero-based column position relative to the left of the filtering <see cref="Region"/>.</param>
        /// <param name="fontColorInfo">The <see cref="WorkbookColorInfo"/> to use to evaluate the filter.</param>
        /// <returns>The newly created and applied font color filter.</returns>
        /// <exception cref="InvalidOperationException">
        /// <p class="body">The <see cref="RegionAddress"/> property is invalid.</p>
        /// </exception>        
        /// <exception cref="ArgumentOutOfRangeException">
        /// <p class="body">The <i>relativeColumnIndex</i> is outside the allowable range.</p>
        /// </exception>
        /// <remarks>
        /// <p class="body">This filter is used to include cells whose font color  matches the <i>fontColorInfo</i> to the filtering.</p>
        /// </remarks>
        public FontColorFilter ApplyFontColorFilter(int relativeColumnIndex, WorkbookColorInfo fontColorInfo)
        {
            this.ValidateRelativeColumnIndex(relativeColumnIndex);

            WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this._owner, relativeColumnIndex);
            FontColorFilter f = new FontColorFilter(colFilter, fontColorInfo);
            this.ApplyColumnFilter(colFilter, f);
            return f;
        }

        #endregion//ApplyFontColorFilter

        #region ApplyIconFilter

        /// <summary>
        /// Sets or changes the icon filter for the specified column.
        /// </summary>
        /// <param name="relativeColumnIndex">The zero-based column position relative to the left of the filtering <see cref="Region"/>.</param>
        /// <param name="iconSet">A <see cref="FormatConditionIconSet"/> that identifies the icons in use.</param>
        /// <param name="iconIndex">If not null, identifies the zero-based index of the icon from the <i>iconSet</i> and the filtering will only include cells with that icon.  Use null to include cells with any icons.</param>
        /// <returns>The newly created and applied icon filter.</returns>
        /// <exception cref="InvalidOperationException">
        /// <p class="body">The <see cref="RegionAddress"/> property is invalid.</p>
        /// </exception>        
        /// <exception cref="ArgumentOutOfRangeException">
        /// <p class="body">The <i>relativeColumnIndex</i> is outside the allowable range.</p>
        /// <p class="body">The <i>iconSet</i> is not a defined value in the <see cref="FormatConditionIconSet"/> enum.</p>
        /// <p class="body">The <i>iconIndex</i> is less than zero or greater than the last valid index within the <i>iconSet</i>.</p>
        /// </exception>
        /// <remarks>
        /// <p class="body">Icon filters are applied to cells that may share an icon of the same type.  These icons include icons that are inserted via conditional formatting with an <see cref="IconSetConditionalFormat"/>, those inserted for a custom icon filter, and icons that are inserted as part of the <see cref="CustomIconCondition"/> in a <see cref="CustomConditionalFormat"/>.</p>
        /// </remarks>
        public IconFilter ApplyIconFilter(int relativeColumnIndex, FormatConditionIconSet iconSet, int? iconIndex)
        {
            Utilities.VerifyEnumValue(iconSet);

            // validate the iconIndex
            if (iconIndex.HasValue)
            {
                // The index is range-checked against the icon count of the chosen set, before
                // converting to the internal icon-set type.
                FormatConditionIcon[] allIcons = IconSetConditionalFormat.GetIcons(iconSet, false);

                if (iconIndex.Value < 0 || iconIndex.Value >= allIcons.Length)
                    throw new ArgumentOutOfRangeException("iconIndex");
            }

            return this.ApplyIconFilter(
                relativeColumnIndex, 
                Utilities.FromFormatConditionIconSet(iconSet), 
                iconIndex != null 
                    ? (uint?)iconIndex.Value
                    : null );
        }

        /// <summary>
        /// Sets or changes the icon filter for the specified column.
        /// </summary>
        /// <param name="relativeColumnIndex">The zero-based column position relative to the left of the filtering <see cref="Region"/>.</param>
        /// <param name="iconSet">A <see cref="ST_IconSetType"/>  that identifies the icons in use.</param>
        /// <param name="iconIndex">If not null, identifies the zero-based index of the icon from the <i>iconSet</i> and the filtering will only include cells with that icon.  Use null to include cells with any icons.</param>
        /// <returns>The newly created and applied icon filter.</returns>
        /// <exception cref="InvalidOperationException">
        /// <p class="body">The <see cref="RegionAddress"/> property is invalid.</p>
        /// </exception>        
        /// <exception cref="ArgumentOutOfRangeException">
        /// <p class="body">The <i>relativeColumnIndex</i> is outside the allowable range.</p>
        /// </exception>
        /// <remarks>
        /// <p class="body">The <i>iconSet</i> parameter identifies a string value which is used internally.</p>
        /// </remarks>
        internal IconFilter ApplyIconFilter(int relativeColumnIndex, O15.ST_IconSetType iconSet, uint? iconIndex)
        {
            this.ValidateRelativeColumnIndex(relativeColumnIndex);

            WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this._owner, relativeColumnIndex);
            IconFilter f = new IconFilter(colFilter, iconSet, iconIndex);
            this.ApplyColumnFilter(colFilter, f);
            return f;
        }

        #endregion//ApplyIconFilter

        #region ApplyRelativeDateRangeFilter
        /// <summary>
		/// Sets or changes the relative date range filter for the specified column.
		/// </summary>
		/// <param name="relativeColumnIndex">The zero-based column position relative to the left of the filtering <see cref="Region"/>.</param>
		/// <param name="offset">A <see cref="RelativeDateRangeOffset"/> determining how far back or forward from today's date the filtering will extend.</param>
		/// <param name="duration">A <see cref="RelativeDateRangeDuration"/> determining the length of the filter's date range.</param>
		/// <returns>The newly created and applied relative date range filter.</returns>
		/// <remarks>
        /// <p class="body">The filter will include rows that have a date that is between the range described by the <i>offset</i> and <i>duration</i> parameters from the current date on the user's computer.  For example, a <i>offset</i> of <i>PreviousYear</i> and a <i>duration</i> of <i>Year</i> will filter all of the rows with dates within the previous year.  A <i>offset</i> of <i>Previous</i> and a <i>duration</i> of <i>Days7</i> will include rows with dates in the last seven days.</p>
        /// </remarks>
        /// <exception cref="InvalidOperationException">
        /// <p class="body">The <see cref="RegionAddress"/> property is invalid.</p>
        /// </exception>        
        /// <exception cref="ArgumentOutOfRangeException">
        /// <p class="body">The <i>relativeColumnIndex</i> is outside the allowable range.</p>
        /// <p class="body">The <i>offset</i> value is undefined.</p>
        /// <p class="body">The <i>duration</i> value is undefined.</p>
        /// </exception>
        public RelativeDateRangeFilter ApplyRelativeDateRangeFilter(int relativeColumnIndex, RelativeDateRangeOffset offset, RelativeDateRangeDuration duration)
		{
			ValidateRelativeColumnIndex(relativeColumnIndex);

			WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this._owner, relativeColumnIndex);
			RelativeDateRangeFilter f = new RelativeDateRangeFilter(colFilter, offset, duration);
			this.ApplyColumnFilter(colFilter, f);
			return f;
		}
		#endregion //ApplyRelativeDateRangeFilter	
    
		#region ApplyTopOrBottomFilter
		/// <summary>
		/// Sets or changes the top or bottom filter for the specified column.
		/// </summary>
		/// <param name="relativeColumnIndex">The zero-based column position relative to the left of the filtering <see cref="Region"/>.</param>
		/// <returns>The newly created and applied top or bottom filter.</returns>
		/// <remarks>
		/// <p class="body">If this method is used to change an existing filter, the defaults are used for the filter's <see cref="TopOrBottomFilter.Type"/> and <see cref="TopOrBottomFilter.Value"/> properties.</p>
		/// <p class="body">Use the <see cref="ApplyTopOrBottomFilter(int, TopOrBottomFilterType, int)"/> to specify custom values for these properties.</p>
		/// </remarks>
        /// <exception cref="InvalidOperationException">
        /// <p class="body">The <see cref="RegionAddress"/> property is invalid.</p>
        /// </exception>        
        /// <exception cref="ArgumentOutOfRangeException">
        /// <p class="body">The <i>relativeColumnIndex</i> is outside the allowable range.</p>
        /// </exception>
        public TopOrBottomFilter ApplyTopOrBottomFilter(int relativeColumnIndex)
		{
			// The default is the top 10 values.
			return this.ApplyTopOrBottomFilter(relativeColumnIndex, TopOrBottomFilterType.TopValues, 10);
		}

		/// <summary>
		/// Sets or changes the top or bottom filter for the specified column.
		/// </summary>
		/// <param name="relativeColumnIndex">The zero-based column position relative to the left of the filtering <see cref="Region"/>.</param>
		/// <param name="type">A <see cref="TopOrBottomFilterType"/> that identifies the data subset choosing behavior of the filter and whether the value parameter is a percentage or a count.</param>
		/// <param name="value">Either a count or a percentage value relative to this filter's <i>type</i>.</param>
		/// <returns>The newly created and applied top or bottom filter.</returns>
        /// <exception cref="InvalidOperationException">
        /// <p class="body">The <see cref="RegionAddress"/> property is invalid.</p>
        /// </exception>        
        /// <exception cref="ArgumentOutOfRangeException">
        /// <p class="body">The <i>relativeColumnIndex</i> is outside the allowable range.</p>
        /// <p class="body">The <i>type</i> is undefined.</p>
        /// <p class="body">The <i>type</i> is <b>TopValues</b> or <b>BottomValues</b> and the <i>value</i> is less than <b>1</b> or greater than <b>500</b>.</p>
        /// <p class="body">The <i>type</i> is <b>TopPercent</b> or <b>BottomPercent</b> and the <i>value</i> is not a floating point value between <b>0.0</b> and <b>100.0</b>.</p>
        /// </exception>
        public TopOrBottomFilter ApplyTopOrBottomFilter(int relativeColumnIndex, TopOrBottomFilterType type, int value)
		{
			ValidateRelativeColumnIndex(relativeColumnIndex);

			WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this._owner, relativeColumnIndex);
			TopOrBottomFilter f = new TopOrBottomFilter(colFilter, type, value);
			this.ApplyColumnFilter(colFilter, f);
			return f;
		}
		#endregion //ApplyTopOrBottomFilter	
    
		#region ApplyYearToDateFilter
		/// <summary>
		/// Sets or changes the year to date filter for the specified column.
		/// </summary>
		/// <param name="relativeColumnIndex">The zero-based column position relative to the left of the filtering <see cref="Region"/>.</param>
		/// <returns>The newly created and applied year to date filter.</returns>
		/// <remarks>
		/// <p class="body">A year to date filter includes rows whose associated data column value's date occurs after the last month and day of the previous year and up to and including the current day in the current calendar.</p>
        /// </remarks>
        /// <exception cref="InvalidOperationException">
        /// <p class="body">The <see cref="RegionAddress"/> property is invalid.</p>
        /// </exception>        
        /// <exception cref="ArgumentOutOfRangeException">
        /// <p class="body">The <i>relativeColumnIndex</i> is outside the allowable range.</p>
        /// </exception>
        public YearToDateFilter ApplyYearToDateFilter(int relativeColumnIndex)
		{
			ValidateRelativeColumnIndex(relativeColumnIndex);

			WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this._owner, relativeColumnIndex);
			YearToDateFilter f = new YearToDateFilter(colFilter);
			this.ApplyColumnFilter(colFilter, f);
			return f;
		}
		#endregion //ApplyYearToDateFilter	

		#region ClearFilter
		/// <summary>
		/// Clears an existing filter for a specified data column.
		/// </summary>
		/// <param name="relativeColumnIndex">The zero-based column position relative to the left of the filtering <see cref="Region"/>.</param>
		/// <remarks>
		/// <p class="body">This method will remove a column filter if present for the specified column.  If a filter does not exist for the specified column, no method effect is applied.  After calling this method, the <see cref="Worksheet"/> object (and the user interface surface, if any) will still display the same number of columns as before, but any previously specified filter will no longer be enforced.</p>
		/// <p class="body">If a client program needs to clear a fixed values filter, simply re-apply the filter with an empty items list and then call the <see cref="ReapplyFilters"/> method.</p>
		/// </remarks>
		/// <seealso cref="ClearFilters()"/>
		/// <exception cref="InvalidOperationException">
		/// <p class="body">The <see cref="RegionAddress"/> property is invalid.</p>
		/// </exception>        
		/// <exception cref="ArgumentOutOfRangeException">
		/// <p class="body">The <i>relativeColumnIndex</i> is outside the allowable range.</p>
		/// </exception>
		public void ClearFilter(int relativeColumnIndex)
		{
			var colFilter = this.GetColumnFilter(relativeColumnIndex);
			if (null == colFilter) 
				return;

			this.ClearColumnFilterHelper(colFilter, false);
		}
		#endregion //ClearFilter

		#region ClearFilters
		/// <summary>
		/// Clears any filters specified for the filter region.
		/// </summary>
		/// <remarks>
		/// <p class="body">Using this method will clear all filter data columns.</p>
		/// <p class="body">If a client program needs to clear a fixed values filter, simply re-apply the filter with an empty items list and then call the <see cref="ReapplyFilters"/> method.</p>
		/// </remarks>
		/// <seealso cref="ClearFilter(int)"/>
		public void ClearFilters()
		{
			if (null == _filters || _filters.Count == 0) 
				return;
			
			object beginHandle = this.OnTransactionalChangeBegin(ExcelChangeAction.ClearTableFilters);

			// we want to suspend refiltering until we're done removing the
			// filters since removing them individually would result in filtering
			// each time via ReapplyFilters.
			try
			{
				this.SuspendFiltering();

				// A copy is iterated because each clear removes from _filters.
				var filters = new List<WorksheetColumnFilter>(_filters.Values);
				foreach (var filter in filters)
				{
					this.ClearColumnFilterHelper(filter, true);
				}
			}
			finally
			{
				this.ResumeFiltering();

				this.OnTransactionalChangeEnd(beginHandle);

			}
			
		}
		#endregion //ClearFilters

		#region ClearRegion
		/// <summary>
		/// Clears the filter region.
		/// </summary>
		/// <remarks>
        /// <p class="body">Setting this <see cref="WorksheetFilterSettings"/>'s <see cref="Region"/> to null deletes both the existing range of cells associated with this filtering, and any filters that this object describes.</p>
        /// </remarks>
        /// <exception cref="InvalidOperationException">
        /// <p class="body">This <see cref="WorksheetFilterSettings"/> represents a collection.  You can only set or clear the <see cref="Region"/> through the <see cref="WorksheetFilterSettings"/> in your <see cref="Worksheet.FilterSettings"/> object.  The filtering <see cref="Region"/> of this collection cannot be modified through this.</p>
        /// </exception>
		public void ClearRegion()
		{
			SetRegionInternal(null);
		}
		#endregion //ClearRegion	

		#region GetFilter
		/// <summary>
		/// Returns the <see cref="Filter"/> object for the specified column.
		/// </summary>
		/// <param name="relativeColumnIndex">The zero-based column position relative to the left of the filtering <see cref="Region"/>.</param>
		/// <returns>Returns the <see cref="Infragistics.Documents.Excel.Filtering.Filter"/> object for the column if it has one, otherwise null.</returns>
		/// <seealso cref="Infragistics.Documents.Excel.Filtering.Filter"/>
		public Filter GetFilter(int relativeColumnIndex)
		{
			if (_regionAddress == null)
				return null;

			var f = GetColumnFilter(relativeColumnIndex);
			if ( null == f) 
				return null;
			return f.Filter;
		} 
		#endregion //GetFilter
    
		#region ReapplyFilters
		/// <summary>
		/// Refilters all applicable rows according to the current column filters and region.
		/// </summary>
		/// <remarks>
		/// <p class="body">Call this method after performing any operation that could change the visibility of rows data, for example changing visible data values, adding or deleting rows, or shifting based upon moving cells.</p>
		/// <p class="body">If no <see cref="RegionAddress"/>, or the height of the <see cref="RegionAddress"/> is less than two, this method will do nothing.</p>
		/// </remarks>
		/// <exception cref="InvalidOperationException">
		/// <p class="body">The <see cref="RegionAddress"/> property is invalid.</p>
		/// </exception>        
		public void ReapplyFilters()
		{
            // there is a chance that reapplying filters could happen while we are 
            // in the process of rebuilding the filter ranges as part of the shifting
            // operation.
            //
            if (_isSnapshottingRegion)
                return;

			if ( null == _regionAddress || null == _filters || _regionAddress.Value.Height < 2 ) 
				return;

			Workbook workbook = this._owner.Workbook;
			if (workbook == null || workbook.IsLoading)
				return;

			// While suspended, only a flag is set. The last ResumeFiltering performs a single
			// refilter.
			if (0 < _suspendFilteringCount)
			{
				this.RefilterRequired = true;
				return;
			}

			this.ReapplyFiltersHelper();
		}

		private void ReapplyFiltersHelper()
		{
			this.RefilterRequired = false;

			if (null == _filters) 
				return;

			object beginHandle = this.OnTransactionalChangeBegin(ExcelChangeAction.ApplyTableFilters);

			var filters = new List<IFilterable>(_filters.Values);

			// The header row is excluded: rows run from the first data row to the last row of the
			// region.
			this._owner.ReapplyFilters(this._regionAddress.Value.FirstRowIndex + 1, this._regionAddress.Value.LastRowIndex, filters);

			this.OnTransactionalChangeEnd(beginHandle);
		}
		#endregion //ReapplyFilters

		#region ReapplySortConditions
		/// <summary>
		/// Resorts sortable rows of this filter range based on current user settings.
		/// </summary>
		/// <remarks>
		/// <p class="body">Call this method after performing any operation that could change the ordering of rows data, for example changing values, column header captions, adding or deleting rows or columns, or shifting based upon moving cells.</p>
		/// <p class="body">No exception will be thrown by this method if either the <see cref="Region"/> is null or its height is less than two rows.  Nor, will an exception be thrown if no <see cref="RelativeIndex"/> objects exist in the <see cref="SortSettings"/>.  In this case, the method simply returns without effect.  An exception <i>will</i> be thrown when the <see cref="Region"/> is set to a height less than two rows with <see cref="RelativeIndex"/> objects present in the <see cref="SortSettings"/>.</p>
		/// <p class="body">This method ignores the <see cref="WorksheetRegion.SuspendSorting"/> operation.  If a sort is invoked explicitly with either a <see cref="WorksheetRegion.SortRows()"/>, <see cref="WorksheetRegion.SortRows(IComparer{WorksheetRow})"/>, or <see cref="WorksheetRegion.SortRows(Comparison{WorksheetRow})"/> method and sorting has been suspended (through the <see cref="WorksheetRegion.SuspendSorting"/> method), the settings specified in this instance will be used in addition to the custom comparison.  Calling this method has no effect on sorting suspension.</p>
		/// </remarks>
		public void ReapplySortConditions()
		{
			if (this._isSnapshottingRegion)
				return;

			if ( null == _regionAddress || _regionAddress.Value.Height < 2 || null == _sortSettings || 0 == _sortSettings.SortConditions.Count ) 
				return;
			
			this.SortSettings.ReapplySortConditionsToCells();
		}
		#endregion //ReapplySortConditions

		#region SetRegion
		/// <summary>
		/// Sets the region for filtering.
		/// </summary>
		/// <param name="address">A string that defines the region of cells to use for filtering.</param>
		/// <remarks>
		/// <p class="body">The <i>address</i> parameter uses standard cell A1 or R1C1 selection syntax.  Refer to the <see cref="WorksheetRegionAddress"/> structure reference or our online help documentation for further information on this syntax.  The <i>address</i> parameter must be fully qualified with the sheet name and cells must be referenced as absolute.  Furthermore, the rules for Excel cell referencing are enforced and as such, the filtering range is invalidated if the <i>address</i> is set to a layout that overlaps any of the cells containing column filters current for the <see cref="WorksheetFilterSettings"/> to which this instance belongs.  To clear a filtering range, either call the <see cref="ClearRegion()"/> method or set the <i>address</i> parameter to null.  Deleting or inserting cells does not invalidate the filtering range as do collections such as <see cref="WorksheetRows"/>, <see cref="WorksheetColumns"/> and <see cref="Worksheet.HorizontalPagebreaks"/>.</p>
		/// </remarks>
		/// <exception cref="InvalidOperationException">
		/// <p class="body">The <i>address</i> parameter is fully qualified, but specifies a worksheet that is in a different Excel 2007 workbook.</p>
		/// <p class="body">The filter range would overlap a <see cref="WorksheetTable"/> or a previous filter region that was set.</p>
		/// <p class="body">There are two or more <see cref="Rows"/> found within the <i>address</i> which are sortable via the <b>SortSettings</b> collection on this <see cref="RelativeIndex"/>'s owning <see cref="WorksheetFilterSettings"/>.</p>
		/// </exception>        
		/// <exception cref="FormatException">
		/// <p class="body">The <i>address</i> parameter format is invalid.</p>
		/// </exception>
		public void SetRegion(string address)
		{
			this.SetRegion(address, this._owner.CellReferenceMode);
		}

		/// <summary>
		/// Sets the region for filtering.
		/// </summary>
		/// <param name="address">A string that defines the region of cells to use for filtering.</param>
		/// <param name="cellReferenceMode">A <see cref="CellReferenceMode"/> that specifies the cell reference mode with which to interpret the <i>address</i> parameter.</param>
		/// <remarks>
		/// <p class="body">The <i>address</i> parameter uses standard cell A1 or R1C1 selection syntax.  Refer to the <see cref="WorksheetRegionAddress"/> structure reference or our online help documentation for further information on this syntax.  The <i>address</i> parameter must be fully qualified with the sheet name and cells must be referenced as absolute.  Furthermore, the rules for Excel cell referencing are enforced and as such, the filtering range is invalidated if the <i>address</i> is set to a layout that overlaps any of the cells containing column filters current for the <see cref="WorksheetFilterSettings"/> to which this instance belongs.  To clear a filtering range, either call the <see cref="ClearRegion()"/> method or set the <i>address</i> parameter to null.  Deleting or inserting cells does not invalidate the filtering range as do collections such as <see cref="WorksheetRows"/>, <see cref="WorksheetColumns"/> and <see cref="Worksheet.HorizontalPagebreaks"/>.</p>
		/// </remarks>
		/// <exception cref="InvalidOperationException">
		/// <p class="body">The <i>address</i> parameter is fully qualified, but specifies a worksheet that is in a different Excel 2007 workbook.</p>
		/// <p class="body">The filter range would overlap a <see cref="WorksheetTable"/> or a previous filter region that was set.</p>
		/// <p class="body">There are two or more <see cref="Rows"/> found within the <i>address</i> which are sortable via the <b>SortSettings</b> collection on this <see cref="RelativeIndex"/>'s owning <see cref="WorksheetFilterSettings"/>.</p>
		/// </exception>        
		/// <exception cref="FormatException">
		/// <p class="body">The <i>address</i> parameter format is invalid.</p>
		/// </exception>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <p class="body">The <i>cellReferenceMode</i> parameter is undefined.</p>
		/// </exception>
		public void SetRegion(string address, CellReferenceMode cellReferenceMode)
		{
			this.SetRegionInternal(this._owner.GetRegion(address, cellReferenceMode));
		}
		#endregion //SetRegion

		#endregion //Public

		#region Internal

		#region SetRegionInternal
		internal void SetRegionInternal(WorksheetRegion region)
		{
			// Region changes from outside are ignored while a shift snapshot is in progress.
			// ShiftRegion owns the address during that window.
			if (this._isSnapshottingRegion)
				return;

			WorksheetRegionAddress newRegionAddress;

			if (region != null)
			{
				newRegionAddress = region.Address;

				if (this._regionAddress != null && this._regionAddress.Value == newRegionAddress)
					return;
			}
			else
			{
				if (this._regionAddress == null)
					return;

				newRegionAddress = WorksheetRegionAddress.InvalidReference;
			}

			if (region != null)
			{
				if (region.Worksheet != this._owner)
					throw new InvalidOperationException(Utilities.GetString("LE_ArgumentException_RegionMustBeOnSameWorksheet"));

				foreach (WorksheetTable table in this._owner.Tables)
				{
					if (region.IntersectsWith(table.WholeTableRegion))
						throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_OverlappingTable"));
				}

				// Every cell in the region is checked individually. Table cells, and values that
				// block regions, both make the range unusable as a filter area.
				foreach (WorksheetRow row in this._owner.Rows.GetItemsInRange(region.FirstRow, region.LastRow))
				{
					for (int columnIndex = region.FirstColumnInternal; columnIndex <= region.LastColumnInternal; columnIndex++)
					{
						if (row.GetCellAssociatedTableInternal((short)columnIndex) != null)
							throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_OverlappingTable"));

						IRegionBlockingSingleCellComponent blockingComponent = row.GetCellValueInternal((short)columnIndex) as IRegionBlockingSingleCellComponent;
						if (blockingComponent != null)
							blockingComponent.OwningValue.ThrowBlockingException();
					}
				}
			}

			// Filters and sort criteria are cleared, and the address is changed, inside one
			// transaction so undo restores them together.
			object beginHandle = this.OnTransactionalChangeBegin(ExcelChangeAction.ClearTableFilters);

			try
			{
				this.SuspendFiltering();
				this.ClearFilters();
				this.ClearSortCriteria();
			}
			finally
			{
				this.ResumeFiltering();
			}

			// The address is set after the filters are cleared. Their undo records then capture
			// the old region and replay only if it returns.
			this.RegionAddress = newRegionAddress;

			this.OnTransactionalChangeEnd(beginHandle);
		}
		#endregion //SetRegionInternal

		#region AddFilter
		internal void AddFilter(WorksheetColumnFilter colFilter)
		{
			this.Filters.Add(colFilter, colFilter);
		}
		#endregion //AddFilter

		#region GetSortRegion

		internal WorksheetRegion GetSortRegion( RelativeIndex index)
		{
			if (null == this._regionAddress || _regionAddress.Value.Height < 2) 
				return null;

			// The sort region is a single column, the RelativeIndex column, taken from the first
			// data row to the region's last row. Header is excluded.
			short columnIndex = (short) ( this._regionAddress.Value.FirstColumnIndex + index.Index );
			int rowStartIndex = this._regionAddress.Value.FirstRowIndex + 1;

			return this._owner.GetCachedRegion(new WorksheetRegionAddress( rowStartIndex, this._regionAddress.Value.LastRowIndex, columnIndex, columnIndex ));
		}

		#endregion //GetSortRegion

		#region OnCurrentFormatChanged
		internal void OnCurrentFormatChanged(WorkbookFormat oldFormat)
		{
			if (this._regionAddress == null)
				return;

			// Only a change from a newer format into the 97–2003 formats needs the region clamped.
			// Every other transition returns early.
			if (oldFormat == WorkbookFormat.Excel97To2003 || oldFormat == WorkbookFormat.Excel97To2003Template)
				return;

			WorkbookFormat newFormat = this._owner.CurrentFormat;

			if (newFormat != WorkbookFormat.Excel97To2003 &&
				newFormat != WorkbookFormat.Excel97To2003Template)
			{
				return;
			}

			int worksheetMaxRows = this._owner.Rows.MaxCount;
			int worksheetMaxColumns = this._owner.Columns.MaxCount;
			WorksheetRegionAddress filterRegionAddress = this._regionAddress.Value;

			// Converting to the 97–2003 format shrinks the sheet. If the region cannot keep at
			// least a header and one data row, or starts beyond the last column, all filter state
			// is discarded. The first row must be at most max rows minus two.
			if (filterRegionAddress.FirstRowIndex >= worksheetMaxRows - 1 ||
				filterRegionAddress.FirstColumnIndex >= worksheetMaxColumns)
			{
				this._regionAddress = null;
				this._sortSettings = null;
				this._filters = null;
                this._pendingUndoFilterAdds = null;
                this._pendingUndoFilterRemoves = null;

				this._regionAddressSnaphot = null;

				return;
			}

			// When the region only overhangs the smaller sheet, it is clipped to the last valid
			// row and column. Sort settings are told the new width.
			if (filterRegionAddress.LastRowIndex >= worksheetMaxRows ||
				filterRegionAddress.LastColumnIndex >= worksheetMaxColumns)
			{
				if (filterRegionAddress.LastRowIndex >= worksheetMaxRows)
					filterRegionAddress = filterRegionAddress.WithLastRowIndex(worksheetMaxRows - 1);

				if (filterRegionAddress.LastColumnIndex >= worksheetMaxColumns)
					filterRegionAddress = filterRegionAddress.WithLastColumnIndex((short)(worksheetMaxColumns - 1));

				this._regionAddress = filterRegionAddress;

				if (null != this._sortSettings)
					this._sortSettings.OnWidthChanged(filterRegionAddress.Width);

				if ( null != this._filters && this._filters.Count > 0 )
				{
                    List<WorksheetColumnFilter> removedColumnFilters = new List<WorksheetColumnFilter>();

                    foreach (WorksheetColumnFilter filter in this._filters.Keys)
                    {
                        if (filter.ColumnIndex > filterRegionAddress.LastColumnIndex)
                            removedColumnFilters.Add(filter);
                    }

                    // Region changed to the format's narrower bounds: any filter whose ColumnIndex
                    // is beyond the new last column is dropped. Removal is done after the key loop
                    // because a SortedList cannot be modified while it is being enumerated.
                    foreach (WorksheetColumnFilter filter in removedColumnFilters)
                        this._filters.Remove(filter);
				}
			}
		}
		#endregion //OnCurrentFormatChanged	
    
		#region OnWorkbookLoaded
		internal void OnWorkbookLoaded()
		{
			if (this._sortSettings != null)
				this._sortSettings.OnWorkbookLoaded();

			if (this._regionAddress != null)
			{
				bool hasTableOverlappingWithAutoFilterRange = false;
				foreach (WorksheetTable table in this._owner.Tables)
				{
					if (this._regionAddress.Value.IntersectsWith(table.WholeTableRegion.Address))
					{
						hasTableOverlappingWithAutoFilterRange = true;
						break;
					}
				}

				// An autofilter range that overlaps a table after load cannot coexist with it, so
				// the region and filters are dropped.
				if (hasTableOverlappingWithAutoFilterRange)
				{
					this._regionAddress = null;
					this._filters = null;
				}
			}
		} 
		#endregion //OnWorkbookLoaded

		#region ResumeFiltering
		internal void ResumeFiltering()
		{
			this._suspendFilteringCount--;
			// Refiltering happens only when the count drops to zero or below and a refilter was
			// requested during suspension. Suspend and Resume calls must be paired.
			if (this._suspendFilteringCount <= 0 && this.RefilterRequired)
			{
				this.RefilterRequired = false;
				this.ReapplyFilters();
			}
		} 
		#endregion //ResumeFiltering

		#region ShiftRegion
		internal ShiftAddressResult ShiftRegion(CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
		{
			Workbook wb = this._owner.Workbook;
			WorksheetRegionAddress shiftAddress = shiftOperation.RegionAddressBeforeShift;

			// Only full-row or full-column shifts, or shifts whose area contains the whole filter
			// region, can move it. Anything else leaves the region untouched.
			if ( !shiftAddress.IsFullColumnAddress( wb ) && 
				!shiftAddress.IsFullRowAddress( wb ) &&
				!shiftAddress.Contains(this.RegionAddress) )
				return ShiftAddressResult.NoShiftResult;

			WorksheetRegionAddress newRegionAddress = this.RegionAddress;
			bool regShiftAddress = true;

			// While the region is being snapshotted, the pending snapshot address is
			// the one that is shifted.
			// 
			bool refilterRequested = false;
			// During a snapshot, the pending snapshot address is the one reported as shifted. It
			// is used as-is rather than being shifted a second time.
			if ( this._isSnapshottingRegion )
			{
				if ( null == this._regionAddressSnaphot && null == this._regionAddress )
					return ShiftAddressResult.NoShiftResult;

				if ( null != this._regionAddressSnaphot )
				{
					regShiftAddress = false;
					newRegionAddress = this._regionAddressSnaphot.Value;
				}
			}
			else
			{
				if ( null == this._regionAddress )
					return ShiftAddressResult.NoShiftResult;
			}

			if ( regShiftAddress )
				shiftOperation.ShiftRegionAddress( ref newRegionAddress, false );
			
			if ( this.RegionAddress != newRegionAddress )
			{
				// A shift that collapses the region to zero width or height is treated as deleting
				// it. All filters and sort conditions are cleared, and rows are refiltered so no
				// row stays hidden by a filter that no longer exists.
				bool wasInvalidRegion = newRegionAddress.Width < 1 || newRegionAddress.Height < 1;
                bool wasSuspended = this._owner.Workbook.PreventUndoUnitCreation;

                if (wasInvalidRegion)
				{
                    this.ClearFilters();

					// Also need to clear the sort conditions.
					// 
					this.ClearSortCriteria( );

                    // Make sure we erase any visibility of the filters.
                    //
                    this.ReapplyFiltersHelper();
				}
				else if ( newRegionAddress.Width != this.RegionAddress.Width )
				{
                    if (this._sortSettings != null)
						this._sortSettings.OnShiftRegion( newRegionAddress, this.RegionAddress, shiftOperation );

					List<WorksheetColumnFilter> shiftedFilters = new List<WorksheetColumnFilter>( );

                    if (shiftOperation.InsertedRegionAddress != null &&
                        null != this._filters)
                    {
                        foreach (var kvp in this._filters)
                        {
                            WorksheetColumnFilter colFilter = kvp.Key;
                            if (colFilter.Region.FirstColumnIndex >= shiftOperation.InsertedRegionAddress.Value.FirstColumnIndex)
                            {
                                shiftedFilters.Add(colFilter);
                            }
                        }
                    }

                    if (shiftOperation.DeletedRegionAddress != null)
                    {
                        List<WorksheetColumnFilter> removedFilters = new List<WorksheetColumnFilter>();
                        if (null != this._filters)
                        {
                            foreach (KeyValuePair<WorksheetColumnFilter, WorksheetColumnFilter> kvp in this._filters)
                            {
                                WorksheetColumnFilter colFilter = kvp.Key;

                                if (colFilter.Region.FirstColumnIndex >= shiftOperation.DeletedRegionAddress.Value.FirstColumnIndex &&
                                    colFilter.Region.FirstColumnIndex <= shiftOperation.DeletedRegionAddress.Value.LastColumnIndex)
                                {
                                    // the cells are being removed, so just prune the filter
                                    if (shiftedFilters.Count > 0)
                                        shiftedFilters.Remove(kvp.Value);
                                    removedFilters.Add(kvp.Value);
                                }
                                else if (colFilter.Region.FirstColumnIndex >= shiftOperation.DeletedRegionAddress.Value.FirstColumnIndex)
                                {
                                    shiftedFilters.Add(kvp.Value);
                                }
                            }
                        }

                        if (removedFilters.Count > 0)
                        {
                            refilterRequested = true;

                            foreach (WorksheetColumnFilter filter in removedFilters)
                                this._filters.Remove(filter);
                        }
                    }

                    if (shiftedFilters.Count > 0)
                    {
                        // The remove-and-re-add below is internal bookkeeping for the shift. Undo
                        // unit creation is blocked so these steps are not recorded as user filter
                        // changes. The previous state is restored afterwards.
                        this._owner.Workbook.PreventUndoUnitCreation = true;

                        // Each filter is taken out, shifted and re-added, not shifted in place.
                        // The SortedList orders and finds filters by their key, so changing a key
                        // while it is stored would leave it in the wrong slot and Remove could no
                        // longer locate it.
                        foreach (WorksheetColumnFilter filter in shiftedFilters)
                        {
                            // remove the filter based upon its old hashcode
                            this._filters.Remove(filter);

                            // shift the filter to its new location
                            filter.ShiftRegion(shiftOperation, operationOverride);

                            // and re-add it again now that it has been updated
                            this._filters.Add(filter, filter);
                        }

                        this._owner.Workbook.PreventUndoUnitCreation = wasSuspended;
                    }
				}
				
				// While snapshotting, the field is written directly, bypassing the RegionAddress
				// setter. Going through the setter would cancel the snapshot and record an undo
				// step for an intermediate address.
				if ( this._isSnapshottingRegion )
				{
					if ( wasInvalidRegion )
						this._regionAddress = null;
					else
						this._regionAddress = newRegionAddress;
				}
				else
				{
					this.RegionAddress = wasInvalidRegion ? WorksheetRegionAddress.InvalidReference : newRegionAddress;
				}

                // Do this after we've updated our region address so we can examine that.
                //
                if (refilterRequested)
                    this.ReapplyFiltersHelper();

                // The FilterDatabase named reference is re-synced without creating undo units. The
                // shift operation itself is what gets undone.
                this._owner.Workbook.PreventUndoUnitCreation = true;
                this.UpdateFilterAreaNamedReference(false);
                this._owner.Workbook.PreventUndoUnitCreation = wasSuspended;

				return ShiftAddressResult.DidShiftResult;
			}
			return ShiftAddressResult.NoShiftResult;
		} 
		#endregion //ShiftRegion

		#region SnapshotRegionBegin
		internal void SnapshotRegionBegin()
		{
			this._isSnapshottingRegion = true;

			// We need to cache the _regionAddress at the point before ShiftRegion is called.
			// 
			this._regionAddressSnaphotBegin = this._regionAddress;
		}
		#endregion //SnapshotRegionBegin	
    
		#region SnapshotRegionEnd
		internal void SnapshotRegionEnd()
		{
			if ( !this._isSnapshottingRegion )
				return;

			this._isSnapshottingRegion = false;

			// The _regionAddressSnaphot is not supposed to be same as _regionAddress until it 
			// is synced up at the end by SnapshotRegionEnd call.
			// 
			this._regionAddressSnaphot = this._regionAddressSnaphotBegin;
			this.RegionAddressSnapshot = this.RegionAddress;
			this._regionAddressSnaphotBegin = null;
		}
		#endregion //SnapshotRegionEnd	

		#region SuspendFiltering
		internal void SuspendFiltering()
		{
			this._suspendFilteringCount++;
		}
		#endregion //SuspendFiltering

		#region SynchronizeWithNamedReference
		internal void SynchronizeWithNamedReference(NamedReference reference, bool clearExisting)
		{
            // This guard breaks the loop where updating the FilterDatabase name notifies back into
            // this method.
            if (_isUpdatingNamedReference)
                return;

			// While loading, a name that points at another worksheet's region is ignored instead
			// of throwing in SetRegionInternal.
			if ( null != this._owner && null != this._owner.Workbook && this._owner.Workbook.IsLoading )
			{
				WorksheetRegion region = reference.ReferencedRegion;
				if ( null != region && region.Worksheet != this._owner )
					return;
			}

			// Set while syncing so SetRegionAddressCore updates the named reference with
			// notifications suppressed.
			_isSynchronizingFromNamedReference = true;

			try
			{
				// When clearExisting is set, the region is cleared first so a reference equal to
				// the current address still resets filters and sort criteria. This step is skipped
				// during a snapshot.
				if ( clearExisting && !this._isSnapshottingRegion )
					this.SetRegionInternal( null );

				this.SetRegionInternal( reference.ReferencedRegion );
			}
			finally
			{
				_isSynchronizingFromNamedReference = false;
			}
		} 
		#endregion //SynchronizeWithNamedReference

        #region UpdateFilterDataBaseNamedReference

        internal void UpdateFilterDataBaseNamedReference(bool suppressNotifications, ref NamedReference namedRef, out bool shouldAdd)
        {
            // The caller must add a newly created reference to the hidden collection. An existing
            // one is updated in place.
            shouldAdd = namedRef == null;

            // The formula is "=" plus the absolute A1 address of the region, or just "=" when
            // there is no region.
            string formula = "=";

            if (this._regionAddress.HasValue)
            {
                var region = this.Region;
                formula += region.ToString(CellReferenceMode.A1, true, false, false);
            }

            this.UpdateSyncedNamedReference(formula, suppressNotifications, ref namedRef);
        }

        #endregion//UpdateFilterDataBaseNamedReference

		#endregion //Internal
    
		#region Private

        #region AddColumnFilterHelper

        private void AddColumnFilterHelper(WorksheetColumnFilter columnFilter, bool wasTransactionStarted)
        {
            object beginHandle = wasTransactionStarted
                ? null
                : this.OnTransactionalChangeBegin(ExcelChangeAction.Filter);

            Workbook workbook = this._owner.Workbook;
            ChangeInfo colIndexInfo = _ChangeInfos[AddFilterID];
            AddFilterChangeInfo context = new AddFilterChangeInfo(columnFilter);
            // The indexer assigns rather than Add, so a filter with an equal key overwrites the
            // old entry instead of throwing.
            _filters[columnFilter] = columnFilter;
            this.ReapplyFilters();
            // The undo record stores the relative column index: -1 old, index new. Undo then
            // removes the filter at the same relative position, but only if the region is
            // unchanged.
            colIndexInfo.OnChangeProcessed(context, -1, context._relativeColumnIndex);

            // A null handle means the caller already opened the transaction, or the workbook has
            // no owner. In that case the caller's transaction owns the after-change step.
            if (beginHandle != null)
                colIndexInfo.OnAfterChange(workbook, beginHandle);

            this.OnTransactionalChangeEnd(beginHandle);
        }

        #endregion//AddColumnFilterHelper

        #region ApplyColumnFilter

        private void ApplyColumnFilter(WorksheetColumnFilter columnFilter, Filter filter)
        {
            // apply the filter so the undo will work properly and identify the filter prior to its current state
            columnFilter.InitializeFilter(filter);


            object beginHandle = this.OnTransactionalChangeBegin(ExcelChangeAction.Filter);

            if (this._filters == null)
                this._filters = new SortedList<WorksheetColumnFilter, WorksheetColumnFilter>();
            else
            {
                // clear any existing filter for this column so that an undo
                // will restore it.
                short columnIndex = columnFilter.ColumnIndex;

                // _filters is sorted by column index, so the scan skips lower columns and stops at
                // the first higher one. At most one filter per column exists, and it is cleared
                // through the undo-recording helper so an undo restores it.
                for (int i = this._filters.Count, j = 0; j < i; j++)
                {
                    WorksheetColumnFilter remove = this._filters.Keys[j];
                    short removeIndex = remove.ColumnIndex;

                    if (removeIndex < columnIndex)
                        continue;
                    else if (removeIndex > columnIndex)
                        break;

                    this.ClearColumnFilterHelper(remove, true);
                    break;
                }
            }

            this.AddColumnFilterHelper(columnFilter, true);
            this.OnTransactionalChangeEnd(beginHandle);
        }
        #endregion//ApplyColumnFilter

        #region ClearColumnFilterHelper

        private void ClearColumnFilterHelper(WorksheetColumnFilter columnFilter, bool wasTransactionStarted)
        {
            object beginHandle = wasTransactionStarted
                ? null
                : this.OnTransactionalChangeBegin(ExcelChangeAction.ClearTableFilters);

            Workbook workbook = this._owner.Workbook;
            ChangeInfo colIndexInfo = _ChangeInfos[RemoveFilterID];
            RemoveFilterChangeInfo context = new RemoveFilterChangeInfo(columnFilter);
            this._filters.Remove(columnFilter);
            this.ReapplyFilters();
            
            // The record keeps the absolute column and the Filter object so undo can rebuild an
            // equivalent filter. If the region differs at undo time, the restore is deferred.
            colIndexInfo.OnChangeProcessed(context, -1, context._overallColumnIndex);

            if (beginHandle != null)
                colIndexInfo.OnAfterChange(workbook, beginHandle);
        }

        #endregion//ClearColumnFilterHelper	

        #region ClearSortCriteria

        private void ClearSortCriteria()
		{
			if (this._sortSettings != null)
				this._sortSettings.SortConditions.Clear();
		}

		#endregion //ClearSortCriteria
	
		#region GetColumnFilter
		private WorksheetColumnFilter GetColumnFilter(int relativeColumnIndex)
		{
			// This throws when there is no region or the index is out of range, so ClearFilter
			// reports bad input rather than silently doing nothing.
			ValidateRelativeColumnIndex(relativeColumnIndex);

			if ( null == _filters || _filters.Count == 0 || null == _regionAddress )
				return null;

			// Relative index plus the region's first column gives the sheet column. For example,
			// region starting at column 3 with relative index 2 gives column 5. The sorted scan
			// then stops early.
			var overallColumnIndex = ( short ) (relativeColumnIndex + _regionAddress.Value.FirstColumnIndex);

            int count = this._filters.Count;

            for (int i = 0; i < count; i++)
			{
                WorksheetColumnFilter key = this._filters.Keys[i];
                short columnIndex = key.ColumnIndex;

                if (columnIndex < overallColumnIndex) continue;
                if (columnIndex > overallColumnIndex) break;
                return key;
			}

			return null;
		} 
		#endregion //GetColumnFilter
    
		#region GetFlag

		private bool GetFlag(WorksheetFilterFlags flag)
		{
			return (this._flags & flag) == flag;
		}

		#endregion //GetFlag
	
		#region RefilterRequired

		private bool RefilterRequired
		{
			get { return this.GetFlag(WorksheetFilterFlags.RefilterRequired); }
			set { this.SetFlag(WorksheetFilterFlags.RefilterRequired, value); }
		}

		#endregion //RefilterRequired

		#region SetFlag
		private void SetFlag(WorksheetFilterFlags flag, bool value)
		{
			if (value)
				this._flags |= flag;
			else
				this._flags = (WorksheetFilterFlags)((byte)this._flags & ~(byte)flag);
		}
	
		#endregion //SetFlag	

        #region UpdateSyncedNamedReference

        private void UpdateSyncedNamedReference(string formula, bool suppressNotifications, ref NamedReference namedRef)
        {
            string name = NamedReferenceBase.NameFromBuiltInName(BuiltInName.FilterDatabase);

            if (namedRef == null)
            {
                Worksheet parent = this._owner;
                NamedReferenceCollection collection = null;

                if (parent.Workbook != null)
                    collection = parent.Workbook.NamedReferences;

                namedRef = new NamedReference(collection, parent);
                // Initializing mode is held while formula and name are set, so the new reference
                // raises no change notifications half-built.
                namedRef.IsInitializing = true;
                namedRef.SetFormula(formula, CellReferenceMode.A1);
                namedRef.Name = name;
                namedRef.Hidden = true;
                namedRef.IsInitializing = false;

                return;
            }

            if (suppressNotifications)
                namedRef.IsInitializing = true;

            namedRef.SetFormula(formula, CellReferenceMode.A1);

            if (suppressNotifications)
                namedRef.IsInitializing = false;
        }

        #endregion//UpdateSyncedNamedReference

        #region UpdateFilterAreaNamedReference
        private void UpdateFilterAreaNamedReference(bool suppressNotifications)
		{
			this._isUpdatingNamedReference = true;

			try
			{
				Workbook workbook = this._owner.Workbook;

				if (workbook != null)
				{
					string name = NamedReferenceBase.NameFromBuiltInName( BuiltInName.FilterDatabase );

					var namedRef = workbook.GetNormalNamedItem(name, this._owner) as NamedReference;

					// With no region, the hidden FilterDatabase name is removed. Otherwise it is
					// created or updated to match the region.
					if ( null == this._regionAddress )
					{
						if ( namedRef != null )
							workbook.HiddenNamedReferences.Remove( namedRef );
					}
					else
					{
                        bool shouldAdd;
                        this.UpdateFilterDataBaseNamedReference(false, ref namedRef, out shouldAdd);

                        if (shouldAdd)
							workbook.HiddenNamedReferences.Add( namedRef );
					}
				}
			}
			finally
			{
				this._isUpdatingNamedReference = false;
			}
		} 
		#endregion //UpdateFilterAreaNamedReference	
    
		#region ValidateRelativeColumnIndex
		private void ValidateRelativeColumnIndex(int relativeColumnIndex)
		{
			// Every Apply*Filter relies on this: a region must exist and 0 <= relativeColumnIndex
			// < region width.
			if ( null == this._regionAddress ) 
				throw new InvalidOperationException( "No region specified." );

			if (relativeColumnIndex < 0 || relativeColumnIndex >= this._regionAddress.Value.Width)
				throw new ArgumentOutOfRangeException( "relativeColumnIndex" );
		}
		#endregion //ValidateRelativeColumnIndex	

		#region CreateChangeInfo
		private static ChangeInfo CreateChangeInfo<TValue>(
			string name, 
			ExcelChangeAction action, 
			Func<WorksheetFilterSettings, TValue> getter,
			Action<WorksheetFilterSettings, TValue> setter,
			Action<WorksheetFilterSettings, TValue> setterCore = null,
			bool isUndoable = true, bool isTransactional = false,
			WorksheetPermissions permissionsRequired = WorksheetPermissions.None)
		{
			return new ChangeInfo<WorksheetFilterSettings, TValue>(
				name, action, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional);
		}

		private static ChangeInfo CreateChangeInfo<TContext, TValue>(
			string name, 
			ExcelChangeAction action, 
			Func<TContext, TValue> getter,
			Action<TContext, TValue> setter,
			Action<TContext, TValue> setterCore = null,
			bool isUndoable = true, bool isTransactional = false,
			// Use Edit Objects permission to apply or remove filters.
			WorksheetPermissions permissionsRequired
				= WorksheetPermissions.EditObjects
				| WorksheetPermissions.EditScenarios )
			where TContext : IChangeInfoContext
		{
			return new ChangeInfo<TContext, TValue>(
				name, action, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional);
		}
		#endregion //CreateChangeInfo
		
		#region CreateChangeInfos
		private static ChangeInfo[] CreateChangeInfos()
		{
			// The ID constants index this array, and NextID is its length. A new change kind needs
			// a new ID before NextID.
			ChangeInfo[] infos = new ChangeInfo[NextID];

			// note we track the general relativeColumnIndex so we can apply the same
			// filter if its added back in.
			ChangeInfo.PopulateArray(infos, AddFilterID, CreateChangeInfo<AddFilterChangeInfo, int>("AddFilter", ExcelChangeAction.Filter, 
					d=>d._relativeColumnIndex,
					(d, v) => UndoAddFilter(d, v),
					isTransactional: true));

			ChangeInfo.PopulateArray(infos, RegionID, CreateChangeInfo<WorksheetRegionAddress>("RegionAddress", ExcelChangeAction.Filter, 
					d => d.RegionAddress,
					(d, v) => d.RegionAddress = v,
					(d, v) => d.SetRegionAddressCore(v),
					isTransactional: true));

			// The snapshot property is undoable but not transactional. It lets undo restore the
			// pre-shift address recorded at SnapshotRegionEnd.
			ChangeInfo.PopulateArray(infos, RegionSnapshotID, CreateChangeInfo<WorksheetRegionAddress>("RegionAddress", ExcelChangeAction.Filter, 
					d => d.RegionAddressSnapshot,
					(d, v) => d.RegionAddressSnapshot = v,
					(d, v) => d.SetRegionAddressSnapshotCore(v)));

			ChangeInfo.PopulateArray(infos, RemoveFilterID, CreateChangeInfo<RemoveFilterChangeInfo, int>("RemoveFilter", ExcelChangeAction.ClearTableFilters,
					d => d._overallColumnIndex,
					// Use Edit Object permission to remove filters.
					(d, v) => UndoRemoveFilter(d, v),
					isTransactional: true,
					permissionsRequired: WorksheetPermissions.EditObjects | WorksheetPermissions.EditScenarios));

			return infos;
		}
		#endregion //CreateChangeInfos

		#region OnTransactionalChangeBegin
		private object OnTransactionalChangeBegin(ExcelChangeAction changeType)
		{
			Workbook wb = this._owner.Workbook;

			// No transaction is opened when there is no workbook or it has no owner. The null
			// handle then makes OnTransactionalChangeEnd a no-op.
			if ( null == wb || !wb.HasOwner )
				return null;

			return wb.OnTransactionalChangeBegin( this._owner, changeType, null );
		} 
		#endregion //OnTransactionalChangeBegin	
	
		#region OnTransactionalChangeEnd
		private void OnTransactionalChangeEnd( object beginReturnValue )
		{
			if ( null != beginReturnValue )
			{
				Workbook wb = this._owner.Workbook;

				if ( null != wb )
				{
					wb.OnTransactionalChangeEnd( beginReturnValue );
				}
			}
		} 
		#endregion //OnTransactionalChangeEnd	
    
		#region UndoAddFilter
		private static void UndoAddFilter(AddFilterChangeInfo context, int index)
		{
			Worksheet worksheet = (Worksheet)context.Sheet;
			WorksheetFilterSettings settings = worksheet.FilterSettings;

			// we remove the filter associated with the same filter area as when it was added
            if (settings.RegionAddress == context._filterAreaRegionAddress)
                settings.ClearFilter(context._relativeColumnIndex);
            else
            {
                if (settings._pendingUndoFilterAdds == null)
                    settings._pendingUndoFilterAdds = new List<AddFilterChangeInfo>();
                settings._pendingUndoFilterAdds.Add(context);
            }
        }

		#endregion //UndoAddFilter	
    
		#region UndoRemoveFilter
		private static void UndoRemoveFilter(RemoveFilterChangeInfo context, int index)
		{
			Worksheet worksheet = (Worksheet)context.Sheet;
			WorksheetFilterSettings settings = worksheet.FilterSettings;

			// we add the filter cached for this column which was created with the same filter area as when we removed it
			if (settings.RegionAddress == context._filterAreaRegionAddress)
			{
				// create a fresh object to hold the filter area so we don't affect some existing record
				WorksheetColumnFilter columnFilter = new WorksheetColumnFilter(worksheet, context._overallColumnIndex - settings.RegionAddress.FirstColumnIndex);
				columnFilter.InitializeFilter(context._filter);
				settings.AddColumnFilterHelper(columnFilter, false);
			}
			else
			{
                if (settings._pendingUndoFilterRemoves == null)
					settings._pendingUndoFilterRemoves = new List<RemoveFilterChangeInfo>();
                settings._pendingUndoFilterRemoves.Add(context);
			}
		}

		#endregion //UndoRemoveFilter	
    
		#region ISortSettingsOwner Members

		void ISortSettingsOwner.OnSortSettingsModified()
		{
			this.ReapplySortConditions();
		}

		System.Globalization.CultureInfo ISortSettingsOwner.Culture
		{
			get { return this._owner.Culture; }
		}

		WorksheetRegion ISortSettingsOwner.SortRegion 
		{
			get { return this.SortAndFilterAreaRegion; }
		}

		#endregion //ISortSettingsOwner Members

		#region IWorkbookProvider Members

		Workbook IWorkbookProvider.Workbook
		{
			get { return this._owner.Workbook; }
		}

		#endregion //IWorkbookProvider Members

		#region IWorksheetProvider Members

		Worksheet IWorksheetProvider.Worksheet
		{
			get { return this._owner; }
		}

		#endregion //IWorksheetProvider Members

		#region IChangeInfoContext Members

		object IChangeInfoContext.Source
		{
			get { return this; }
		}

		#endregion //IChangeInfoContext Members

		#region ISheetProvider Members

		Sheet ISheetProvider.Sheet
		{
			get { return this._owner; }
		}

		#endregion //ISheetProvider Members
    
		#endregion //Private

		#endregion //Methods  

		#region Nested Types

		#region AddFilterChangeInfo

		internal struct AddFilterChangeInfo : IChangeInfoContext, IWorkbookProvider, ISheetProvider
		{
			#region Member Variables
			private Worksheet _worksheet;
			internal readonly int _relativeColumnIndex;
			internal readonly WorksheetRegionAddress _filterAreaRegionAddress;
			#endregion //Member Variables

			#region Constructor
			internal AddFilterChangeInfo(WorksheetColumnFilter columnFilter)
			{
				this._worksheet = columnFilter.Worksheet;
				this._relativeColumnIndex = columnFilter.RelativeColumnIndex;
				// The region is captured at add time. Undo applies only while the filter settings
				// still have this exact region.
				this._filterAreaRegionAddress = this._worksheet.FilterSettings.RegionAddress;
			}
			#endregion //Constructor

			#region Workbook

			public Workbook Workbook { get { return this._worksheet.Workbook; } }
			#endregion // Workbook

			#region Sheet

			public Sheet Sheet { get { return this._worksheet; } }
			#endregion // Sheet

			#region IChangeInfoContext Members

			public object Source { get { return this._worksheet.FilterSettings; } }

			#endregion //IChangeInfoContext Members
		}
		#endregion //AddFilterChangeInfo

		#region RemoveFilterChangeInfo

		internal struct RemoveFilterChangeInfo : IChangeInfoContext, IWorkbookProvider, ISheetProvider
		{
			#region Member Variables

			private Worksheet _worksheet;
			internal Filter _filter;
			internal readonly short _overallColumnIndex;
			internal readonly WorksheetRegionAddress _filterAreaRegionAddress;
			#endregion //Member Variables

			#region Constructor
			internal RemoveFilterChangeInfo(WorksheetColumnFilter columnFilter)
			{
				this._worksheet = columnFilter.Worksheet;
				this._filter = columnFilter.Filter;
				this._overallColumnIndex = columnFilter.ColumnIndex;
				this._filterAreaRegionAddress = this._worksheet.FilterSettings.RegionAddress;
			}
			#endregion //Constructor

			#region Workbook

			public Workbook Workbook { get { return this._worksheet.Workbook; } }
			#endregion // Workbook

			#region Sheet

			public Sheet Sheet { get { return this._worksheet; } }
			#endregion // Sheet

			#region IChangeInfoContext Members

			public object Source { get { return this._worksheet.FilterSettings; } }

			#endregion //IChangeInfoContext Members		
		}

		#endregion //RemoveFilterChangeInfo

		#region WorksheetFilterFlags
		[System.Flags]
		private enum WorksheetFilterFlags : byte
		{
			RefilterRequired					= 0x01,
		}
		#endregion //WorksheetFilterFlags

		#endregion //Nested Types

		#region Data
        private List<AddFilterChangeInfo> _pendingUndoFilterAdds;
        private List<RemoveFilterChangeInfo> _pendingUndoFilterRemoves;

		// Allow snapshotting of the region.
		// 
		private WorksheetRegionAddress? _regionAddressSnaphot = null;
		private WorksheetRegionAddress? _regionAddressSnaphotBegin = null;
		private bool _isSnapshottingRegion = false;

		private Worksheet _owner = null;
		private WorksheetRegionAddress? _regionAddress = null;

		private SortedList<WorksheetColumnFilter, WorksheetColumnFilter> _filters = null;

		private int _suspendFilteringCount = 0;

		private WorksheetFilterFlags _flags;

		private Infragistics.Documents.Excel.Sorting.RelativeIndexSortSettings _sortSettings = null;

		private bool _isUpdatingNamedReference = false;
		private bool _isSynchronizingFromNamedReference = false;
		
		#endregion //Data

		#region Change Info
		private static readonly ChangeInfo[] _ChangeInfos;

		#endregion //Change Info
	}

}
