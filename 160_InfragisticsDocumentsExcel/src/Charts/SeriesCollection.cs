/*
 * Holds a chart's series in a list and keeps the chart legend's entries aligned with it by index,
 * so series i and legend entry i are added, removed and restored together. Public Insert and
 * RemoveAt check mutability, change the list and the legend, then record Add or Remove change
 * infos whose undo actions call back into InternalInsert and RemoveAt. Formula iteration, region
 * checks, cell shifts and sheet-removal checks are passed on to each series. Internal helpers
 * apply one setting across all series, answer axis and type queries, and work out a plot order
 * that is cached in a dictionary until it is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OpenXml;

namespace Infragistics.Documents.Excel.Charts
{
	/// <summary>
	/// Represents a collection of chart series.
	/// </summary>
	public class SeriesCollection :
		ChartObject,
		IEnumerable<Series>
	{
		#region Constants

		/// <summary>
		/// Indexes into _ChangeInfos. NextID is one past the last index and equals the size of the
		/// array that CreateChangeInfos builds.
		/// </summary>
		private const int AddID = 0;
		private const int RemoveID = 1;
		private const int NextID = 2;

		#endregion // Constants

		#region Member vars
		/// <summary>
		/// Built once by the static constructor and shared by every instance. Slot AddID holds the
		/// entry used to record inserts and RemoveID the entry used to record removals.
		/// </summary>
		private static readonly ChangeInfo[] _ChangeInfos;
		List<Series> _series;
		/// <summary>
		/// Maps each series to its zero-based position after sorting. It stays null until
		/// ResolvePlotOrder runs, and GetResolvedPlotOrder builds it on first use.
		/// </summary>
		Dictionary<Series, uint> _resolvedPlotOrders;
		#endregion // Member vars

		#region Constructor
		internal SeriesCollection(IChartObject owner) 
			: base(owner)
		{
			_series = new List<Series>();
		}
		#endregion // Constructor

		#region Base class overrides

		#region IterateFormulas

		internal override void  IterateFormulasImpl(Action<Sheet, Formula> callback)
		{
			// The loop reads Count on each pass, so it follows the list if it changes size during
			// the callbacks.
			for (int i = 0; i < _series.Count; i++)
				_series[i].IterateFormulasImpl(callback);
		}

		#endregion // IterateFormulas

		#region IsReferencingAnythingInRegionImpl

		internal override bool  IsReferencingAnythingInRegionImpl(Worksheet ws, WorksheetRegionAddress region)
		{
			int count = _series.Count;
			// Stops at the first series that references the region; an empty collection returns
			// false.
			for (int i = 0; i < count; i++)
			{
				Series series = _series[i];
				if (series.IsReferencingAnythingInRegionImpl(ws, region))
					return true;
			}
			return false;
		}

		#endregion // IsReferencingAnythingInRegionImpl

		#region OnShiftRegionImpl

		internal override void  OnShiftRegionImpl(Action<IChartObject, object> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
		{
			for (int i = 0; i < _series.Count; i++)
				_series[i].OnShiftRegionImpl(callback, shiftOperation, operationOverride);
		}

		#endregion // OnShiftRegionImpl

		#region VerifyFormulasImpl

		internal override void VerifyFormulasImpl(Worksheet removedWorksheet)
		{
			for (int i = 0; i < _series.Count; i++)
			{
				Series series = _series[i];

				// The series checks its own formulas first, and only then is its Values formula
				// compared with the removed sheet.
				series.VerifyFormulasImpl(removedWorksheet);

				// Now check to see if there were errors
				SingleTargetFormula errorFormula = series.Values == null ? null : series.Values._formula;
				if (errorFormula != null && errorFormula.Sheet == removedWorksheet)
				{
					// This series has a dumb reference to a removed sheet cell range. Remove it.
					_series.RemoveAt(i);
					// Moving i back one step means the series that slid into slot i is checked on
					// the next pass instead of being skipped.
					i--;
					continue;
				}
			}
		}

		#endregion // VerifyFormulasImpl

		#endregion // Base class overrides

		#region Indexer

		/// <summary>
		/// Returns a series at the specified index.
		/// </summary>
		public Series this[int index] { get { return _series[index]; } }
		#endregion // Indexer

		#region Properties

		#region Count

		/// <summary>
		/// Returns the count of <see cref="Series"/> in this collection.
		/// </summary>
		public int Count { get { return _series.Count; } }
		#endregion // Count

		#region IsReadOnly

		/// <summary>
		/// Returns a boolean indicating whether this collection is readonly or not.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				// A collection with no workbook is reported as writable. It is read-only only when
				// a workbook exists and reports that charts are not supported.
				Workbook wb = this.Workbook;
				return wb != null && !wb.AreChartsSupported;
			}
		}
		#endregion // IsReadOnly

		#endregion // Properties

		#region Methods

		#region Add

		/// <summary>
		/// Adds a new <c>Series</c> to the chart.
		/// </summary>
		public Series Add()
		{
			// Appending is an insert at index Count, so it goes through the same mutability check
			// and change recording as Insert.
			return this.Insert(_series.Count);
		}
		#endregion // Add

		#region Clear

		/// <summary>
		/// Removes all <see cref="Series"/> from the chart.
		/// </summary>
		public void Clear()
		{
			this.VerifyIsMutable();

			// 1 is the threshold of when the chart change action is first applied. If we don't process the chart change here,
			// we cannot process it in this method, because caching the removed items has not begun yet.
			object changeAction = _series.Count > 1 ? this.OnTransactionalChangeBegin(ExcelChangeAction.ChartModify) : null;
			// Series are removed from the last to the first so that each index stays valid. Each
			// RemoveAt records its own Remove change.
			for (int i = _series.Count - 1; i >= 0; i--)
				this.RemoveAt(i);

			// We delayed processing the transactional chart modification until data has been added to the change context.
			this.OnTransactionalChangeEnd(changeAction);
		}
		#endregion // Clear

		#region Contains

		/// <summary>
		/// Gets a value indicating whether the specified <see cref="Series"/> is contained in the collection.
		/// </summary>
		/// <param name="item">Item to be checked for membership.</param>
		/// <seealso cref="SeriesCollection.IndexOf"/>
		public bool Contains(Series item)
		{
			return _series.Contains(item);
		}
		#endregion // Contains

		#region GetEnumerator

		/// <summary>
		/// Returns an enumerator that can be used to iterate through a collection.
		/// </summary>
		/// <returns>An enumerator for the <c>Series</c> held by the collection.</returns>
		public IEnumerator<Series> GetEnumerator()
		{
			return _series.GetEnumerator();
		}
		#endregion // GetEnumerator

		#region IndexOf

		/// <summary>
		/// Gets the index of the specified <see cref="Series"/>.
		/// </summary>
		/// <param name="item">Item to locate in the collection.</param>
		/// <seealso cref="SeriesCollection.Contains"/>
		public int IndexOf(Series item)
		{
			return _series.IndexOf(item);
		}
		#endregion // IndexOf

		#region Insert

		/// <summary>
		/// Inserts a <see cref="Series"/> at the specified index.
		/// </summary>
		/// <param name="index">Location to insert the <see cref="Series"/>.</param>
		/// <seealso cref="Series.Remove"/>
		/// <seealso cref="SeriesCollection.RemoveAt"/>
		public Series Insert(int index)
		{
			this.VerifyIsMutable();

            // The new series is created with this collection as its owner before it is placed in
            // the list.
            Series series = new Series(this);

            this.InternalInsert(index, series);

			return series;
		}

        /// <summary>
        /// Inserts an already created series into the collection.
        /// </summary>
        /// <param name="insertAtIndex">Index at which the series should be addedd.</param>
        /// <param name="series">The series to be added.</param>
        /// <param name="legendEntry">Optional. A specific legend entry that will be added for this series in the legend.</param>
        private void InternalInsert(int insertAtIndex, Series series, bool notify = true, LegendEntry legendEntry = null)
        {
            // The series goes into the list first, and the legend entry is then placed at the same
            // index so the two stay aligned.
            this._series.Insert(insertAtIndex, series);

            Legend legend = this.Chart.Legend;

            // With no entry supplied, a new legend entry is made for a plain insert. UndoRemove
            // passes the entry it saved so that the original object returns to its old slot.
            if (legendEntry == null)
            {
                if (legend != null)
                    legendEntry = legend.LegendEntries.Insert(insertAtIndex);
            }
            else
            {
                if (legend != null)
                    legend.LegendEntries.Insert(insertAtIndex, legendEntry);
            }

            var wb = ((IWorkbookProvider)this).Workbook;
            // While the workbook is loading or this object is initializing, or when there is no
            // workbook, the insert is not recorded and no property change is raised.
            if (wb == null || wb.IsLoading || this.IsInitializing)
                return;

            var change = _ChangeInfos[AddID];
            var ctx = new CollectionChangeContext(this, series, legendEntry, insertAtIndex);
            // OnBeforeChange may return null. In that case only OnChangeProcessed runs and
            // OnAfterChange is skipped.
            var undoValue = change.OnBeforeChange(wb, ((ISheetProvider)this).Sheet, change.Name);
            change.OnChangeProcessed(ctx, null, series);

            if (undoValue != null)
                change.OnAfterChange(wb, undoValue);

            ((IChartObject)this).OnPropertyChanged();
        } 
		#endregion // Insert

		#region Remove

		/// <summary>
		/// Removes the specified <see cref="Series"/>.
		/// </summary>
		/// <param name="item">Item to remove.</param>
		/// <seealso cref="SeriesCollection.Insert"/>
		/// <seealso cref="SeriesCollection.RemoveAt"/>
		public bool Remove(Series item)
		{
			// Matching is done by List.IndexOf, so a series that is not in the collection returns
			// false and changes nothing.
			int index = this.IndexOf(item);

			if (index >= 0)
			{
				this.RemoveAt(index);
				return true;
			}

			return false;
		}
		#endregion // Remove

		#region RemoveAt

		/// <summary>
		/// Removes the <see cref="Series"/> at the specified index.
		/// </summary>
		/// <param name="index">Index of the <c>Series</c> to remove.</param>
		/// <seealso cref="SeriesCollection.Insert"/>
		public void RemoveAt(int index)
		{
			this.VerifyIsMutable();

			// An index outside 0..Count-1 makes the list indexer throw before anything is changed.
			Series series = _series[index];

            LegendEntry legendEntry = null;
            Legend legend = this.Chart.Legend;
            // The legend entry is read at the same index before removal so the Remove context can
            // hand it back to UndoRemove.
            if (legend != null)
                legendEntry = legend.LegendEntries[index];

            var wb = ((IWorkbookProvider)this).Workbook;
            var sheet = ((ISheetProvider)this).Sheet;

            var change = _ChangeInfos[RemoveID];
            var ctx = new CollectionChangeContext(this, series, legendEntry, index);
            // The undo value is taken before the list changes so it reflects the state before the
            // removal. Nothing is taken while loading, initializing or without a workbook.
            var undoValue = wb == null || wb.IsLoading || this.IsInitializing ? null : change.OnBeforeChange(wb, sheet, change.Name);

			// The series and its legend entry are removed at the same index, which keeps the two
			// lists aligned.
			_series.RemoveAt(index);

			if (legend != null)
				legend.LegendEntries.RemoveAt(index);

            // The change is processed only under the same conditions that produced an undo value.
            // The property change below is raised in every case.
            if (wb != null && !wb.IsLoading && !this.IsInitializing)
            {
                change.OnChangeProcessed(ctx, null, series);

                if (undoValue != null)
                    change.OnAfterChange(wb, undoValue);
            }

            ((IChartObject)this).OnPropertyChanged();
        }
        #endregion // RemoveAt

        #endregion // Methods

        #region Internal Methods

        // After the series have been sped, we need to synchronize the legend entries.
        internal void SynchonizeLegendEntries()
        {
            // With no legend there are no entries to align, so the method returns.
            Legend legend = this.Chart.Legend;
            if (legend == null)
                return;

            LegendEntries legendEntries = legend.LegendEntries;

            int count = this.Count;
            // Entries are appended until there is one per series. For example, 3 series and 1
            // entry insert new entries at indexes 1 and 2.
            for (int i = 0; i < count; i++)
            {
                if (i >= legendEntries.Count)
                    legendEntries.Insert(i);
            }

            // Extra entries are removed from the end. For example, 3 series and 5 entries remove
            // the last 2, leaving 3.
            while (legendEntries.Count > count)
                legendEntries.RemoveAt(legendEntries.Count - 1);
        }

        // We may need to trim the series when deserializing.
        internal void Trim(int count)
        {
            // A count equal to Count returns at once. A larger count leaves the loop with nothing
            // to do, so this method only shrinks the collection.
            if (count == this.Count)
                return;

            // Series are removed from the end down to index count. Each removal goes through
            // RemoveAt, with its mutability check and legend update.
            for (int i = this.Count - 1; i >= count; i--)
                this.RemoveAt(i);
        }
        #endregion // Internal Methods

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _series.GetEnumerator();
        }

        #endregion

        #region ChangeInfos

        #region StaticConstructor

        /// <summary>
        /// The static constructor fills _ChangeInfos before any instance can record an Add or
        /// Remove.
        /// </summary>
        static SeriesCollection()
        {
            _ChangeInfos = CreateChangeInfos();
        }

        #endregion // StaticConstructor

        #region CreateChangeInfo

        private static ChangeInfo CreateChangeInfo<TValue>(
            string name,
            ExcelChangeAction changeType,
            Func<CollectionChangeContext, TValue> getter,
            Action<CollectionChangeContext, TValue> setter,
            Action<CollectionChangeContext, TValue> setterCore = null,
            bool isUndoable = true,
            bool isTransactional = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            // Unlike the other chart objects, these entries default to transactional, and that
            // value is passed to ChangeInfo.
            return new ChangeInfo<CollectionChangeContext, TValue>(name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional, null, null);
        }

        #endregion // CreateChangeInfo

        #region CreateChangeInfos

        private static ChangeInfo[] CreateChangeInfos()
        {
            // The size is 2 because there are only the AddID and RemoveID slots.
            var infos = new ChangeInfo[2];

            // Undoing an Add removes the inserted series, and undoing a Remove reinserts it. The
            // getter returns the series held in the context.
            ChangeInfo.PopulateArray(infos, AddID, CreateChangeInfo("Add", ExcelChangeAction.ChartModify, (d) => d._series, (d, v) => UndoAdd(d, v)));

            ChangeInfo.PopulateArray(infos, RemoveID, CreateChangeInfo("Remove", ExcelChangeAction.ChartModify, (d) => d._series, (d, v) => UndoRemove(d, v)));
            
            return infos;
        }

        #endregion // CreateChangeInfos

        #region UndoAdd

        private static void UndoAdd(CollectionChangeContext context, Series oldSeries)
        {
            // The series is found by reference, not by the stored index, because later inserts or
            // removals may have moved it. If it is already gone, nothing happens.
            int index = context._collection.IndexOf(context._series);
            if (index >= 0)
                context._collection.RemoveAt(index);
        }

        #endregion // UndoAdd

        #region UndoRemove

        private static void UndoRemove(CollectionChangeContext context, Series oldSeries)
        {
            Series series = context._series;
            // The series and its saved legend entry go back at the index recorded at removal. This
            // goes through InternalInsert, which skips the public mutability check.
            context._collection.InternalInsert(context._index, series, legendEntry: context._legendEntry);
        }

        #endregion // UndoRemove

        #endregion // ChangeInfos

        #region IndividualSeriesProcessor

        #region SetPieExplosion

        internal void SetPieExplosion(
            bool exploded,
            bool overwrite = false)
        {
            foreach (Series series in this)
            {
                // Any positive Explosion counts as exploded. Without overwrite, a series keeps its
                // value when its state already matches, so an existing 25 stays 25 when exploded
                // is true.
                bool isExploded = series.Explosion > 0;
                if (overwrite || exploded != isExploded)
                {
                    // An exploded series is set to 10, and one that is not exploded is set to 0.
                    series.Explosion = (exploded) ? 10 : 0;
                }
            }
        }

        #endregion // SetPieExplosion

        #region SetMarkerStyle

        internal void SetMarkerStyle(
            MarkerStyle value)
        {
            foreach (Series series in this)
            {
                series.MarkerStyle = value;
            }
        }

        #endregion // SetMarkerStyle

        #region SetChartType

        internal void SetChartType(
            ChartType oldValue,
            ChartType newValue)
        {
            foreach (Series series in this)
            {
                // Only series whose type equals oldValue are changed, so series that were given a
                // different type keep it.
                if (series.ChartType == oldValue)
                {
                    series.ChartType = newValue;
                }
            }
        }

        #endregion // SetChartType

        #region SetLineFill

        internal void SetLineFill(
            ChartFillBase fill)
        {
            foreach (Series series in this)
            {
                // Each series gets a new ChartLine, and each of those lines receives the same fill
                // instance passed in.
                series.Line = new ChartLine()
                {
                    Fill = fill,
                };
            }
        }

        #endregion // SetLineFill

        #endregion // IndividualSeriesProcessor

        #region PlotOrderResolution

        /// <summary>
        /// Holds a series, its list position and its stored PlotOrder while sorting.
        /// </summary>
        private class PlotOrderSortItem
        {
            public Series Series { get; set; }
            public int Index { get; set; }
            public int PlotOrder { get; set; }
        }

        private class PlotOrderSortComparer : IComparer<PlotOrderSortItem>
        {
            int IComparer<PlotOrderSortItem>.Compare(PlotOrderSortItem x, PlotOrderSortItem y)
            {
                if (x == null || y == null || x == y)
                    return 0;

                // A positive PlotOrder is the sort key, and otherwise the list index is used. For
                // example, if indexes 0, 1 and 2 have PlotOrder 5, 0 and 0, the keys are 5, 1 and
                // 2, so the order is index 1, index 2, then index 0.
                int xVal = x.PlotOrder > 0 ? x.PlotOrder : x.Index;
                int yVal = y.PlotOrder > 0 ? y.PlotOrder : y.Index;

                if (xVal < yVal)
                    return -1;
                if (xVal > yVal)
                    return 1;
                return 0;
            }
        }

        internal void ResolvePlotOrder()
        {
            List<PlotOrderSortItem> items = new List<PlotOrderSortItem>();
            for (int i = 0; i < this.Count; i++)
            {
                var series = this[i];
                items.Add(new PlotOrderSortItem()
                {
                    Series = series,
                    Index = i,
                    PlotOrder = series.PlotOrder,
                });
            }

            // List.Sort is not stable, so items with equal keys may come out in either order.
            items.Sort(new PlotOrderSortComparer());

            // The order is rebuilt from scratch. Continuing the example, series 1 gets 0, series 2
            // gets 1 and series 0 gets 2.
            _resolvedPlotOrders = new Dictionary<Series, uint>();
            for (int i = 0; i < items.Count; i ++)
            {
                var item = items[i];
                // Dictionary.Add throws if the same series instance appears twice in the list.
                _resolvedPlotOrders.Add(item.Series, (uint)i);
            }
        }

        internal uint? GetResolvedPlotOrder(Series series)
        {
            // The first call builds the cache. Later calls reuse it until ResolvePlotOrder runs
            // again.
            if (_resolvedPlotOrders == null)
                this.ResolvePlotOrder();
            uint result = 0;
            // A series that was not in the collection when the cache was built returns null.
            if (_resolvedPlotOrders.TryGetValue(series, out result))
                return result;
            return null;
        }

        #endregion // PlotOrderResolution

        #region internal helpers

        #region HasSeriesOfType

        internal bool HasSeriesOfType(SeriesType seriesType)
        {
            // Stops at the first match; an empty collection returns false.
            foreach (Series series in this)
            {
                if (series.Type == seriesType)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion // HasSeriesOfType

        #region HasSeriesOnPrimaryAxis

        internal bool HasSeriesOnPrimaryAxis
        {
            get
            {
                foreach (Series series in this)
                {
                    // True as soon as any series uses the primary axis group, whatever its chart
                    // type.
                    if (series.AxisGroup == AxisGroup.Primary)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        #endregion // HasSeriesOnPrimaryAxis

        #region UsesSecondaryAxes

        internal bool UsesSecondaryAxes
        {
            get
            {
                foreach (Series series in this)
                {
                    // True as soon as any series uses the secondary axis group, whatever its chart
                    // type.
                    if (series.AxisGroup == AxisGroup.Secondary)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        #endregion // UsesSecondaryAxes

        #region Filter

        internal List<Series> Filter(
            SeriesType? seriesType,
            AxisGroup? axisGroup,
            Series excluded = null)
        {
            // A null seriesType or axisGroup means that criterion is not checked. The excluded
            // series is left out by reference.
            List<Series> list = new List<Series>();
            foreach (Series series in this)
            {
                if (series == excluded)
                    continue;

                if (seriesType != null && seriesType.Value != series.Type)
                    continue;

                if (axisGroup != null && axisGroup.Value != series.AxisGroup)
                    continue;

                list.Add(series);
            }
            return list;
        }

        #endregion // Filter

        #region GetReferencedAxes

        internal void GetReferencedAxes(
            out bool primary,
            out bool secondary)
        {
            primary = false;
            secondary = false;
            foreach (Series series in this)
            {
                // Only series whose chart type has axes are counted, so the secondary axis group
                // of a series without axes leaves secondary false.
                if (WorksheetChart.HasAxes(series.ChartType))
                {
                    if (series.AxisGroup == AxisGroup.Primary)
                        primary = true;
                    if (series.AxisGroup == AxisGroup.Secondary)
                        secondary = true;
                }
            }
        }
        #endregion // GetReferencedAxes

        #endregion // internal helpers

        #region CollectionChangeContext

        /// <summary>
        /// A snapshot taken at change time of the collection, the series, its legend entry and its
        /// index. The undo actions use it to reverse an Add or Remove.
        /// </summary>
        private struct CollectionChangeContext : IChangeInfoContext, IWorkbookProvider, ISheetProvider
        {
            internal readonly int _index;
            internal readonly SeriesCollection _collection;
            internal readonly Series _series;
            internal readonly LegendEntry _legendEntry;

            internal CollectionChangeContext(SeriesCollection collection, Series series, LegendEntry legendEntry, int index)
            {
                this._collection = collection;
                this._series = series;
                this._legendEntry = legendEntry;
                this._index = index;
            }

			#region IWorkbookProvider
            public Workbook Workbook { get { return _collection.Workbook; } }
			#endregion // IWorkbookProvider

			#region ISheetProvider
            public Sheet Sheet { get { return _collection.Sheet; } }
			#endregion // ISheetProvider

            /// <summary>
            /// The change source is the owning chart, not the collection.
            /// </summary>
            public object Source { get { return _collection.Chart; } }
        }

        #endregion // CollectionChangeContext
    }
}
