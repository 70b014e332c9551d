/*
 * Exposes the chart's Series collection as an IList for design-time editing, forwarding each read
 * and write to chart.Series. Add, Insert, Remove, RemoveAt and Clear wrap the edit in
 * OnComponentChanging and OnComponentChanged calls for the chart's Series property. The change
 * service and property descriptor are looked up lazily from the chart's site. Clear stores clones
 * of every series, legend and title before emptying the series. AddRange and Add(object) then pass
 * those clones to Utils.FixReferences after adding, so re-adding after a Clear works against the
 * snapshot from that Clear.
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
	[Editor(typeof(ComponentlessCollectionEditor), typeof(UITypeEditor))]
	class SeriesCollection : IList
	{
		/// <summary>
		/// Chart whose Series collection every member reads or changes.
		/// </summary>
		private ChartControl chart;
		/// <summary>
		/// Descriptor of the chart's Series property. It is set on the first read of
		/// ComponentChangeService and is passed with every change notification.
		/// </summary>
		private PropertyDescriptor pdSeries;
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
		
		internal SeriesCollection(ChartControl chart)
		{
			this.chart = chart;
			this.utils = new Utils(this.chart);
		}

		/// <summary>
		/// Fetches the descriptor and service only while no service is cached, so callers read this
		/// before using pdSeries.
		/// </summary>
		internal IComponentChangeService ComponentChangeService 
		{
			get 
			{
				if (this.componentChangeService == null)
				{
					pdSeries = TypeDescriptor.GetProperties(this.chart) ["Series"];
					if (chart != null)
						this.componentChangeService = this.chart.Site.GetService(typeof (IComponentChangeService)) as IComponentChangeService;
				}
				return this.componentChangeService;
			}
		}

		/// <summary>
		/// Searches linearly by Name. With duplicate names the first match wins, and an unknown
		/// name returns null.
		/// </summary>
		public Series this[string seriesName]
		{
			get
			{
				foreach (Series s in this.chart.Series)
				{
					if (s.Name == seriesName)
						return s;
				}
				return null;
			}
		}

		/// <summary>
		/// Unlike Add(object), this does not call FixReferences; AddRange calls it once after the
		/// whole batch.
		/// </summary>
		public int Add(Series value)
		{
            // Changing comes before the edit and Changed after it, so listeners see both states;
            // both calls are skipped when no service exists.
            IComponentChangeService changeService = ComponentChangeService;
			if (changeService != null)
				changeService.OnComponentChanging(chart, pdSeries); 

			int retval = chart.Series.Add (value);

			if (changeService != null)
				changeService.OnComponentChanged(chart, pdSeries, null, null); 

			return retval;
		}

		/// <summary>
		/// Each series gets its own change pair through Add(Series). A null array adds nothing but
		/// still runs FixReferences.
		/// </summary>
		public void AddRange(Series[] value)
		{
			if (value != null)
			{
				for (int i = 0; i < value.Length; i++)
				{
					this.Add(value[i]);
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
			get { return chart.Series.Count; }
		}

		/// <summary>
		/// Copies into a Series[] array directly; any other array is filled element by element.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			// For another array type, writing starts at index: two series with index 1 fill slots
			// 1 and 2.
			if (array is Series[])
				chart.Series.CopyTo(array as Series[], index);
			else
				for (int i = 0; i < chart.Series.Count; i++)
					array.SetValue(chart.Series[i], index + i);
		}

        [Browsable(false)]
		public object SyncRoot
		{
			get { return null; }
		}

		public IEnumerator GetEnumerator()
		{
			return chart.Series.GetEnumerator();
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
				return chart.Series[index];
			}
			set
			{
				chart.Series[index] = value as Series;
			}
		}

		public void RemoveAt(int index)
		{
            IComponentChangeService changeService = ComponentChangeService;
			if (changeService != null)
				changeService.OnComponentChanging(chart, pdSeries);
			chart.Series.RemoveAt(index);
			if (changeService != null)
				changeService.OnComponentChanged(chart, pdSeries, null, null); 
		}

		/// <summary>
		/// A value that is not a Series reaches chart.Series.Insert as null.
		/// </summary>
		public void Insert(int index, object value)
		{
            IComponentChangeService changeService = ComponentChangeService;
			if (changeService != null)
				changeService.OnComponentChanging(chart, pdSeries);

			chart.Series.Insert(index, value as Series);

			if (changeService != null)
				changeService.OnComponentChanged(chart, pdSeries, null, null); 
		}

		public void Remove(object value)
		{
            IComponentChangeService changeService = ComponentChangeService;
			if (changeService != null)
				changeService.OnComponentChanging(chart, pdSeries);
			chart.Series.Remove(value as Series);
			if (changeService != null)
				changeService.OnComponentChanged(chart, pdSeries, null, null); 
		}

		public bool Contains(object value)
		{
			return chart.Series.Contains(value as Series);
		}

		/// <summary>
		/// Snapshots the series, legends and titles before emptying the series, so a following
		/// AddRange or Add(object) can pass the earlier state to FixReferences.
		/// </summary>
		public void Clear()
		{
            // Each snapshot array is sized to the current count, so a chart with no legends gets
            // an empty array rather than null.
            this.seriesObjects = new object[this.chart.Series.Count];
            for (int i = 0; i < this.chart.Series.Count; i++)
            {
                seriesObjects[i] = chart.Series[i].Clone();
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
				changeService.OnComponentChanging(chart, pdSeries);

			chart.Series.Clear();

			if (changeService != null)
				changeService.OnComponentChanged(chart, pdSeries, null, null);
		}

		public int IndexOf(object value)
		{
			return chart.Series.IndexOf(value as Series);
		}

		/// <summary>
		/// Each element is cast directly, so a non-Series element throws InvalidCastException and
		/// FixReferences is not reached.
		/// </summary>
		public void AddRange(object[] value)
		{
			if (value != null)
			{
				for (int i = 0; i < value.Length; i++)
				{
					 Series s = (Series)value[i];
					this.Add(s);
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
				changeService.OnComponentChanging(chart, pdSeries); 

		int retval = chart.Series.Add (value as Series);

			if (changeService != null)
				changeService.OnComponentChanged(chart, pdSeries, null, null); 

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
