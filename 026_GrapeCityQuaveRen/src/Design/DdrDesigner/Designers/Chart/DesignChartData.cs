using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.Diagnostics;
using System.Linq;
using Actions = GrapeCity.QuaveRen.Design.DdrDesigner.Actions;

using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using PageReports = GrapeCity.QuaveRen.PageReportModel;
using EnterpriseDataEngineDataEngineExpressions = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	/// <summary>
	/// Wraps ChartSeries as a DesignChartSeries.
	/// </summary>
	/// <remarks>
	/// Some notes on this class here are in order.  
	/// 
	/// First, this class implements IBindingList.  This means that when the list is modified, any control bound to it
	/// for data is notified of the updates, and may update the UI to reflect that.  The main application of this
	/// functionality is to be bound to a visible list of series in the Chart Designer UI.
	/// 
	/// Next come a couple notes on rather confusing aspects of the design UI.
	/// 
	/// As it happens, changes made via the Chart Designer cause changes in both ChartSeries and
	/// SeriesGrouping/StaticMember.  Every SeriesGrouping containing StaticMembers is treated as one entity,
	/// so as to make the rest of the code simpler.
	/// </remarks>
	internal sealed class DesignChartData : CompositeDesignCollectionBase, IBindingList
	{
		private readonly ChartDesigner designer;
		private readonly IComponentChangeService componentChangeService;
		private readonly PropertyItemProvider properties;
		private IDesignerHost host;

		//
		// I'm playing by the documentation! (http://msdn.microsoft.com/en-us/library/system.componentmodel.ibindinglist.aspx)
		//
		// This is the backing-store for EventHandler for the IBindingList.ListChanged event.
		// This was failing to get called when they were attached directly, probably because of the explicit-interfaceness.
		//
		private ListChangedEventHandler _bindingListListChangedStorage;

		//
		// While greater than zero, ListChanged notifications of the IBindingList are suppressed.
		//
		private int supressBindingListNotifications;

		/// <summary>
		/// Wraps every series already in the report model. The change service is looked up only
		/// when the chart is sited, so it stays null for an unsited chart.
		/// </summary>
		public DesignChartData(ChartDesigner designer)
			: base(designer.ReportItem, "ChartData", designer.ReportItem)
		{
			this.designer = designer;

			foreach (PageReports.ChartSeries realSeries in designer.ReportItem.ChartData)
			{
				// InnerList skips the collection hooks, so building the first wrappers neither
				// writes to the model nor raises ListChanged.
				InnerList.Add(CreateDesignWrapper(realSeries));
			}

			this.properties = PropertyItemProvider.Create(designer.ReportItem);

			if (designer.ReportItem.Site != null)
			{
				this.componentChangeService = designer.ReportItem.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			}
		}

		/// <summary>
		/// Creates a DesignChartSeries wrapping a full blown ChartSeries and adds it at the end of the collection.
		/// </summary>
		/// <param name="series"></param>
		/// <returns>The index where inserted.</returns>
		public int Add(PageReports.ChartSeries series)
		{
			return Add(CreateDesignWrapper(series));
		}

		/// <summary>
		/// Adds a design-time series at the end of the list.
		/// </summary>
		public int Add(DesignChartSeries designSeries)
		{
			return this.List.Add(designSeries);
		}

		/// <inheritdoc cref="CompositeDesignCollectionBase.Insert"/>
		public void Insert(int index, PageReports.ChartSeries series)
		{
			Insert(index, CreateDesignWrapper(series));
		}

		/// <inheritdoc cref="CompositeDesignCollectionBase.Insert"/>
		public void Insert(int index, DesignChartSeries designSeries)
		{
			this.List.Insert(index, designSeries);
		}

		/// <summary>
		/// Removes the series at the given index and, if requested, the corresponding StaticMember, then raises
		/// a single ListChanged notification.
		/// </summary>
		public void RemoveAt(int index, bool removeCorrespondingStaticMember)
		{
			// Removal goes through InnerList, so OnRemoveComplete does not run and the ItemDeleted
			// raised below is the only notification for this call.
			BeginUpdate();

			try
			{
				InnerList.RemoveAt(index);

				if (removeCorrespondingStaticMember)
				{
					DesignSeriesGrouping dsg = GetSeriesGroupingWithStaticMembers();

					// Don't notify DesignStaticMembers.
					// All should be well handled by the single ListChanged fired below.
					dsg.StaticSeries.BeginUpdate();

					try
					{
						// Series and static members are paired by index. When the grouping has no
						// member at the removed index, nothing is removed from it and only a
						// warning is traced.
						if (index < dsg.StaticSeries.Count)
						{
							dsg.StaticSeries.RemoveAt(index);
						}
						else
						{
							Trace.TraceWarning("Series being removed had no corresponding StaticMember in SeriesGrouping.");
						}
					}
					finally
					{
						dsg.StaticSeries.EndUpdate();
					}
				}

				OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
			}
			finally
			{
				EndUpdate();
			}
		}

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		public DesignChartSeries this[int index]
		{
			get { return (List[index] as DesignChartSeries); }
		}

		/// <summary>
		/// Gets index of design-time series in collection.
		/// </summary>
		public int IndexOf(DesignChartSeries series)
		{
			return List.IndexOf(series);
		}

		/// <summary>
		/// Returns index where inserted.
		/// </summary>
		public int AddNewChartSeries()
		{
			// The wrapper is created before BeginUpdate. Its series starts with one data point
			// holding one data value.
			DesignChartSeries designSeries = CreateDesignWrapper(CreateRealChartSeries());
			int index = -1;

			BeginUpdate();

			try
			{
				// InnerList.Add returns the new index and runs no hooks, so the ItemAdded below is
				// the only notification.
				index = this.InnerList.Add(designSeries);

				DesignSeriesGrouping dsg = GetSeriesGroupingWithStaticMembers();

				dsg.StaticSeries.BeginUpdate();

				try
				{
					// Adds static members until the new series has one at its own index. Example:
					// with series at 0..2 and one static member, the new series lands at 3 and
					// members 1, 2 and 3 are added, each with its own unique label.
					while (index >= dsg.StaticSeries.Count)
					{
						var newStaticMember = new PageReports.StaticMember();

						newStaticMember.Label = GetLabelForNewStaticSeries(dsg.StaticSeries);

						dsg.StaticSeries.Add(newStaticMember);
					}
				}				
				finally
				{
					dsg.StaticSeries.EndUpdate();
				}

				OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
			}
			finally
			{
				EndUpdate();
			}

			return index;
		}

		/// <summary>
		/// Moves an item to a new position inside the list.
		/// </summary>
		public void Move(int currentIndex, int newIndex)
		{
			if (currentIndex == newIndex)
			{
				return;
			}

			if (currentIndex < 0 || currentIndex >= Count)
			{
				throw new ArgumentOutOfRangeException("currentIndex");
			}

			// newIndex may equal Count, while currentIndex must name an existing item.
			if (newIndex < 0 || newIndex > Count)
			{
				throw new ArgumentOutOfRangeException("newIndex");
			}

			if (newIndex == Count)
			{
				newIndex = Count - 1;
			}

			object theItem = InnerList[currentIndex];

			if (theItem == null)
			{
				return;
			}

			BeginUpdate();

			// List, unlike InnerList, runs OnRemoveComplete and OnInsertComplete. Their
			// ItemDeleted and ItemAdded are dropped while this counter is above zero, and they do
			// not set HasPendingChanges either.
			supressBindingListNotifications++;

			try
			{
				// Handle any internal tasks.
				List.RemoveAt(currentIndex);
				List.Insert(newIndex, theItem);

				// Keeps the static member paired with the series at its new index.
				MoveSeriesGroupingStaticMember(currentIndex, newIndex);
			}
			finally
			{
				// The counter must be back to zero before the two ItemChanged events below, or
				// OnBindingListChanged would drop them.
				supressBindingListNotifications--;
				EndUpdate();
			}

			// event for the new item location
			OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, currentIndex));

			// event for the item that was in newIndex and now
			// is in newIndex + 1
			OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, newIndex));
		}

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		private bool RaiseOnComponentChanging()
		{
			// Any exception from OnComponentChanging, which a designer uses to refuse a change, is
			// traced and turned into false. The Commit methods then return without touching the
			// report model.
			try
			{
				componentChangeService.OnComponentChanging(designer.ReportItem, this.PropertyDescriptor);
			}
			catch (Exception e)
			{
				Trace.TraceError("OnComponentChanging failed:" + e.Message);

				return false;
			}

			return true;
		}

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		protected override void CommitAll()
		{
			if (!RaiseOnComponentChanging())
			{
				return;
			}

			// The model's series are rebuilt in this list's order, so after a full commit the
			// model order mirrors the wrapper order.
			designer.ReportItem.ChartData.Clear();

			foreach (DesignChartSeries designSeries in this)
			{
				designer.ReportItem.ChartData.Add((PageReports.ChartSeries)designSeries);
			}

			// Assert our assumption about synchronization between plus-one-ed indices.
			AssertInSync();
		}

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		protected override void CommitInsert(int index)
		{
			if (!RaiseOnComponentChanging())
			{
				return;
			}

			// A wrapper whose Initialize never ran wraps nothing and is refused here rather than
			// put into the model.
			if (((ICompositeDesignProperty)this[index]).WrappedInstance == null)
			{
				throw new InvalidOperationException("ChartSeries has not been initialized properly. Try creating ChartSeries via TaskPane");
			}

			designer.ReportItem.ChartData.Insert(index, (PageReports.ChartSeries)this[index]);

			// Assert our assumption about synchronization between plus-one-ed indices.
			AssertInSync();
		}

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		protected override void CommitRemove(object value)
		{
			if (!RaiseOnComponentChanging())
			{
				return;
			}

			designer.ReportItem.ChartData.Remove((PageReports.ChartSeries)(value as DesignChartSeries));

			// Assert our assumption about synchronization between plus-one-ed indices.
			AssertInSync();
		}

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		protected override void CommitSet(int index)
		{
			if (!RaiseOnComponentChanging())
			{
				// Don't throw, because what else is there to do...
				return;
			}

			//
			// don't produce additional exception in case custom serialization is used
			//
			if (designer.ReportItem.ChartData.Count <= index)
			{
				return;
			}

			designer.ReportItem.ChartData[index] = (PageReports.ChartSeries)this[index];

			// Assert our assumption about synchronization between plus-one-ed indices.
			AssertInSync();
		}
		
		private void AssertInSync()
		{
		}

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		protected override void UpdateProperty()
		{
			// Old and new values are passed as null, so listeners learn only that the property
			// changed.
			componentChangeService.OnComponentChanged(designer.ReportItem, this.PropertyDescriptor, null, null);
		}

		/// <summary>
		/// The set of things to do every Add().
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);

			OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
		}

		/// <summary>
		/// The set of things to do every Remove()
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);

			OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
		}

		/// <summary>
		/// The set of things todo every Set()
		/// </summary>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);

			// Notifies only when a different object is stored at the index, and reports it as
			// ItemAdded.
			if (oldValue != newValue)
			{
				OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
			}
		}

		#region IBindingList Members
		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		event ListChangedEventHandler IBindingList.ListChanged
		{
			// Handlers go into a private delegate field that is invoked only from
			// OnBindingListChanged.
			add
			{
				_bindingListListChangedStorage += value;
			}
			remove
			{
				_bindingListListChangedStorage -= value;
			}
		}

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		private void OnBindingListChanged(ListChangedEventArgs e)
		{
			// Don't fire off any events.
			if (supressBindingListNotifications > 0)
			{
				return;
			}

			// Every notification that gets through also marks the list as having pending changes.
			HasPendingChanges = true;

			if (_bindingListListChangedStorage != null)
			{
				_bindingListListChangedStorage(this, e);
			}
		}

		/// <summary>
		/// Adds a new item to the list.
		/// </summary>
		/// <returns>the new item</returns>
		object IBindingList.AddNew()
		{
			// Goes through AddNewChartSeries, so a row added by a bound control also gets its
			// paired static member.
			int index = AddNewChartSeries();

			return this[index];
		}

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		bool IBindingList.AllowNew
        {
			get { return true; }
        }

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		bool IBindingList.AllowEdit
        {
			get { return true; }
        }

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		bool IBindingList.AllowRemove
        {
			get { return true; }
        }

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		bool IBindingList.SupportsChangeNotification
        {
			get { return true; }
        }

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		bool IBindingList.SupportsSearching
        {
			get { return false; }
        }

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		bool IBindingList.SupportsSorting
        {
			get { return false; }
        }

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		bool IBindingList.IsSorted
        {
			get { return false; }
        }

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		void IBindingList.AddIndex(PropertyDescriptor property)
		{
			// Throw, since never invoked as per design.
			throw new NotSupportedException();
		}

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{
			// Throw, since never invoked as per design.
			throw new NotSupportedException();
		}

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		int IBindingList.Find(PropertyDescriptor property, object key)
		{
			// Throw, since never invoked as per design.
			throw new NotSupportedException();
		}

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		void IBindingList.RemoveIndex(PropertyDescriptor property)
		{
			// Throw, since never invoked as per design.
			throw new NotSupportedException();
		}

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		void IBindingList.RemoveSort()
		{
			// Throw, since never invoked as per design.
			throw new NotSupportedException();
		}

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		PropertyDescriptor IBindingList.SortProperty
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		/// <inheritdoc cref="CompositeDesignCollectionBase"/>
		ListSortDirection IBindingList.SortDirection
		{
			get
			{
				throw new NotSupportedException();
			}
		}
		#endregion

		/// <summary>
		/// This function mimics the behavior of the Chart Creator wizard via autogenerating Label expressions.
		/// </summary>
		private EnterpriseDataEngineDataEngineExpressions GetLabelForNewStaticSeries(DesignStaticMemberCollection staticSeriesCollection)
		{
			// Tries "Value" followed by Count + 1, then Count + 2 and so on, until no existing
			// label matches ignoring case. Example: two members labeled "Value1" and "VALUE3"
			// start at 3, find "Value3" taken, and return "Value4". Members without a label are
			// skipped.
			string labelText;
			bool hasFoundMatchYet;

			int count = staticSeriesCollection.Count;

			// While we haven't hit a uniqueness, try one additional number
			do
			{
				hasFoundMatchYet = false;

				++count;

				labelText = "Value" + count.ToString();

				foreach (DesignStaticMember designStaticMember in staticSeriesCollection)
				{
					if (designStaticMember.Label != null && string.Compare(labelText, (string)designStaticMember.Label, true) == 0)
					{
						hasFoundMatchYet = true;

						break;
					}
				}
			}
			while (hasFoundMatchYet);

			return EnterpriseDataEngineDataEngineExpressions.Parse(labelText, GrapeCity.Enterprise.Data.Expressions.ExpressionResultType.String);
		}

		private void MoveSeriesGroupingStaticMember(int currentIndex, int newIndex)
		{
			DesignSeriesGrouping dsg = GetSeriesGroupingWithStaticMembers();

			// A series beyond the last static member has nothing to move, so the mismatch is only
			// traced.
			if (currentIndex < dsg.StaticSeries.Count)
			{
				dsg.StaticSeries.Move(currentIndex, newIndex);
			}
			else
			{
				Trace.TraceError("No corresponding SeriesGrouping/StaticMember for ChartSeries");
			}
		}

		/// <summary>
		/// Returns the first SeriesGrouping that contains StaticMembers.  If there is none, a new SeriesGrouping
		/// is created and added to the SeriesGroupings of the chart.
		/// </summary>
		private DesignSeriesGrouping GetSeriesGroupingWithStaticMembers()
		{
			// Returns the first grouping with at least one static member. When none has any, a new
			// empty grouping is added and returned. If the caller adds no member to it, the next
			// call adds another grouping.
			DesignSeriesGrouping dsgRet = null;
			DesignSeriesGroupings dsgs = GetPropertyValue("SeriesGroupings") as DesignSeriesGroupings;

			foreach (DesignSeriesGrouping dsg in dsgs)
			{
				if (dsg.StaticSeries.Count > 0)
				{
					dsgRet = dsg;

					break;
				}
			}

			if (dsgRet == null)
			{
				dsgRet = new DesignSeriesGrouping(designer.ReportItem, new PageReports.SeriesGrouping(), dsgs);
				dsgs.Add(dsgRet);
			}

			return dsgRet;
		}

		/// <summary>
		/// Create an actual, in every aspect, ChartSeries that could go inside ChartDesignerUpdateableChart.
		/// </summary>
		private PageReports.ChartSeries CreateRealChartSeries()
		{
			PageReports.ChartSeries series = new PageReports.ChartSeries();

			// Create the first and most-likely-desired datapoint
			series.DataPoints.Clear();
			// The new series starts with exactly one data point. The collection is cleared first
			// so no default points stay behind.
			series.DataPoints.Add(CreateRealDataPoint());

			// Mimic values of other contained series to keep Chart Designer happy
			PageReports.Chart chart = this.designer.DesignTimeChart.ChartDefinition;
			// Takes the chart's first value axis name, or null when the chart has no value axes.
			// Type and subtype are copied from the chart definition.
			series.ValueAxisName = chart.ChartValueAxes.Select(axis => axis.Axis.Name).FirstOrDefault();
			series.Type = chart.Type;
			series.Subtype = chart.Subtype;

			return series;
		}

		/// <summary>
		/// Create an actual, in every aspect, DataPoint that could go inside a ChartDesignerUpdateableChart.
		/// </summary>
		private PageReports.DataPoint CreateRealDataPoint()
		{
			PageReports.DataPoint dataPoint = new PageReports.DataPoint();

			dataPoint.DataValues.Clear();
			dataPoint.DataValues.Add(new PageReports.DataValue());

			return dataPoint;
		}

		private object GetPropertyValue(string propertyName)
		{
			return properties[propertyName];
		}

		private IDesignerHost DesignerHost
		{
			get
			{
				// Resolved once and cached. This getter relies on the chart being sited.
				if (this.host == null)
				{
					this.host = designer.ReportItem.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				}

				return this.host;
			}
		}

		private DesignChartSeries CreateDesignWrapper(PageReports.ChartSeries series)
		{
			// Created through the host so the wrapper is a designer component before Initialize
			// ties it to the chart, the series and this list.
			DesignChartSeries designChartSeries = (this.DesignerHost.CreateComponent(typeof(DesignChartSeries)) as DesignChartSeries);

			designChartSeries.Initialize(
				designer.ReportItem,
				series,
				this);

			return designChartSeries;
		}
	}
}
