using System;
using System.Collections.Generic;
using Infragistics.Documents.Excel;
using System.Globalization;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OpenXml;
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.Excel.Sorting;
using Infragistics.Documents.Excel.ConditionalFormatting;
using smlOfficeOpenXml = Infragistics.Documents.OfficeOpenXml.Excel;
using smlExcel = Infragistics.Documents.Excel.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace Infragistics.Documents.Excel.Filtering
{
	/// <summary>
	/// A class that contains all of the properties determining the data included in the filter region.
	/// </summary>
	public class WorksheetFilterSettings : ISortSettingsOwner, IWorkbookProvider, IWorksheetProvider, IChangeInfoContext, ISheetProvider
	{
        #region Member Variables

		#region Private

		#region Static

        private static readonly ChangeInfo[] _ChangeInfos;

        private enum WorksheetFilterFlags : byte
        {
            RefilterRequired = 0x01,
        }

		#endregion // Static

		#region Non-Static

        private Worksheet _owner;
        private WorksheetRegionAddress? _regionAddress;
        private SortedList<WorksheetColumnFilter, WorksheetColumnFilter> _filters;
        private int _suspendFilteringCount;
        private WorksheetFilterFlags _flags;
        private RelativeIndexSortSettings _sortSettings;
        private bool _isOwnedByCustomView;

        private bool _isUpdatingNamedReference;
        private bool _isSynchronizingFromNamedReference;

        private List<AddFilterChangeInfo> _pendingUndoFilterAdds;
        private List<RemoveFilterChangeInfo> _pendingUndoFilterRemoves;

        private WorksheetRegionAddress? _regionAddressSnaphot;
        private WorksheetRegionAddress? _regionAddressSnaphotBegin;
        private bool _isSnapshottingRegion;

		#endregion // Non-Static

		#endregion // Private

		#endregion // Member Variables

		#region Constants

        #region Private

        private const int AddFilterID = 0;
        private const int RegionID = 1;
        private const int RegionSnapshotID = 2;
        private const int RemoveFilterID = 3;
        private const int NextID = 4;

        #endregion // Private

        #endregion // Constants

        #region Constructor

        static WorksheetFilterSettings()
        { 
			_ChangeInfos = CreateChangeInfos();
        }

        internal WorksheetFilterSettings(Worksheet owner, bool isOwnedByCustomView)
		{
			this._owner = owner;
            this._isOwnedByCustomView = isOwnedByCustomView;
		}
		#endregion // Constructor

		#region Properties

		#region Public

			#region Region

		/// <summary>
		/// Returns the region defining the rows and columns being filtered. This property will return null if there is no region specified.
		/// </summary>
		public WorksheetRegion Region
		{
			get 
			{ 
				if (this._regionAddress == null)
					return null;

				return this._owner.GetCachedRegion(this._regionAddress.Value); 
			}
		}
			#endregion // Region

            #region Sort And Filter Area Region

        /// <summary>
        /// Returns the region defining the rows and columns being sorted and filtered. This property will return null if there is no region specified.
        /// </summary>
        public WorksheetRegion SortAndFilterAreaRegion
        {
            get
            {
                // The header row is excluded, so an area of one row has nothing to sort or filter
                // and gives null.
                if (this._regionAddress == null || this._regionAddress.Value.Height < 2)
                    return null;

                // skip the header row
                return this._owner.GetCachedRegion(this._regionAddress.Value.WithFirstRowIndex(this._regionAddress.Value.FirstRowIndex + 1));
            }
        }

            #endregion // Sort And Filter Area Region

            #region SortSettings

        /// <summary>
        /// Gets the settings used for sorting.
        /// </summary>
        public RelativeIndexSortSettings SortSettings
        {
            get
            {
                // Created on first use; each sort condition is checked against the current area
                // when added.
                if (this._sortSettings == null)
                    this._sortSettings = new RelativeIndexSortSettings(this, (item) => item.ValidateInRegion(this.Region, WorksheetSortType.Rows));

                return this._sortSettings;
            }
        }

            #endregion //Sort Conditions

		#endregion // Public

		#region Private/Internal

        #region FiltersCount

        internal int FiltersCount
        {
            get
            {
                if (this._filters != null)
                    return this._filters.Count;

                return 0;
            }
        }

        #endregion // FiltersCount

        #region Filters
        private SortedList<WorksheetColumnFilter, WorksheetColumnFilter> Filters
        {
            get
            {
                if (_filters == null)
                    _filters = new SortedList<WorksheetColumnFilter, WorksheetColumnFilter>();

                return _filters;
            }
        }
        #endregion // Filters

        #region RegionAddress

        private WorksheetRegionAddress RegionAddress
        {
            get
            {
                if (this._regionAddress == null)
                    return WorksheetRegionAddress.InvalidReference;

                return this._regionAddress.Value;
            }
            set
            {
                // A valid value equal to the current address, or an invalid value when there is no
                // area, is a no-op, so no undo unit is created for it.
                if (value.IsValid)
                {
                    if (this._regionAddress != null && this._regionAddress.Value == value)
                        return;
                }
                else
                {
                    if (this._regionAddress == null)
                        return;
                }

                // Any direct change to the area ends snapshotting and discards the snapshot, so a
                // later shift works from the live address rather than a stale one.
                this._isSnapshottingRegion = false;
                this._regionAddressSnaphot = null;

                // The change goes through the change-info table so that it is recorded for undo;
                // the actual assignment happens in SetRegionAddressCore.
                _ChangeInfos[RegionID].UpdateProperty(this, value);
            }
        }

        private void SetRegionAddressCore(WorksheetRegionAddress value)
        {
            if (value.IsValid)
            {
                this._regionAddress = value;
			}
            else
			{
                this._regionAddress = null;
            }

            // Pending undo lists exist only while an undo is replaying filter changes whose
            // recorded area differs from the current one. Once the area is restored to the
            // recorded value, the deferred filter changes can be replayed.
            if (this._pendingUndoFilterAdds == null && this._pendingUndoFilterRemoves == null)
            {
                this.UpdateFilterAreaNamedReference(this._isSynchronizingFromNamedReference);
            }
            else
            {
                // Filtering is suspended so that each replayed add or remove only sets the
                // refilter flag, and the rows are refiltered once when filtering resumes.
                this.SuspendFiltering();

                try
                {
                    // put the removes in first since you can't add another another filter on the same column without clearing first
                    if (this._pendingUndoFilterRemoves != null)
                    {
                        var removes = this._pendingUndoFilterRemoves;
                        this._pendingUndoFilterRemoves = null;

                        foreach (RemoveFilterChangeInfo info in removes)
                        {
                            // Only deferred entries recorded against exactly this address are
                            // replayed; entries for any other area are dropped when the lists are
                            // reset.
                            if (info._filterAreaRegionAddress == value)
                                WorksheetFilterSettings.UndoRemoveFilter(info, info._overallColumnIndex);
                        }

                        // Clearing the add list here as well means that once any remove was
                        // deferred, deferred adds are discarded and the next block does nothing.
                        this._pendingUndoFilterRemoves = null;
                        this._pendingUndoFilterAdds = null;
                    }

                    if (this._pendingUndoFilterAdds != null)
                    {
                        var adds = this._pendingUndoFilterAdds;
                        this._pendingUndoFilterAdds = null;

                        foreach (AddFilterChangeInfo info in adds)
                        {
                            if (info._filterAreaRegionAddress == value)
                                WorksheetFilterSettings.UndoAddFilter(info, info._relativeColumnIndex);
                        }

                        this._pendingUndoFilterAdds = null;
                    }
                }
                finally
                {
                    this.ResumeFiltering();
                    // The named reference is updated after resuming so that it reflects the final
                    // area; notifications are suppressed when the change came from the named
                    // reference itself, which avoids a feedback loop.
                    this.UpdateFilterAreaNamedReference(_isSynchronizingFromNamedReference);
                }
            }
        }

        #endregion // RegionAddress

        #region RegionAddressSnapshot

        private WorksheetRegionAddress RegionAddressSnapshot
        {
            get
            {
                if (this._regionAddressSnaphot == null)
                    return WorksheetRegionAddress.InvalidReference;

                return this._regionAddressSnaphot.Value;
            }
            set
            {
                _ChangeInfos[RegionSnapshotID].UpdateProperty(this, value);
            }
        }

        private void SetRegionAddressSnapshotCore(WorksheetRegionAddress value)
        {
            if (value.IsValid)
			{
                this._regionAddressSnaphot = value;
			}
            else
			{
                this._regionAddressSnaphot = null;
            }
        }
        #endregion // RegionAddressSnapshot

        #endregion // Private/Internal

        #endregion // Properties

        #region Methods

        #region Public

        #region ApplyRemoveFilter

        #region ApplyAverageFilter

        /// <summary>
        /// Applies an average filter to the specified column in the worksheet region.
        /// </summary>
        /// <param name="relativeColumnIndex">The column index to which the filter will be applied. This value is relative to the filter region. For example, if the first column in the filter region is "C" and the filter specified in this column should be applied to the rows containing data for column "C", then specify 0 for the <paramref name="relativeColumnIndex"/> parameter.</param>
        /// <param name="type">Indicates which set of values are included in the filter.</param>
        /// <example>
        /// <para>Please refer to the following example for a demonstration of this method. This example will produce a spreadsheet file with the following appearance:</para> 
        /// <br /><b>Example Output</b><br />
        /// <img src="../images/Excel_Filtering_ApplyingFilters_ApplyingFilters2_OM_07.jpg" alt="Image depicting the output of the following example."/>
        /// <para></para>
        /// <p>The following example demonstrates how to use this method.</p> 
        /// <p><b>Visual Basic Example</b></p>
        /// <code lang="vb" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/VB/Excel_WorksheetFilterSettings_ApplyAverageFilter_Ex0" /></code>
        /// <p><b>C# Example</b></p>
        /// <code lang="cs" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/CS/Excel_WorksheetFilterSettings_ApplyAverageFilter_Ex0" /></code>
        /// <para></para>
        /// </example>
        /// <returns>The applied filter.</returns>
        public AverageFilter ApplyAverageFilter(int relativeColumnIndex, AverageFilterType type)
        {
            this.ValidateRelativeColumnIndex(relativeColumnIndex);

            WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this, relativeColumnIndex);
            AverageFilter filter = new AverageFilter(colFilter, type);
            this.ApplyColumnFilter(colFilter, filter);
            return filter;
        }

        #endregion // ApplyAverageFilter

        #region ApplyCustomFilter

        /// <summary>
        /// Applies a custom filter that is composed of a single filter condition.
        /// </summary>
        /// <param name="relativeColumnIndex">The column index to which the filter will be applied. This value is relative to the filter region. For example, if the first column in the filter region is "C" and the filter specified in this column should be applied to the rows containing data for column "C", then specify 0 for the <paramref name="relativeColumnIndex"/> parameter.</param>
        /// <param name="condition">The filter condition used to determine which cells will be hidden after the filter is applied.</param>
        /// <example>
        /// <para>Please refer to the following example for a demonstration of this method. This example will produce a spreadsheet file with the following appearance:</para> 
        /// <br /><b>Example Output</b><br />
        /// <img src="../images/Excel_Filtering_ApplyingFilters_ApplyingFilters2_OM_06.jpg" alt="Image depicting the output of the following example."/>
        /// <para></para>
        /// <p>The following example demonstrates how to use this method.</p> 
        /// <p><b>Visual Basic Example</b></p>
        /// <code lang="vb" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/VB/Excel_WorksheetFilterSettings_ApplyCustomFilter_Ex0" /></code>
        /// <p><b>C# Example</b></p>
        /// <code lang="cs" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/CS/Excel_WorksheetFilterSettings_ApplyCustomFilter_Ex0" /></code>
        /// <para></para>
        /// </example>
        /// <returns>The applied filter.</returns>
        public CustomFilter ApplyCustomFilter(int relativeColumnIndex, CustomFilterCondition condition)
        {
            return this.ApplyCustomFilter(relativeColumnIndex, condition, null, ConditionalOperator.And);
        }

        /// <summary>
        /// Applies a custom filter that is composed of two filter conditions.
        /// </summary>
        /// <param name="relativeColumnIndex">The column index to which the filter will be applied. This value is relative to the filter region. For example, if the first column in the filter region is "C" and the filter specified in this column should be applied to the rows containing data for column "C", then specify 0 for the <paramref name="relativeColumnIndex"/> parameter.</param>
        /// <param name="condition1">The first filter condition.</param>
        /// <param name="condition2">The second filter condition.</param>
        /// <param name="conditionalOperator">Indicates whether both conditions need to be met to be included in the filter.</param>
        /// <example>
        /// <para>Please refer to the following example for a demonstration of this method. This example will produce a spreadsheet file with the following appearance:</para> 
        /// <br /><b>Example Output</b><br />
        /// <img src="../images/Excel_Filtering_ApplyingFilters_ApplyingFilters2_OM_06.jpg" alt="Image depicting the output of the following example."/>
        /// <para></para>
        /// <p>The following example demonstrates how to use this method.</p> 
        /// <p><b>Visual Basic Example</b></p>
        /// <code lang="vb" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/VB/Excel_WorksheetFilterSettings_ApplyCustomFilter_Ex0" /></code>
        /// <p><b>C# Example</b></p>
        /// <code lang="cs" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/CS/Excel_WorksheetFilterSettings_ApplyCustomFilter_Ex0" /></code>
        /// <para></para>
        /// </example>
        /// <returns>The applied filter.</returns>
        public CustomFilter ApplyCustomFilter(
            int relativeColumnIndex,
            CustomFilterCondition condition1, CustomFilterCondition condition2, ConditionalOperator conditionalOperator)
        {
            this.ValidateRelativeColumnIndex(relativeColumnIndex);

            WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this, relativeColumnIndex);
            CustomFilter filter = new CustomFilter(colFilter, condition1, condition2, conditionalOperator);
            this.ApplyColumnFilter(colFilter, filter);
            return filter;
        }

        #endregion // ApplyCustomFilter

        #region ApplyDatePeriodFilter

        /// <summary>
        /// Applies a date period filter to the specified column in the worksheet region. This filter will hide all date values that do not belong to a particular year, month, quarter, or day.
        /// </summary>
        /// <param name="relativeColumnIndex">The column index to which the filter will be applied. This value is relative to the filter region. For example, if the first column in the filter region is "C" and the filter specified in this column should be applied to the rows containing data for column "C", then specify 0 for the <paramref name="relativeColumnIndex"/> parameter.</param>
        /// <param name="type">Indicates the date period included in the filter.</param>
        /// <param name="value">Indicates the specific year, month, quarter, or day included in the filter (correlates to the <paramref name="type"/> parameter).</param>
        /// <example>
        /// <para>Please refer to the following example for a demonstration of this method. This example will produce a spreadsheet file with the following appearance:</para> 
        /// <br /><b>Example Output</b><br />
        /// <img src="../images/Excel_Filtering_ApplyingFilters_ApplyingFilters2_OM_04.jpg" alt="Image depicting the output of the following example."/>
        /// <p>The following example demonstrates how to use this method.</p> 
        /// <p><b>Visual Basic Example</b></p>
        /// <code lang="vb" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/VB/Excel_WorksheetFilterSettings_ApplyDatePeriodFilter_Ex0" /></code>
        /// <p><b>C# Example</b></p>
        /// <code lang="cs" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/CS/Excel_WorksheetFilterSettings_ApplyDatePeriodFilter_Ex0" /></code>
        /// <para></para>
        /// </example>
        /// <returns>The applied filter.</returns>
        public DatePeriodFilter ApplyDatePeriodFilter(int relativeColumnIndex, DatePeriodFilterType type, int value)
        {
            this.ValidateRelativeColumnIndex(relativeColumnIndex);

            WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this, relativeColumnIndex);
            DatePeriodFilter filter = new DatePeriodFilter(colFilter, type, value);
            this.ApplyColumnFilter(colFilter, filter);
            return filter;
        }

        #endregion // ApplyDatePeriodFilter

        #region ApplyFillFilter

        /// <summary>
        /// Applies a fill filter to the specified column in the worksheet region. This filter will hide all cells with a specific cell fill.
        /// </summary>
        /// <param name="relativeColumnIndex">The column index to which the filter will be applied. This value is relative to the filter region. For example, if the first column in the filter region is "C" and the filter specified in this column should be applied to the rows containing data for column "C", then specify 0 for the <paramref name="relativeColumnIndex"/> parameter.</param>
        /// <param name="fill">The cell fill of the cells to show. All other cells in the column will be filtered out.</param>
        /// <example>
        /// <para>Please refer to the following example for a demonstration of this method. This example will produce a spreadsheet file with the following appearance:</para> 
        /// <br /><b>Example Output</b><br />
        /// <img src="../images/Excel_Filtering_ApplyingFilters_ApplyingFilters2_OM_02.jpg" alt="Image depicting the output of the following example."/>
        /// <p>The following example demonstrates how to use this method.</p> 
        /// <p><b>Visual Basic Example</b></p>
        /// <code lang="vb" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/VB/Excel_WorksheetFilterSettings_ApplyFillFilter_Ex0" /></code>
        /// <p><b>C# Example</b></p>
        /// <code lang="cs" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/CS/Excel_WorksheetFilterSettings_ApplyFillFilter_Ex0" /></code>
        /// <para></para>
        /// </example>
        /// <returns>The applied filter.</returns>
        public FillFilter ApplyFillFilter(int relativeColumnIndex, CellFill fill)
        {
            this.ValidateRelativeColumnIndex(relativeColumnIndex);

            WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this, relativeColumnIndex);
            FillFilter filter = new FillFilter(colFilter, fill);
            this.ApplyColumnFilter(colFilter, filter);
            return filter;
        }

        #endregion // ApplyFillFilter

        #region ApplyFixedValues

        /// <summary>
        /// Applies a fixed values filter to the specified column in the worksheet region. This filter will only show cells with the specified display values. All other cells will be hidden.
        /// </summary>
        /// <param name="relativeColumnIndex">The column index to which the filter will be applied. This value is relative to the filter region. For example, if the first column in the filter region is "C" and the filter specified in this column should be applied to the rows containing data for column "C", then specify 0 for the <paramref name="relativeColumnIndex"/> parameter.</param>
        /// <param name="includeBlanks"><b>true</b> to include blank values in the applied filter.</param>
        /// <param name="displayValues">An array of strings indicating the rows that will only be shown in the specified worksheet column.</param>
        /// <example>
        /// <para>Please refer to the following example for a demonstration of this method. This example will produce a spreadsheet file with the following appearance:</para> 
        /// <br /><b>Example Output</b><br />
        /// <img src="../images/Excel_Filtering_ApplyingFilters_ApplyingFilters2_OM_03.jpg" alt="Image depicting the output of the following example."/>
        /// <p>The following example demonstrates how to use this method.</p> 
        /// <p><b>Visual Basic Example</b></p>
        /// <code lang="vb" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/VB/Excel_WorksheetFilterSettings_ApplyFixedValuesFilter_Ex0" /></code>
        /// <p><b>C# Example</b></p>
        /// <code lang="cs" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/CS/Excel_WorksheetFilterSettings_ApplyFixedValuesFilter_Ex0" /></code>
        /// <para></para>
        /// </example>
        /// <returns>The applied filter.</returns>
        public FixedValuesFilter ApplyFixedValuesFilter(int relativeColumnIndex, bool includeBlanks, params string[] displayValues)
        {
            return this.ApplyFixedValuesFilter(relativeColumnIndex, includeBlanks, displayValues as IEnumerable<string>);
        }

        /// <summary>
        /// Applies a fixed values filter to the specified column in the worksheet region. This filter will only show cells with the specified display values. All other cells will be hidden.
        /// </summary>
        /// <param name="relativeColumnIndex">The column index to which the filter will be applied. This value is relative to the filter region. For example, if the first column in the filter region is "C" and the filter specified in this column should be applied to the rows containing data for column "C", then specify 0 for the <paramref name="relativeColumnIndex"/> parameter.</param>
        /// <param name="includeBlanks"><b>true</b> to include blank values in the applied filter.</param>
        /// <param name="displayValues">A list of strings indicating the rows that will only be shown in the specified worksheet column.</param>
        /// <example>
        /// <para>Please refer to the following example for a demonstration of this method. This example will produce a spreadsheet file with the following appearance:</para> 
        /// <br /><b>Example Output</b><br />
        /// <img src="../images/Excel_Filtering_ApplyingFilters_ApplyingFilters2_OM_03.jpg" alt="Image depicting the output of the following example."/>
        /// <p>The following example demonstrates how to use this method.</p> 
        /// <p><b>Visual Basic Example</b></p>
        /// <code lang="vb" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/VB/Excel_WorksheetFilterSettings_ApplyFixedValuesFilter_Ex0" /></code>
        /// <p><b>C# Example</b></p>
        /// <code lang="cs" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/CS/Excel_WorksheetFilterSettings_ApplyFixedValuesFilter_Ex0" /></code>
        /// <para></para>
        /// </example>
        /// <returns>The applied filter.</returns>
        public FixedValuesFilter ApplyFixedValuesFilter(int relativeColumnIndex, bool includeBlanks, IEnumerable<string> displayValues)
        {
            if (displayValues == null)
                throw new ArgumentNullException("displayValues");

            this.ValidateRelativeColumnIndex(relativeColumnIndex);

            WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this, relativeColumnIndex);
            FixedValuesFilter filter = new FixedValuesFilter(colFilter);
            filter.IncludeBlanks = includeBlanks;

            foreach (string item in displayValues)
                filter.DisplayValues.Add(item);

            if (filter.IsEmpty)
                throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_FixedValuesFilterMustAcceptAValue"));

            this.ApplyColumnFilter(colFilter, filter);
            return filter;
        }

        #endregion // ApplyFixedValues

        #region ApplyFixedValuesFilter (IEnumerable<FixedDateGroup> dateGroups)

        /// <summary>
        /// Applies a fixed values filter to the specified column in the worksheet region. This filter will only show cells with the specified date groups. All other cells will be hidden.
        /// </summary>
        /// <param name="relativeColumnIndex">The column index to which the filter will be applied. This value is relative to the filter region. For example, if the first column in the filter region is "C" and the filter specified in this column should be applied to the rows containing data for column "C", then specify 0 for the <paramref name="relativeColumnIndex"/> parameter.</param>
        /// <param name="includeBlanks"><b>true</b> to include blank values in the applied filter.</param>
        /// <param name="dateGroups">An list of fixed date groups indicating the rows that will only be shown in the specified worksheet column.</param>
        /// <returns>The applied filter.</returns>
        public FixedValuesFilter ApplyFixedValuesFilter(int relativeColumnIndex, bool includeBlanks, IEnumerable<FixedDateGroup> dateGroups)
        {
            return this.ApplyFixedValuesFilter(relativeColumnIndex, includeBlanks, CalendarType.Gregorian, dateGroups);
        }

        /// <summary>
        /// Applies a fixed values filter to the specified column in the worksheet region. This filter will only show cells with the specified date groups. All other cells will be hidden.
        /// </summary>
        /// <param name="relativeColumnIndex">The column index to which the filter will be applied. This value is relative to the filter region. For example, if the first column in the filter region is "C" and the filter specified in this column should be applied to the rows containing data for column "C", then specify 0 for the <paramref name="relativeColumnIndex"/> parameter.</param>
        /// <param name="includeBlanks"><b>true</b> to include blank values in the applied filter.</param>
        /// <param name="calendarType">The type of calendar system being used when filtering with date groups.</param>
        /// <param name="dateGroups">An array of fixed date groups indicating the rows that will only be shown in the specified worksheet column.</param>
        /// <returns>The applied filter.</returns>
        public FixedValuesFilter ApplyFixedValuesFilter(int relativeColumnIndex, bool includeBlanks, CalendarType calendarType, params FixedDateGroup[] dateGroups)
        {
            return this.ApplyFixedValuesFilter(relativeColumnIndex, includeBlanks, calendarType, dateGroups as IEnumerable<FixedDateGroup>);
        }

        /// <summary>
        /// Applies a fixed values filter to the specified column in the worksheet region. This filter will only show cells with the specified date groups. All other cells will be hidden.
        /// </summary>
        /// <param name="relativeColumnIndex">The column index to which the filter will be applied. This value is relative to the filter region. For example, if the first column in the filter region is "C" and the filter specified in this column should be applied to the rows containing data for column "C", then specify 0 for the <paramref name="relativeColumnIndex"/> parameter.</param>
        /// <param name="includeBlanks"><b>true</b> to include blank values in the applied filter.</param>
        /// <param name="calendarType">The type of calendar system being used when filtering with date groups.</param>
        /// <param name="dateGroups">A list of fixed date groups indicating the rows that will only be shown in the specified worksheet column.</param>
        /// <returns>The applied filter.</returns>
        public FixedValuesFilter ApplyFixedValuesFilter(int relativeColumnIndex, bool includeBlanks, CalendarType calendarType, IEnumerable<FixedDateGroup> dateGroups)
        {
            if (dateGroups == null)
                throw new ArgumentNullException("dateGroups");

            this.ValidateRelativeColumnIndex(relativeColumnIndex);

            WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this, relativeColumnIndex);
            FixedValuesFilter filter = new FixedValuesFilter(colFilter);
            filter.CalendarType = calendarType;
            filter.IncludeBlanks = includeBlanks;

            foreach (FixedDateGroup item in dateGroups)
                filter.DateGroups.Add(item);

            if (filter.IsEmpty)
                throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_FixedValuesFilterMustAcceptAValue"));

            this.ApplyColumnFilter(colFilter, filter);
            return filter;
        }

        #endregion // ApplyFixedValuesFilter (IEnumerable<FixedDateGroup> dateGroups)

        #region ApplyFontColorFilter

        /// <summary>
        /// Applies a font color filter to the specified column in the worksheet region. This filter will hide all cells with a specific font color.
        /// </summary>
        /// <param name="relativeColumnIndex">The column index to which the filter will be applied. This value is relative to the filter region. For example, if the first column in the filter region is "C" and the filter specified in this column should be applied to the rows containing data for column "C", then specify 0 for the <paramref name="relativeColumnIndex"/> parameter.</param>
        /// <param name="fontColor">The font color of the cells to show. All other cells in the column will be filtered out.</param>
        /// <example>
        /// <para>Please refer to the following example for a demonstration of this method. This example will produce a spreadsheet file with the following appearance:</para> 
        /// <br /><b>Example Output</b><br />
        /// <img src="../images/Excel_Filtering_ApplyingFilters_ApplyingFilters2_OM_01.jpg" alt="Image depicting the output of the following example."/>
        /// <p>The following example demonstrates how to use this method.</p> 
        /// <p><b>Visual Basic Example</b></p>
        /// <code lang="vb" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/VB/Excel_WorksheetFilterSettings_ApplyFontColorFilter_Ex0" /></code>
        /// <p><b>C# Example</b></p>
        /// <code lang="cs" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/CS/Excel_WorksheetFilterSettings_ApplyFontColorFilter_Ex0" /></code>
        /// <para></para>
        /// </example>
        /// <returns>The applied filter.</returns>
        public FontColorFilter ApplyFontColorFilter(int relativeColumnIndex, System.Drawing.Color fontColor)
        {
            return this.ApplyFontColorFilter(relativeColumnIndex, Utilities.ToColorInfo(fontColor));
        }

        /// <summary>
        /// Applies a font color filter to the specified column in the worksheet region. This filter will hide all cells with a specific font color.
        /// </summary>
        /// <param name="relativeColumnIndex">The column index to which the filter will be applied. This value is relative to the filter region. For example, if the first column in the filter region is "C" and the filter specified in this column should be applied to the rows containing data for column "C", then specify 0 for the <paramref name="relativeColumnIndex"/> parameter.</param>
        /// <param name="fontColorInfo">The font color of the cells to show. All other cells in the column will be filtered out.</param>
        /// <example>
        /// <para>Please refer to the following example for a demonstration of this method. This example will produce a spreadsheet file with the following appearance:</para> 
        /// <br /><b>Example Output</b><br />
        /// <img src="../images/Excel_Filtering_ApplyingFilters_ApplyingFilters2_OM_01.jpg" alt="Image depicting the output of the following example."/>
        /// <p>The following example demonstrates how to use this method.</p> 
        /// <p><b>Visual Basic Example</b></p>
        /// <code lang="vb" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/VB/Excel_WorksheetFilterSettings_ApplyFontColorFilter_Ex0" /></code>
        /// <p><b>C# Example</b></p>
        /// <code lang="cs" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/CS/Excel_WorksheetFilterSettings_ApplyFontColorFilter_Ex0" /></code>
        /// <para></para>
        /// </example>
        /// <returns>The applied filter.</returns>
        public FontColorFilter ApplyFontColorFilter(int relativeColumnIndex, WorkbookColorInfo fontColorInfo)
        {
            this.ValidateRelativeColumnIndex(relativeColumnIndex);

            WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this, relativeColumnIndex);
            FontColorFilter filter = new FontColorFilter(colFilter, fontColorInfo);
            this.ApplyColumnFilter(colFilter, filter);
            return filter;
        }

        #endregion // ApplyFontColorFilter

        #region ApplyIconFilter

        /// <summary>
        /// Applies an icon filter to the specified column in the worksheet region. This filter will hide all cells that do not use a specific cell icon in a Conditional Formatting scheme.
        /// </summary>
        /// <remarks>
        /// <p class="note"><b>Note: </b>the <paramref name="iconIndex"/> parameter corresponds to the 0-based index of the icons contained within an icon set in the Conditional Formatting scheme. For more information, please refer to Enumeration FormatConditionIcon2.</p>
        /// </remarks>
        /// <param name="relativeColumnIndex">The column index to which the filter will be applied. This value is relative to the filter region. For example, if the first column in the filter region is "C" and the filter specified in this column should be applied to the rows containing data for column "C", then specify 0 for the <paramref name="relativeColumnIndex"/> parameter.</param>
        /// <param name="iconSet">The Conditional Formatting icon set containing the icon used in the filter.</param>
        /// <param name="iconIndex">The 0-indexed value representing the point where the icon belongs in the icon set.</param>
        /// <returns>The applied filter.</returns>
        public IconFilter ApplyIconFilter(int relativeColumnIndex, FormatConditionIconSet iconSet, int? iconIndex)
        {
            Utilities.VerifyEnumValue(iconSet);

            if (iconIndex.HasValue)
            {
                FormatConditionIcon[] icons = IconSetConditionalFormat.GetIcons(iconSet, false);

                if (iconIndex.Value < 0 || iconIndex.Value >= icons.Length)
                    throw new ArgumentOutOfRangeException("iconIndex");
            }

            return this.ApplyIconFilter(
                relativeColumnIndex, 
                Utilities.FromFormatConditionIconSet(iconSet), 
                iconIndex.HasValue ? (uint?)iconIndex.Value : (uint?)null);
        }

        internal IconFilter ApplyIconFilter(int relativeColumnIndex, smlOfficeOpenXml.ST_IconSetType iconSet, uint? iconIndex)
        {
            this.ValidateRelativeColumnIndex(relativeColumnIndex);

            WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this, relativeColumnIndex);
            IconFilter filter = new IconFilter(colFilter, iconSet, iconIndex);
            this.ApplyColumnFilter(colFilter, filter);
            return filter;
        }

        #endregion // ApplyIconFilter

        #region ApplyRelativeDateRangeFilter

        /// <summary>
        /// Applies a relative date range filter to the specified column in the worksheet region. This filter will only show cells whose values are dates relative to the current date of the system.
        /// </summary>
        /// <remarks>
        /// <p class="note"><b>Note: </b>the <paramref name="offset"/> parameter indicates the start of the filter in a list of other relative date range filters. For example, if the current day is 2007-01-31 and a filter of the type <see cref="RelativeDateRangeOffset.Yesterday"/> is applied, all column values which contain the date 2007-01-30 will be shown and all other rows will be hidden. If, however, the filter type is specified as <see cref="RelativeDateRangeOffset.Tomorrow"/> using the above example, then column values which contain the date 2007-02-01 will be shown, while all other column values will be hidden.</p>
        /// <p class="note"><b>Note: </b>the <paramref name="duration"/> parameter indicates the duration of the filter. For example, if the current date is 2007-01-31 and a filter of the type <see cref="RelativeDateRangeOffset.ThisYear"/> is specified, dates ranging from 2007-01-01 to 2007-12-31 will be shown, while all other rows will be filtered. If, however, the duration type is specified as <see cref="RelativeDateRangeDuration.Month"/> using the above example, then dates from 2007-01-01 to 2007-01-31 will be shown, while all other rows will be filtered.</p>
        /// </remarks>
        /// <param name="relativeColumnIndex">The column index to which the filter will be applied. This value is relative to the filter region. For example, if the first column in the filter region is "C" and the filter specified in this column should be applied to the rows containing data for column "C", then specify 0 for the <paramref name="relativeColumnIndex"/> parameter.</param>
        /// <param name="offset">Indicates the relative position for which the filter is applied.</param>
        /// <param name="duration">Indicates the duration of the relative filter.</param>
        /// <example>
        /// <para>Please refer to the following example for a demonstration of this method. This example will produce a spreadsheet file with the following appearance:</para> 
        /// <br /><b>Example Output</b><br />
        /// <img src="../images/Excel_Filtering_ApplyingFilters_ApplyingFilters2_OM_04.jpg" alt="Image depicting the output of the following example."/>
        /// <p>The following example demonstrates how to use this method.</p> 
        /// <p><b>Visual Basic Example</b></p>
        /// <code lang="vb" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/VB/Excel_WorksheetFilterSettings_ApplyRelativeDateRangeFilter_Ex0" /></code>
        /// <p><b>C# Example</b></p>
        /// <code lang="cs" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/CS/Excel_WorksheetFilterSettings_ApplyRelativeDateRangeFilter_Ex0" /></code>
        /// <para></para>
        /// </example>
        /// <returns>The applied filter.</returns>
        public RelativeDateRangeFilter ApplyRelativeDateRangeFilter(int relativeColumnIndex, RelativeDateRangeOffset offset, RelativeDateRangeDuration duration)
        {
            this.ValidateRelativeColumnIndex(relativeColumnIndex);

            WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this, relativeColumnIndex);
            RelativeDateRangeFilter filter = new RelativeDateRangeFilter(colFilter, offset, duration);
            this.ApplyColumnFilter(colFilter, filter);
            return filter;
        }

        #endregion // ApplyRelativeDateRangeFilter

        #region ApplyTopOrBottomFilter

        /// <summary>
        /// Applies a top or bottom filter to the specified column in the worksheet region. This filter will only show cells with the 10 largest values in the column, with the ability to specify the exact subset shown.
        /// </summary>
        /// <param name="relativeColumnIndex">The column index to which the filter will be applied. This value is relative to the filter region. For example, if the first column in the filter region is "C" and the filter specified in this column should be applied to the rows containing data for column "C", then specify 0 for the <paramref name="relativeColumnIndex"/> parameter.</param>
        /// <returns>The applied filter.</returns>
        public TopOrBottomFilter ApplyTopOrBottomFilter(int relativeColumnIndex)
        {
            return this.ApplyTopOrBottomFilter(relativeColumnIndex, TopOrBottomFilterType.TopValues, 10);
        }

        /// <summary>
        /// Applies a top or bottom filter to the specified column in the worksheet region. This filter will only show cells with a specific number of largest or smallest values in the column.
        /// </summary>
        /// <param name="relativeColumnIndex">The column index to which the filter will be applied. This value is relative to the filter region. For example, if the first column in the filter region is "C" and the filter specified in this column should be applied to the rows containing data for column "C", then specify 0 for the <paramref name="relativeColumnIndex"/> parameter.</param>
        /// <param name="type">Indicates whether the hidden cells will contain the lowest values in the column, the highest values in the column, the lowest percentage of values in the column, or the highest percentage of values in the column.</param>
        /// <param name="value">The number of lowest values, highest values, lowest percentage of values, or highest percentage of values that will be shown in the column filter (based on the <paramref name="type"/> parameter). All other cells will be hidden.</param>
        /// <example>
        /// <para>Please refer to the following example for a demonstration of this method. This example will produce a spreadsheet file with the following appearance:</para> 
        /// <br /><b>Example Output</b><br />
        /// <img src="../images/Excel_Filtering_ApplyingFilters_ApplyingFilters2_OM_05.jpg" alt="Image depicting the output of the following example."/>
        /// <p>The following example demonstrates how to use this method.</p> 
        /// <p><b>Visual Basic Example</b></p>
        /// <code lang="vb" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/VB/Excel_WorksheetFilterSettings_ApplyTopOrBottomFilter_Ex0" /></code>
        /// <p><b>C# Example</b></p>
        /// <code lang="cs" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/CS/Excel_WorksheetFilterSettings_ApplyTopOrBottomFilter_Ex0" /></code>
        /// <para></para>
        /// </example>
        /// <returns>The applied filter.</returns>
        public TopOrBottomFilter ApplyTopOrBottomFilter(int relativeColumnIndex, TopOrBottomFilterType type, int value)
        {
            this.ValidateRelativeColumnIndex(relativeColumnIndex);

            WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this, relativeColumnIndex);
            TopOrBottomFilter filter = new TopOrBottomFilter(colFilter, type, value);
            this.ApplyColumnFilter(colFilter, filter);
            return filter;
        }

        #endregion // ApplyTopOrBottomFilter

        #region ApplyYearToDateFilter

        /// <summary>
        /// Applies a year-to-date filter to the specified column in the worksheet region. This filter will only show cells with a date that is earlier than the current date from the beginning of the current year to the current date.
        /// </summary>
        /// <param name="relativeColumnIndex">The column index to which the filter will be applied. This value is relative to the filter region. For example, if the first column in the filter region is "C" and the filter specified in this column should be applied to the rows containing data for column "C", then specify 0 for the <paramref name="relativeColumnIndex"/> parameter.</param>
        /// <example>
        /// <para>Please refer to the following example for a demonstration of this method. This example will produce a spreadsheet file with the following appearance:</para> 
        /// <br /><b>Example Output</b><br />
        /// <img src="../images/Excel_Filtering_ApplyingFilters_ApplyingFilters2_OM_04.jpg" alt="Image depicting the output of the following example."/>
        /// <p>The following example demonstrates how to use this method.</p> 
        /// <p><b>Visual Basic Example</b></p>
        /// <code lang="vb" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/VB/Excel_WorksheetFilterSettings_ApplyYearToDateFilter_Ex0" /></code>
        /// <p><b>C# Example</b></p>
        /// <code lang="cs" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/CS/Excel_WorksheetFilterSettings_ApplyYearToDateFilter_Ex0" /></code>
        /// <para></para>
        /// </example>
        /// <returns>The applied filter.</returns>
        public YearToDateFilter ApplyYearToDateFilter(int relativeColumnIndex)
        {
            this.ValidateRelativeColumnIndex(relativeColumnIndex);

            WorksheetColumnFilter colFilter = new WorksheetColumnFilter(this, relativeColumnIndex);
            YearToDateFilter filter = new YearToDateFilter(colFilter);
            this.ApplyColumnFilter(colFilter, filter);
            return filter;
        }

        #endregion // ApplyYearToDateFilter

        #endregion

        #region ClearFilter

        /// <summary>
        /// Clears any filters applied to the specified worksheet column.
        /// </summary>
        /// <param name="relativeColumnIndex">The column index to which the filter will be applied. This value is relative to the filter region. For example, if the first column in the filter region is "C" and the filter specified in this column should be applied to the rows containing data for column "C", then specify 0 for the <paramref name="relativeColumnIndex"/> parameter.</param>
        public void ClearFilter(int relativeColumnIndex)
        {
            WorksheetColumnFilter colFilter = this.GetColumnFilter(relativeColumnIndex);

            if (colFilter == null)
                return;

            this.ClearColumnFilterHelper(colFilter, false);
        }

        #endregion // ClearFilter

        #region ClearFilters

        /// <summary>
        /// Clears all filters applied to columns in the filter region.
        /// </summary>
        public void ClearFilters()
        {
            if (_filters == null || _filters.Count == 0)
                return;

            // Start an undo group describing this operation.
            object transactionState = this.OnTransactionalChangeBegin(ExcelChangeAction.ClearTableFilters);

            try
            {
                this.SuspendFiltering();

                // We should not loop on the collection directly here beacuse any call outside of the object inside the loop could loop on the collection,
                // and when a new loop begins, the old one would get confused about the state of the collection it was looping, causing an exception.
                // Instead, we build a copy of the collection and loop on the copy. Now no matter whatever happens to the actual collection inside the loop,
                // our outer loop will not be effected.
                List<WorksheetColumnFilter> colFilters = new List<WorksheetColumnFilter>(_filters.Values);

                foreach (WorksheetColumnFilter colFilter in colFilters)
                {
                    // We already started an undo group here, so we don't need to start another one in this called method.
                    this.ClearColumnFilterHelper(colFilter, true);
                }
            }
            finally
            {
                this.ResumeFiltering();

                // End the undo group we started before doing anything else.
                this.OnTransactionalChangeEnd(transactionState);
            }
        }
        #endregion // ClearFilters

        #region ClearRegion

        /// <summary>
        /// Clears the filter region.
        /// </summary>
        public void ClearRegion()
        {
            this.SetRegionInternal(null);
        }
        #endregion // ClearRegion

        #region GetFilter

        /// <summary>
        /// Returns the filter applied to the specified column of the filter region.
        /// </summary>
        /// <param name="relativeColumnIndex">The column index to which the filter will be applied. This value is relative to the filter region. For example, if the first column in the filter region is "C" and the filter specified in this column should be applied to the rows containing data for column "C", then specify 0 for the <paramref name="relativeColumnIndex"/> parameter.</param>
        public Filter GetFilter(int relativeColumnIndex)
        {
            if (this._regionAddress == null)
                return null;

            WorksheetColumnFilter colFilter = this.GetColumnFilter(relativeColumnIndex);

            if (colFilter == null)
                return null;

            return colFilter.Filter;
        }
        #endregion // GetFilter

        #region ReapplyFilters
        /// <summary>
        /// Forces all filters to be reapplied. This method can be used to refresh the hidden state of the rows after a series of data changes have been made. Use this method after changes to the data have been made which affect the filter scheme.
        /// </summary>
        /// <example>
        /// <para>Please refer to the following example for a demonstration of this method: </para>
        /// <p>The following example demonstrates how to use this method.</p> 
        /// <p><b>Visual Basic Example</b></p>
        /// <code lang="vb" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/VB/Excel_WorksheetFilterSettings_ReapplyFilters_Ex0" /></code>
        /// <p><b>C# Example</b></p>
        /// <code lang="cs" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/CS/Excel_WorksheetFilterSettings_ReapplyFilters_Ex0" /></code>
        /// <para></para>
        /// </example>
        public void ReapplyFilters()
        {
            // Each early return also leaves the rows alone: an area without at least one data row,
            // an area while loading, and an area owned by a custom view.
            if (this._isSnapshottingRegion)
                return;

            if (this._regionAddress == null || this._filters == null || this._regionAddress.Value.Height < 2)
                return;

            // We shouldn't do anything when the workbook is loading.
            Workbook workbook = _owner.Workbook;
            if (workbook == null || workbook.IsLoading)
                return;

            if (this._isOwnedByCustomView)
                return;

            // Refiltering is deferred during suspension so that a batch of filter changes
            // refilters the rows only once.
            if ((_suspendFilteringCount > 0))
            {
                this.RefilterRequired = true;
            }
            else
            {
                this.ReapplyFiltersHelper();
            }
        }

        private void ReapplyFiltersHelper()
        {
            if (this._isOwnedByCustomView)
                return;

            // The flag is cleared first so that a refilter requested while this one runs is not
            // lost.
            this.RefilterRequired = false;

            if (this._filters == null)
                return;

            List<IFilterable> filters = new List<IFilterable>(_filters.Values);

            // Start an undo group describing this operation.
            object transactionState = this.OnTransactionalChangeBegin(ExcelChangeAction.ApplyTableFilters);

            // Pass the row indexes below the header row.
            this._owner.ReapplyFilters(
                this._regionAddress.Value.FirstRowIndex + 1, 
                this._regionAddress.Value.LastRowIndex, filters);

            // End the undo group we started before doing anything else.
            this.OnTransactionalChangeEnd(transactionState);
        }

        #endregion // ReapplyFilters

        #region ReapplySortConditions

        /// <summary>
        /// Re-applies the sort conditions to the cells in the sort range. This method can be used to refresh the indexes of rows or columns after a series of data changes have been made. Use this method after changes to the data have been made which affect the sorting scheme.
        /// </summary>
        public void ReapplySortConditions()
        {
            if (this._isOwnedByCustomView)
                return;

            if (this._isSnapshottingRegion)
                return;

            if (this._regionAddress == null || this._regionAddress.Value.Height < 2 || this._sortSettings == null || this._sortSettings.SortConditions.Count == 0)
                return;

            this.SortSettings.ReapplySortConditionsToCells();
        }
        #endregion // ReapplySortConditions

        #region SetRegion Overloads

        #region SetRegion(string address)
        /// <summary>
        /// Specifies the cells in the region being filtered.
        /// </summary>
        /// <param name="address">A string containing a cell address or cell range address.</param>
        /// <example>
        /// <para>Please refer to the following example for a demonstration of this method: </para>
        /// <p>The following example demonstrates how to use this method.</p> 
        /// <p><b>Visual Basic Example</b></p>
        /// <code lang="vb" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/VB/Excel_WorksheetFilterSettings_SetRegion_Ex0" /></code>
        /// <p><b>C# Example</b></p>
        /// <code lang="cs" title="The following is an example of this method."><%include file="Excel_Examples.xml" path="AutoFiltering/CS/Excel_WorksheetFilterSettings_SetRegion_Ex0" /></code>
        /// <para></para>
        /// </example>
        public void SetRegion(string address)
        {
            this.SetRegion(address, this._owner.CellReferenceMode);
        }
        #endregion // SetRegion(string address)

        #region SetRegion(string address, CellReferenceMode cellReferenceMode)
        /// <summary>
        /// Specifies the cells in the region being filtered.
        /// </summary>
        /// <param name="address">A string containing a cell address or cell range address.</param>
        /// <param name="cellReferenceMode">The base cell used in resolving the cell or cell range address.</param>
        public void SetRegion(string address, CellReferenceMode cellReferenceMode)
        {
            this.SetRegionInternal(this._owner.GetRegion(address, cellReferenceMode));
        }

        #endregion // SetRegion(string address, CellReferenceMode cellReferenceMode)

        #endregion // SetRegion Overloads
        
        #endregion // Public

        #region Internal

        #region AddFilter

        internal void AddFilter(WorksheetColumnFilter colFilter)
        {
            this.Filters.Add(colFilter, colFilter);
        }
        #endregion // AddFilter

        #region GetSortRegion (Internal)?

        internal WorksheetRegion GetSortRegion(RelativeIndex index)
        {
            if (this._regionAddress == null || this._regionAddress.Value.Height < 2)
                return null;

            // Index is relative to the area's first column. The sort range skips the header row.
            // For example, area C3:F10 with index 1 gives D4:D10.
            short columnIndex = (short)(this._regionAddress.Value.FirstColumnIndex + index.Index);
            int firstRowIndex = this._regionAddress.Value.FirstRowIndex + 1;

            return this._owner.GetCachedRegion(new WorksheetRegionAddress( firstRowIndex, this._regionAddress.Value.LastRowIndex, columnIndex, columnIndex));
        }
        #endregion // GetSortRegion

        #region InitializeFrom / UpdateFilterAndSortRegion

        internal void InitializeFrom(WorksheetFilterSettings filterSettings)
        {
            // Copying is allowed only between settings on the same worksheet, since the addresses
            // are taken over unchanged.
            if (filterSettings._owner != this._owner)
                throw new InvalidOperationException();

            // Copying the area first clears this object's own filters and sort; filters are then
            // cloned onto new column filters bound to this settings object, so the two objects
            // never share filters.
            this.SetRegionInternal(filterSettings.Region);

            if (filterSettings.FiltersCount > 0)
            {
                foreach (KeyValuePair<WorksheetColumnFilter, WorksheetColumnFilter> item in filterSettings.Filters)
                {
                    WorksheetColumnFilter itemValue = item.Key;

                    WorksheetColumnFilter source = new WorksheetColumnFilter(this, itemValue.RelativeColumnIndex);
                    Filter filter = item.Value.Filter.Clone(source);

                    this.ApplyColumnFilter(source, filter);
                }
            }

            // Sort settings are copied only when the source has a data row below the header; each
            // condition is cloned with a new relative index.
            if (filterSettings.SortAndFilterAreaRegion != null)
            {
                RelativeIndexSortSettings lhs = filterSettings.SortSettings;
                RelativeIndexSortSettings rhs = this.SortSettings;

                rhs.InitializeFrom(lhs);

                if (lhs.SortConditions.Count > 0)
                {
                    List<KeyValuePair<RelativeIndex, SortCondition>> sortConditions = new List<KeyValuePair<RelativeIndex, SortCondition>>();

                    foreach (KeyValuePair<RelativeIndex, SortCondition> item in lhs.SortConditions)
                    {
                        int index = item.Key.Index;
                        RelativeIndex index2 = new RelativeIndex(index);
                        SortCondition value = item.Value.Clone();

                        sortConditions.Add(new KeyValuePair<RelativeIndex, SortCondition>(index2, value));
                    }

                    rhs.SortConditions.AddRange(sortConditions);
                }
            }
        }
        #endregion // InitializeFrom / UpdateFilterAndSortRegion

        #region OnCurrentFormatChanged/OnWorkbookLoaded

        internal void OnCurrentFormatChanged(WorkbookFormat oldFormat)
        {
            // Switching to the older file formats shrinks the row and column limits, so the area
            // has to be trimmed or discarded to fit; if the old format was already an older one,
            // nothing can shrink.
            if (!this._regionAddress.HasValue)
                return;

            // Nothing to trim when the old format already had the smaller limits.
            if (oldFormat == WorkbookFormat.Excel97To2003 || oldFormat == WorkbookFormat.Excel97To2003Template)
                return;

            WorkbookFormat newFormat = this._owner.CurrentFormat;

            // Only the older formats have smaller row and column limits.
            if (newFormat != WorkbookFormat.Excel97To2003 && newFormat != WorkbookFormat.Excel97To2003Template)
                return;

            int maxRowCount = this._owner.Rows.MaxCount;
            int maxColCount = this._owner.Columns.MaxCount;

            WorksheetRegionAddress ra = this._regionAddress.Value;

            // The area needs a header row plus at least one data row, so starting on or after the
            // last allowed row is treated the same as starting outside the sheet: everything is
            // dropped, including pending undo state.
            if (ra.FirstRowIndex >= maxRowCount - 1 || ra.FirstColumnIndex >= maxColCount)
            {
                this._regionAddress = null;
                this._sortSettings = null;
                this._filters = null;

                this._pendingUndoFilterAdds = null;
                this._pendingUndoFilterRemoves = null;
                this._regionAddressSnaphot = null;

                return;
            }

            // An area that only sticks out past the limits is trimmed. For example, with 65536
            // rows allowed, rows 10..70000 become 10..65535.
            if (ra.LastRowIndex >= maxRowCount || ra.LastColumnIndex >= maxColCount)
            {
                if (ra.LastRowIndex >= maxRowCount)
                    ra = ra.WithLastRowIndex(maxRowCount - 1);

                if (ra.LastColumnIndex >= maxColCount)
                    ra = ra.WithLastColumnIndex((short)(maxColCount - 1));

                this._regionAddress = ra;

                if (this._sortSettings != null)
                    this._sortSettings.OnWidthChanged(ra.Width);

                // update the filters
                if (this._filters != null && this._filters.Count > 0)
                {
                    List<WorksheetColumnFilter> toRemove = new List<WorksheetColumnFilter>();
                    foreach (WorksheetColumnFilter colFilter in this._filters.Keys)
                    {
                        // Filters whose sheet column is past the new last column no longer fit
                        // inside the trimmed area and are removed without any undo.
                        if (colFilter.ColumnIndex > ra.LastColumnIndex)
                            toRemove.Add(colFilter);
                    }

                    foreach (WorksheetColumnFilter colFilter in toRemove)
                        this._filters.Remove(colFilter);
                }
            }
        }

        internal void OnWorkbookLoaded()
        {
            if (this._sortSettings != null)
                this._sortSettings.OnWorkbookLoaded();

            // Check if the Filter range overlaps with a table range.
            if (this._regionAddress != null)
            {
                bool intersects = false;

                foreach (WorksheetTable excelTable in this._owner.Tables)
                {
                    if (this._regionAddress.Value.IntersectsWith(excelTable.WholeTableRegion.Address))
                    {
                        intersects = true;
                        break;
                    }
                }

                // Clear the FilterSettings if the Filter Region is overlapping with a table.
                if (intersects)
                {
                    this._regionAddress = null;
                    this._filters = null;
                }
            }
        }
        #endregion // OnCurrentFormatChanged/OnWorkbookLoaded

        #region ResumeFiltering
        /// <summary>
        /// Suspensions can be nested; only the outermost resume triggers a pending refilter. The
        /// flag is cleared before refiltering, so a refilter that is skipped (for example while
        /// loading) is not retried later.
        /// </summary>
        internal void ResumeFiltering()
        {
            this._suspendFilteringCount--;

            if ((_suspendFilteringCount <= 0) && (this.RefilterRequired))
            {
                this.RefilterRequired = false;
                
                this.ReapplyFilters();
            }
        }

        #endregion // ResumeFiltering

        #region SetRegionInternal

        internal void SetRegionInternal(WorksheetRegion region)
        {
            if (this._isSnapshottingRegion)
                return;

            WorksheetRegionAddress address;

            if (region != null)
            {
                address = region.Address;

                if (this._regionAddress != null && this._regionAddress.Value == address)
                    return;
            }
            else
            {
                if (this._regionAddress == null)
                    return;

                address = WorksheetRegionAddress.InvalidReference;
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

                // Every cell of the new area is checked, not just the region bounds, because a
                // single cell owned by a table or holding a value that blocks regions (such as an
                // array formula) would make the filter area overlap it; the first such cell throws
                // and nothing has been changed yet.
                foreach (WorksheetRow row in this._owner.Rows.GetItemsInRange(region.FirstRow, region.LastRow))
                {
                    for (int columnIndex = region.FirstColumnInternal; columnIndex <= region.LastColumnInternal; columnIndex++)
                    {
                        if (row.GetCellAssociatedTableInternal((short)columnIndex) != null)
                            throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_OverlappingTable"));

                        IRegionBlockingSingleCellComponent blockingValue = row.GetCellValueInternal((short)columnIndex) as IRegionBlockingSingleCellComponent;

                        if (blockingValue != null)
                            blockingValue.OwningValue.ThrowBlockingException();
                    }
                }
            }

            // Clearing filters and sort conditions and then setting the address all happen inside
            // one transaction, so undo restores the old filters, sort and area together rather
            // than as separate steps.
            object transactionState = this.OnTransactionalChangeBegin(ExcelChangeAction.ClearTableFilters);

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

            // The address is set only after the filters are cleared, because each cleared filter
            // records the area it belonged to; undo depends on that recorded area still matching
            // the old address.
            this.RegionAddress = address;

            this.OnTransactionalChangeEnd(transactionState);
        }

        #endregion // SetRegionInternal

        #region ShiftRegion

        /// <summary>
        /// Shifts the region of the fitler as part of another operation.
        /// </summary>
        /// <remarks>
        /// <p class="note"><b>Note:</b> This should only be called when no change info has been already associated
        /// with the operation.</p>
        /// </remarks>
        /// <param name="shiftOperation">The operation that provides the information regarding the shifting to be performed.</param>
        /// <param name="operationOverride">The override used to obtain objects that support the shifting operations.</param>
        internal ShiftAddressResult ShiftRegion(CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
        {
            Workbook workbook = this._owner.Workbook;

            WorksheetRegionAddress region = shiftOperation.RegionAddressBeforeShift;

            WorksheetRegionAddress filterArea = this.RegionAddress;

            // A shift is ignored when it affects only part of the rows and columns and does not
            // contain the whole filter area. Whole-row or whole-column shifts always go on to be
            // checked.
            if (!region.IsFullColumnAddress(workbook) &&
                !region.IsFullRowAddress(workbook) &&
                !region.Contains(filterArea))
            {
                return ShiftAddressResult.NoShiftResult;
            }

            WorksheetRegionAddress shiftedRegion = filterArea;

            bool shouldAffectRegion = true;
            bool shouldReapplyFilters = false;

            // While a snapshot is being taken, the stored snapshot address is reported unchanged
            // instead of being shifted, so the shift only updates the area that is still being
            // tracked.
            if (this._isSnapshottingRegion)
            {
                // if there is no snapshotted address then the table didn't exist at the time the snapshot was initiated
                if (this._regionAddressSnaphot == null && this._regionAddress == null)
                    return ShiftAddressResult.NoShiftResult;

                if (this._regionAddressSnaphot != null)
                {
                    shouldAffectRegion = false;
                    shiftedRegion = this._regionAddressSnaphot.Value;
                }
            }
            else if (this._regionAddress == null)
                return ShiftAddressResult.NoShiftResult;
            
            if (shouldAffectRegion)
                shiftOperation.ShiftRegionAddress(ref shiftedRegion, false);

            if (filterArea == shiftedRegion)
                return ShiftAddressResult.NoShiftResult;

            // A shift that leaves no columns or no rows removes the whole filter area, so filters
            // and sort conditions are cleared and rows are refiltered before the area is set to
            // invalid.
            bool clearedEntireFilter = shiftedRegion.Width < 1 || shiftedRegion.Height < 1;

            bool preventUndoUnitCreation = this._owner.Workbook.PreventUndoUnitCreation;

            if (clearedEntireFilter)
            {
                this.ClearFilters();
                this.ClearSortCriteria();

                this.ReapplyFiltersHelper();
            }
            else if (shiftedRegion.Width != filterArea.Width)
            {
                if (this._sortSettings != null)
					this._sortSettings.OnShiftRegion(shiftedRegion, filterArea, shiftOperation);

                // for the deletion of a column within the filter area we need
                // to step through and identify any filters after the deleted
                // region - since they'll all need to be shifted to the left
                #region Deletion Of Column

                List<WorksheetColumnFilter> filtersToRebuild = new List<WorksheetColumnFilter>();

                // When columns are inserted, every filter at or right of the first inserted column
                // has to be re-keyed to its new column.
                if (shiftOperation.InsertedRegionAddress != null && this._filters != null)
                {
                    foreach (var kvp in this._filters)
                    {
                        if (kvp.Key.Region.FirstColumnIndex >= shiftOperation.InsertedRegionAddress.Value.FirstColumnIndex)
                            filtersToRebuild.Add(kvp.Key);
                    }
                }

                // the column being removed may not match the relative column of the filter 
                // so identify those that intersect with the deleted region and remove them
                var deletedRegionAddress = shiftOperation.DeletedRegionAddress;

                if (deletedRegionAddress != null)
                {
                    List<WorksheetColumnFilter> toRemove = new List<WorksheetColumnFilter>();
                    if (this._filters != null)
                    {
                        foreach (var kvp in this._filters)
                        {
                            var deletedRegion = kvp.Key.Region;

                            var firstColIndex = deletedRegion.FirstColumnIndex;

                            // A deleted column range containing a filter's column drops that
                            // filter, and it is also removed from the rebuild list; filters right
                            // of the deleted range are re-keyed instead. For example, deleting
                            // columns D:E drops a filter on E and moves a filter on G onto E.
                            if (firstColIndex >= shiftOperation.DeletedRegionAddress.Value.FirstColumnIndex)
                            {
                                if (firstColIndex <= shiftOperation.DeletedRegionAddress.Value.LastColumnIndex)
                                {
                                    // remove any from the list to be rebuilt
                                    if (filtersToRebuild.Count > 0)
                                        filtersToRebuild.Remove(kvp.Value);

                                    toRemove.Add(kvp.Value);
                                }
                                else
                                {
                                    filtersToRebuild.Add(kvp.Key);
                                }
                            }
                        }
                    }

                    if (toRemove.Count > 0)
                    {
                        // Dropping a filter can unhide rows, so the filters are reapplied once the
                        // new area is in place.
                        shouldReapplyFilters = true;

                        foreach (WorksheetColumnFilter colFilter in toRemove)
                            this._filters.Remove(colFilter);
                    }
                }

                // if we have any filters that need to be adjusted 
                if (filtersToRebuild.Count > 0)
                {
                    // Re-keying filters is part of the shift operation itself, so undo units are
                    // suppressed while it happens; the previous flag is restored afterwards.
                    this._owner.Workbook.PreventUndoUnitCreation = true;

                    foreach (WorksheetColumnFilter colFilter in filtersToRebuild)
                    {
                        // remove it from the collection so we don't blow up
                        this._filters.Remove(colFilter);

                        // have the filter adjust its region and relative index
                        colFilter.ShiftRegion(shiftOperation, operationOverride);

                        // and the re-add it
                        this._filters.Add(colFilter, colFilter);
                    }

                    this._owner.Workbook.PreventUndoUnitCreation = preventUndoUnitCreation;
                }
                #endregion //Deletion of column
            }

            // While snapshotting, the field is written directly so that no undo unit is recorded
            // and the snapshot stays in place; otherwise the property records the change for undo.
            if (this._isSnapshottingRegion)
                this._regionAddress = clearedEntireFilter ? null : (WorksheetRegionAddress?)shiftedRegion;
            else
                this.RegionAddress = clearedEntireFilter ? WorksheetRegionAddress.InvalidReference : shiftedRegion;

            if (shouldReapplyFilters)
                this.ReapplyFiltersHelper();

            // The hidden named reference follows the shifted area without creating an undo unit of
            // its own.
            this._owner.Workbook.PreventUndoUnitCreation = true;

            UpdateFilterAreaNamedReference(false);

            this._owner.Workbook.PreventUndoUnitCreation = preventUndoUnitCreation;
            return ShiftAddressResult.DidShiftResult;
        }

        #endregion // ShiftRegion

        #region SnapshotRegion Methods

        /// <summary>
        /// Between the begin and end calls, SetRegionInternal, ReapplyFilters and
        /// ReapplySortConditions do nothing, and ShiftRegion changes only the field that holds the
        /// area.
        /// </summary>
        internal void SnapshotRegionBegin()
        {
            this._isSnapshottingRegion = true;
            this._regionAddressSnaphotBegin = this._regionAddress;
        }

        /// <summary>
        /// Ending a snapshot first puts back the address captured at the start of the snapshot,
        /// then sets the snapshot property to the current address so that the change is recorded
        /// for undo. Undo can then return the snapshot to the captured area.
        /// </summary>
        internal void SnapshotRegionEnd()
        {
            if (!this._isSnapshottingRegion)
                return;

            this._isSnapshottingRegion = false;

            this._regionAddressSnaphot = this._regionAddressSnaphotBegin;

            this.RegionAddressSnapshot = this.RegionAddress;
            this._regionAddressSnaphotBegin = default(WorksheetRegionAddress?);
        }
        #endregion // SnapshotRegion Methods

        #region SuspendFiltering

        internal void SuspendFiltering()
        {
            this._suspendFilteringCount++;
        }
        #endregion // SuspendFiltering

        #region SynchronizeWithNamedReference
        internal void SynchronizeWithNamedReference(NamedReference reference, bool clearExisting)
        {
            // A change made while this object is writing the named reference comes back through
            // here and is ignored to prevent recursion.
            if (this._isUpdatingNamedReference)
                return;

            // While loading, ignore a named reference that points to another worksheet.
            if (this._owner != null && this._owner.Workbook != null && this._owner.Workbook.IsLoading)
            {
                WorksheetRegion referencedRegion = reference.ReferencedRegion;

                if (referencedRegion != null && referencedRegion.Worksheet != this._owner)
                    return;
            }

            this._isSynchronizingFromNamedReference = true;

            try
            {
                // During a snapshot SetRegionInternal does nothing, so the clear is skipped too.
                if (clearExisting && !this._isSnapshottingRegion)
                    this.SetRegionInternal(null);

                this.SetRegionInternal(reference.ReferencedRegion);
            }
            finally
            {
                this._isSynchronizingFromNamedReference = false;
            }
        }
        #endregion // SynchronizeWithNamedReference

        #region UpdateFilterDataBaseNamedReference
        internal void UpdateFilterDataBaseNamedReference(bool suppressNotifications, ref NamedReference namedRef, out bool shouldAdd)
        {
            // A reference is added to the workbook only when it is created here; an existing one
            // is updated in place.
            shouldAdd = namedRef == null;

            // When there is no area, the formula is the bare "=".
            string formula = "=";

            if (this._regionAddress != null)
            {
                WorksheetRegion region = this.Region;
                // The address is written in A1 style, in the form the named reference formula
                // expects.
                formula += region.ToString(CellReferenceMode.A1, true, false, false);
            }

            this.UpdateSyncedNamedReference(formula, suppressNotifications, ref namedRef);
        }

        private void UpdateSyncedNamedReference(string formula, bool suppressNotifications, ref NamedReference namedRef)
        {
            string name = NamedReferenceBase.NameFromBuiltInName(BuiltInName.FilterDatabase);

            // create it if needed
            if (namedRef == null)
            {
                NamedReferenceCollection coll = null;

                if (this._owner.Workbook != null)
                    coll = this._owner.Workbook.NamedReferences;

                namedRef = new NamedReference(coll, this._owner);

                // A new reference is built in initialising mode so that setting its formula, name
                // and hidden flag raises no change notifications.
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

        private void UpdateFilterAreaNamedReference(bool suppressNotifications)
        {
            if (this._isOwnedByCustomView)
                return;

            this._isUpdatingNamedReference = true;

            try
            {
                Workbook workbook = this._owner.Workbook;

                if (workbook != null)
                {
                    string name = NamedReferenceBase.NameFromBuiltInName(BuiltInName.FilterDatabase);

                    NamedReference namedRef = workbook.GetNormalNamedItem(name, this._owner) as NamedReference;

                    // With no area, the hidden filter database name is removed rather than left
                    // pointing at an empty formula.
                    if (this._regionAddress == null)
                    {
                        if (namedRef != null)
                            workbook.HiddenNamedReferences.Remove(namedRef);

                        return;
                    }

                    bool shouldAdd;

                    this.UpdateFilterDataBaseNamedReference(false, ref namedRef, out shouldAdd);

                    if (shouldAdd)
                        workbook.HiddenNamedReferences.Add(namedRef);
                }
            }
            finally
            {
                this._isUpdatingNamedReference = false;
            }
        }
        #endregion // UpdateFilterAreaNamedReference

        #endregion // Internal

        #region Private

        #region ApplyColumnFilter
        /// <summary>
        /// The new filter is attached to its column filter before the undo group opens; any
        /// existing filter on the same column is cleared within the group, so undo brings back the
        /// old filter.
        /// </summary>
        private void ApplyColumnFilter(WorksheetColumnFilter columnFilter, Filter filter)
        {
            columnFilter.InitializeFilter(filter);

            // Process this as one undo group.
            object transactionState = this.OnTransactionalChangeBegin(ExcelChangeAction.Filter);

            // Applying a new filter on the same column should replace the existing one.
            if (_filters == null)
            {
                this._filters = new SortedList<WorksheetColumnFilter, WorksheetColumnFilter>();
            }
            else
            {
                // ColumnIndex is compared with the existing keys and used as the sort order. The
                // undo for a remove treats it as a column index in the whole sheet.
                short relativeColumnIndex = columnFilter.ColumnIndex;

                // We can't assume it will occur within the first two indexes in the collection.
                // The collection is keeping them sorted by column index.
                for (int i = 0, count = this._filters.Count; i < count; i++)
                {
                    var existingColFilter = this._filters.Keys[i];
                    var existingRelColumnIndex = existingColFilter.ColumnIndex;

                    if (existingRelColumnIndex >= relativeColumnIndex)
                    {
                        if (existingRelColumnIndex == relativeColumnIndex)
                        {
                            // clear the old filter for this column
                            this.ClearColumnFilterHelper(existingColFilter, true);
                        }

                        break;
                    }
                }
            }

            this.AddColumnFilterHelper(columnFilter, true);

            // End the undo group from before.
            this.OnTransactionalChangeEnd(transactionState);
        } 
        #endregion // ApplyColumnFilter

		#region AddColumnFilterHelper
        private void AddColumnFilterHelper(WorksheetColumnFilter columnFilter, bool wasTransactionStarted)
        {
            object transactionState = wasTransactionStarted ? null : this.OnTransactionalChangeBegin(ExcelChangeAction.Filter);

            Workbook wb = this._owner.Workbook;
            ChangeInfo changeInfo = _ChangeInfos[AddFilterID];
            AddFilterChangeInfo context = new AddFilterChangeInfo(columnFilter);

            // Using the indexer rather than Add avoids an exception if an equal key is already
            // present.
            this._filters[columnFilter] = columnFilter;

            // Outside a suspension, the rows are refiltered at once; while suspended, only the
            // refilter flag is set.
            this.ReapplyFilters();

            // The recorded value is the relative column; on undo, UndoAddFilter clears that column
            // when the area is unchanged, or defers the clear until the area returns.
            changeInfo.OnChangeProcessed<AddFilterChangeInfo, int>(context, -1, context._relativeColumnIndex);

            if (transactionState != null)
                changeInfo.OnAfterChange(wb, transactionState);

            // End the undo group before doing anyting else
            this.OnTransactionalChangeEnd(transactionState);
        }
		#endregion //AddColumnFilterHelper

        #region ClearColumnFilterHelper
        /// <summary>
        /// When the caller has already opened a transaction, no nested group is opened here, and
        /// the after-change notice is skipped, since the outer transaction handles it.
        /// </summary>
        private void ClearColumnFilterHelper(WorksheetColumnFilter columnFilter, bool wasTransactionStarted)
        {
            object transactionState = wasTransactionStarted 
                ? null
                : this.OnTransactionalChangeBegin(ExcelChangeAction.ClearTableFilters);

            Workbook wb = this._owner.Workbook;
            ChangeInfo changeInfo = _ChangeInfos[RemoveFilterID];
            RemoveFilterChangeInfo context = new RemoveFilterChangeInfo(columnFilter);

            this._filters.Remove(columnFilter);

            this.ReapplyFilters();

            // The removed filter object and the column index in the whole sheet are recorded, so
            // undo can rebuild a column filter at the same sheet column.
            changeInfo.OnChangeProcessed<RemoveFilterChangeInfo, int>(context, -1, context._overallColumnIndex);

            if (transactionState != null)
                changeInfo.OnAfterChange(wb, transactionState);
        }

        #endregion  // ClearColumnFilterHelper

        #region ClearSortCriteria
        private void ClearSortCriteria()
        {
            if (this._sortSettings != null)
                this._sortSettings.SortConditions.Clear();
        }
	    #endregion // ClearSortCriteria

        #region GetColumnFilter
        private WorksheetColumnFilter GetColumnFilter(int relativeColumnIndex)
        {
            this.ValidateRelativeColumnIndex(relativeColumnIndex);

            if (this._filters == null || this._filters.Count == 0 || this._regionAddress == null)
                return null;

            // Filters are keyed by column in the whole sheet, so the relative index is shifted by
            // the area's first column. For example, area starting at C with index 2 gives column
            // E.
            short overallColumnIndex = (short)(relativeColumnIndex + this._regionAddress.Value.FirstColumnIndex);

            // Since the filter collection is sorted by the overall column index we don't need to go through
            // the entire list.
            int count;
            int i;
            for (count = this._filters.Count, i = 0; i < count; i++)
            {
                var col = this._filters.Keys[i];
                short filterColumnIndex = col.ColumnIndex;

                if (filterColumnIndex >= overallColumnIndex)
                {
                    if (filterColumnIndex == overallColumnIndex)
                        return col;

                    break;
                }
            }
            
            return null;
        }
        #endregion // GetColumnFilter

        #region GetFlag
        private bool GetFlag(WorksheetFilterFlags flag)
        {
            return (_flags & flag) == flag;
        } 
        #endregion // GetFlag

		#region RefilterRequired

        private bool RefilterRequired
        {
            get { return GetFlag(WorksheetFilterFlags.RefilterRequired); }
            set { SetFlag(WorksheetFilterFlags.RefilterRequired, value); }
        } 
		#endregion // RefilterRequired

		#region SetFlag
		private void SetFlag(WorksheetFilterFlags flag, bool value)
		{
			if ( value )
				_flags |= flag;
			else
				_flags = (WorksheetFilterFlags)(byte)((byte)_flags & (byte)~(byte)flag);
		}
		#endregion // SetFlag

		#region ValidateRelativeColumnIndex
		private void ValidateRelativeColumnIndex(int relativeColumnIndex)
		{
			if (this._regionAddress == null)
				throw new InvalidOperationException("No region specified.");

			// Valid indexes run from 0 to the width minus one. For example, area C:F allows 0..3.
			if (relativeColumnIndex < 0 || relativeColumnIndex >= this._regionAddress.Value.Width)
				throw new ArgumentOutOfRangeException("relativeColumnIndex");
		} 
		#endregion //ValidateRelativeColumnIndex

        #endregion // Private

        #endregion // Methods

        #region Static Methods

        #region CreateChangeInfo

        private static ChangeInfo CreateChangeInfo<TValue>(string name, ExcelChangeAction action, Func<WorksheetFilterSettings, TValue> getter, Action<WorksheetFilterSettings, TValue> setter, Action<WorksheetFilterSettings, TValue> setterCore = null, bool isUndoable = true, bool isTransactional = false, WorksheetPermissions permissionsRequired = WorksheetPermissions.None)
        {
            return new ChangeInfo<WorksheetFilterSettings, TValue>(name, action, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional);
        }

        private static ChangeInfo CreateChangeInfo<TContext, TValue>(string name, ExcelChangeAction action, Func<TContext, TValue> getter, Action<TContext, TValue> setter, Action<TContext, TValue> setterCore = null, bool isUndoable = true, bool isTransactional = false, WorksheetPermissions permissionsRequired = WorksheetPermissions.EditObjects | WorksheetPermissions.EditScenarios) where TContext : IChangeInfoContext
        {
            return new ChangeInfo<TContext, TValue>(name, action, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional);
        }

        #endregion // CreateChangeInfo

        #region CreateChangeInfos

        private static ChangeInfo[] CreateChangeInfos()
        {
            // The array has NextID entries, so each ID constant is its own index; a new change
            // kind needs its ID below NextID.
            ChangeInfo[] infos = new ChangeInfo[NextID];

            ChangeInfo.PopulateArray(infos, AddFilterID, CreateChangeInfo<AddFilterChangeInfo, int>("AddFilter", ExcelChangeAction.Filter, obj => obj._relativeColumnIndex, (obj, v) => UndoAddFilter(obj, v), null, true, true));
            ChangeInfo.PopulateArray(infos, RegionID, CreateChangeInfo<WorksheetRegionAddress>("RegionAddress", ExcelChangeAction.Filter, obj => obj.RegionAddress, (obj, v) => obj.RegionAddress = v, (obj, v) => obj.SetRegionAddressCore(v), true, true, WorksheetPermissions.None));
            
            // The snapshot entry is undoable but not transactional, so it is recorded alongside
            // the region change without starting its own transaction.
            ChangeInfo.PopulateArray(infos, RegionSnapshotID, CreateChangeInfo<WorksheetRegionAddress>("RegionAddress", ExcelChangeAction.Filter, obj => obj.RegionAddressSnapshot, (obj, v) => obj.RegionAddressSnapshot = v, (obj, v) => obj.SetRegionAddressSnapshotCore(v), true, false, WorksheetPermissions.None));

            ChangeInfo.PopulateArray(infos, RemoveFilterID, CreateChangeInfo<RemoveFilterChangeInfo, int>("RemoveFilter", ExcelChangeAction.ClearTableFilters, obj => obj._overallColumnIndex, (obj, v) => UndoRemoveFilter(obj, v), null, true, true));

            return infos;
        }

        #endregion // CreateChangeInfos

        #region OnTransactionalChangeBegin/End

        private object OnTransactionalChangeBegin(ExcelChangeAction changeType)
        {
            Workbook workbook = this._owner.Workbook;
            // With no workbook owner no transaction is opened; null is returned and the matching
            // end call does nothing.
            if (workbook == null || !workbook.HasOwner)
                return null;

            return workbook.OnTransactionalChangeBegin(this._owner, changeType);
        }

        private void OnTransactionalChangeEnd(object beginReturnValue)
        {
            if (beginReturnValue != null)
            {
                Workbook workbook = this._owner.Workbook;

                if (workbook != null)
                    workbook.OnTransactionalChangeEnd(beginReturnValue);
            }
        }

        #endregion // OnTransactionalChangeBegin/End

        #region UndoAddFilter

        private static void UndoAddFilter(AddFilterChangeInfo context, int index)
        {
            WorksheetFilterSettings settings = ((Worksheet)context.Sheet).FilterSettings;
            // Undo of an add is applied at once only when the area matches the one recorded with
            // the add; otherwise it is queued until an undo of the area restores that address.
            if (settings.RegionAddress == context._filterAreaRegionAddress)
            {
                settings.ClearFilter(context._relativeColumnIndex);
            }
            else
            {
                if (settings._pendingUndoFilterAdds == null)
                    settings._pendingUndoFilterAdds = new List<AddFilterChangeInfo>();

                settings._pendingUndoFilterAdds.Add(context);
            }
        }
        #endregion // UndoAddFilter

        #region UndoRemoveFilter

        private static void UndoRemoveFilter(RemoveFilterChangeInfo context, int index)
        {
            WorksheetFilterSettings settings = (WorksheetFilterSettings)context.Source;
            if (settings.RegionAddress == context._filterAreaRegionAddress)
            {
                // The recorded column index in the whole sheet is made relative again using the
                // current first column, which matches the recorded area at this point.
                WorksheetColumnFilter columnFilter = new WorksheetColumnFilter(settings, context._overallColumnIndex - settings.RegionAddress.FirstColumnIndex);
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
        #endregion // UndoRemoveFilter

        #endregion // Static Methods
        
        #region IWorkbookProvider Members

        Workbook IWorkbookProvider.Workbook { get { return this._owner.Workbook; } }

        #endregion

        #region IWorksheetProvider Members

        Worksheet IWorksheetProvider.Worksheet { get { return this._owner; } }

        #endregion

        #region IChangeInfoContext Members

        object IChangeInfoContext.Source { get { return this; } }

        #endregion

        #region ISortSettingsOwner Members
        System.Globalization.CultureInfo ISortSettingsOwner.Culture
        {
            get { return this._owner.Culture; }
        }

        void ISortSettingsOwner.OnSortSettingsModified()
        {
            this.ReapplySortConditions();
        }

        WorksheetRegion ISortSettingsOwner.SortRegion
        {
            get { return this.SortAndFilterAreaRegion; }
        }
        #endregion // ISortSettingsOwner Members

        #region ISheetProvider Members

        Sheet ISheetProvider.Sheet { get { return this._owner; } }

        #endregion

        #region AddFilterChangeInfo struct

        internal struct AddFilterChangeInfo : IChangeInfoContext, IWorkbookProvider, ISheetProvider
        {
            private Worksheet _worksheet;
            internal readonly int _relativeColumnIndex;
            
            internal readonly WorksheetRegionAddress _filterAreaRegionAddress;

            internal AddFilterChangeInfo(WorksheetColumnFilter columnFilter)
            {
                this._worksheet = columnFilter.Worksheet;
                this._relativeColumnIndex = columnFilter.RelativeColumnIndex;

                // The area is captured when the change happens, so undo can tell whether the area
                // has since changed.
                this._filterAreaRegionAddress = this._worksheet.FilterSettings.RegionAddress;
            }

            #region IChangeInfoContext Members

            public Workbook Workbook { get { return this._worksheet.Workbook; } }

            public Sheet Sheet { get { return this._worksheet; } }

            public object Source { get { return this._worksheet.FilterSettings; } }

            #endregion
        }

        #endregion

        #region RemoveFilterChangeInfo struct

        internal struct RemoveFilterChangeInfo : IChangeInfoContext, IWorkbookProvider, ISheetProvider
        {
            private WorksheetFilterSettings _filterSettings;
            internal Filter _filter;
            internal readonly short _overallColumnIndex;

            internal readonly WorksheetRegionAddress _filterAreaRegionAddress;

            internal RemoveFilterChangeInfo(WorksheetColumnFilter columnFilter)
            {
                this._filterSettings = columnFilter.FilterSettings;
                this._filter = columnFilter.Filter;
                this._overallColumnIndex = columnFilter.ColumnIndex;

                // The filter object itself is kept so that undo can restore the same filter
                // instead of building a new one.
                this._filterAreaRegionAddress = this._filterSettings.RegionAddress;
            }

            #region IChangeInfoContext Members

            public Workbook Workbook { get { return ((IWorkbookProvider)this._filterSettings).Workbook; } }

            public Sheet Sheet { get { return ((IWorksheetProvider)this._filterSettings).Worksheet; } }

            public object Source { get { return this._filterSettings; } }

            #endregion
        }

        #endregion
    }
}
