/*
 * Exposes the chart's Legends collection as an IList for design-time editing, forwarding each read
 * and write to chart.Legends. Add, Insert, Remove, RemoveAt and Clear wrap the edit in
 * OnComponentChanging and OnComponentChanged calls for the chart's Legends property. The change
 * service and property descriptor are looked up lazily from the chart's site. Clear stores clones
 * of every series, legend and title before emptying the legends. AddRange and Add(object) then
 * pass those clones to Utils.FixReferences after adding, so re-adding after a Clear works against
 * the snapshot from that Clear.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Chart.InternalC;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Chart;
using Series=GrapeCity.QuaveRen.Chart.Series;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
    /// <summary>
    /// The attributes tell the property grid how to convert this collection for display and which
    /// editor opens it.
    /// </summary>
    [TypeConverter(typeof(StdCollectionTypeConverter))]
    [Editor(typeof(LegendsEditor), typeof(UITypeEditor))]
    class LegendsCollection : IList
	{
		/// <summary>
		/// Chart whose Legends collection every member reads or changes.
		/// </summary>
		private ChartControl chart;
		/// <summary>
		/// Descriptor of the chart's Legends property. It is set on the first read of
		/// ComponentChangeService and is passed with every change notification.
		/// </summary>
		private PropertyDescriptor pdLegends;
		/// <summary>
		/// Cached change service. While no service is found it stays null, so the lookup repeats on
		/// each read.
		/// </summary>
		private IComponentChangeService componentChangeService = null;
		Utils utils;
		/// <summary>
		/// Clones taken by the last Clear. They stay null until Clear runs and are handed to
		/// FixReferences after adds.
		/// </summary>
		private object[] seriesObjects;
		private object[] legendObjects;
		private object[] titleObjects;
		
		internal LegendsCollection(ChartControl chart)
		{
			this.chart = chart;
			this.utils = new Utils(this.chart);
		}

		/// <summary>
		/// Fetches the descriptor and service only while no service is cached, so callers read this
		/// before using pdLegends.
		/// </summary>
		internal IComponentChangeService ComponentChangeService 
		{
			get 
			{
				if (this.componentChangeService == null)
				{
					pdLegends = TypeDescriptor.GetProperties(this.chart) ["Legends"];
					if (chart != null)
						this.componentChangeService = this.chart.Site.GetService(typeof (IComponentChangeService)) as IComponentChangeService;
				}
				return this.componentChangeService;
			}
		}

		/// <summary>
		/// Looks the legend up through the chart's own string indexer.
		/// </summary>
		public Legend this[string legendName]
		{
			get
			{
				return this.chart.Legends[legendName];
			}
		}

		/// <summary>
		/// Unlike Add(object), this does not call FixReferences; AddRange calls it once after the
		/// whole batch.
		/// </summary>
		public int Add(Legend value)
		{
            // Changing comes before the edit and Changed after it, so listeners see both states;
            // both calls are skipped when no service exists.
            IComponentChangeService changeService = ComponentChangeService;
			if (changeService != null)
				changeService.OnComponentChanging(chart, pdLegends); 

			int retval = chart.Legends.Add (value);

			if (changeService != null)
				changeService.OnComponentChanged(chart, pdLegends, null, null); 

			return retval;
		}

		/// <summary>
		/// Each legend gets its own change pair through Add(Legend). A null array adds nothing but
		/// still runs FixReferences.
		/// </summary>
		public void AddRange(Legend[] value)
		{
			if (value != null)
			{
				for (int i = 0; i < value.Length; i++)
				{
					Add(value[i]);
				}
			}
			this.utils.FixReferences(this.chart, this.seriesObjects, this.legendObjects, this.titleObjects);
		}

		#region IList Members

        [Browsable(false)]
        public bool IsSynchronized
		{
			get { return false; }
		}

        [Browsable(false)]
		public int Count
		{
			get { return chart.Legends.Count; }
		}

		/// <summary>
		/// For a non-Legend[] array, writing starts at index: three legends with index 2 fill slots
		/// 2, 3 and 4.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			// Any array that is not a Legend[] receives the legends one by one.
			if (array is Legend[])
				chart.Legends.CopyTo(array as Legend[], index);
			else
				for (int i = 0; i < chart.Legends.Count; i++)
					array.SetValue(chart.Legends[i], index + i);
		}

        [Browsable(false)]
		public object SyncRoot
		{
			get { return null; }
		}

		public IEnumerator GetEnumerator()
		{
			return chart.Legends.GetEnumerator();
		}

		#endregion

		#region ICollection Members

        [Browsable(false)]
		public bool IsReadOnly
		{
			get { return false; }
		}

		#endregion

		#region IList Members

        [SuppressMessage("Microsoft.Usage", "CA2219:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "nothing to do")]
        public object this[int index]
		{
			get
			{
                return chart.Legends[index];
			}
			set
			{
				chart.Legends[index] = value as Legend;
			}
		}

		public void RemoveAt(int index)
		{
            IComponentChangeService changeService = ComponentChangeService;
			if (changeService != null)
				changeService.OnComponentChanging(chart, pdLegends);

			chart.Legends.RemoveAt(index);

			if (changeService != null)
				changeService.OnComponentChanged(chart, pdLegends, null, null); 
		}

		/// <summary>
		/// A value that is not a Legend reaches chart.Legends.Insert as null.
		/// </summary>
		public void Insert(int index, object value)
		{
            IComponentChangeService changeService = ComponentChangeService;
			if (changeService != null)
				changeService.OnComponentChanging(chart, pdLegends);

			chart.Legends.Insert(index, value as Legend);

			if (changeService != null)
				changeService.OnComponentChanged(chart, pdLegends, null, null); 
		}

		public void Remove(object value)
		{
            IComponentChangeService changeService = ComponentChangeService;
			if (changeService != null)
				changeService.OnComponentChanging(chart, pdLegends);

			chart.Legends.Remove(value as Legend);
				
			if (changeService != null)
				changeService.OnComponentChanged(chart, pdLegends, null, null); 
		}

		public bool Contains(object value)
		{
			return chart.Legends.Contains(value as Legend);
		}

		/// <summary>
		/// Snapshots the series, legends and titles before emptying the legends, so a following
		/// AddRange or Add(object) can pass the earlier state to FixReferences.
		/// </summary>
		public void Clear()
		{
			// Each snapshot array is sized to the current count, so a chart with no series gets an
			// empty array rather than null.
			this.seriesObjects = new object[chart.Series.Count];
			for (int i = 0; i < chart.Series.Count; i++)
			{
				this.seriesObjects[i] = chart.Series[i].Clone();
			}
            this.legendObjects = new object[this.chart.Legends.Count];
			for (int i = 0; i < this.chart.Legends.Count; i++)
			{
				this.legendObjects[i] = chart.Legends[i].Clone();
			}
			this.titleObjects = new object[this.chart.Titles.Count];
			for (int i = 0; i < this.chart.Titles.Count; i++)
			{
				this.titleObjects[i] = chart.Titles[i].Clone();
			}
            // Only the Clear call itself is wrapped in change notification, not the snapshot.
            IComponentChangeService changeService = ComponentChangeService;
			if (changeService != null)
				changeService.OnComponentChanging(chart, pdLegends);

			chart.Legends.Clear();

			if (changeService != null)
				changeService.OnComponentChanged(chart, pdLegends, null, null); 
		}

		public int IndexOf(object value)
		{
			return chart.Legends.IndexOf(value as Legend);
		}

		/// <summary>
		/// Each element is cast directly, so a non-Legend element throws InvalidCastException and
		/// FixReferences is not reached.
		/// </summary>
		public void AddRange(object[] value)
		{
			if (value != null)
			{
				for (int i = 0; i < value.Length; i++)
				{
					Legend l = (Legend)value[i];
					Add(l);
				}
			}
			this.utils.FixReferences(this.chart, this.seriesObjects, this.legendObjects, this.titleObjects);
		}

		/// <summary>
		/// FixReferences runs after every single add, using the snapshot from the last Clear.
		/// </summary>
		public int Add(object value)
		{
            IComponentChangeService changeService = ComponentChangeService;
			if (changeService != null)
				changeService.OnComponentChanging(chart, pdLegends); 

			int retval = chart.Legends.Add (value as Legend);

			if (changeService != null)
				changeService.OnComponentChanged(chart, pdLegends, null, null); 

			this.utils.FixReferences(this.chart, this.seriesObjects, this.legendObjects, this.titleObjects);
			return retval;
		}

		#endregion

		#region IList Members

        [Browsable(false)]
		public bool IsFixedSize
		{
			get { return false; }
		}

		#endregion

    }
}
