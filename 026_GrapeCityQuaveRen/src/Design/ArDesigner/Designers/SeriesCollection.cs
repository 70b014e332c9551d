using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.InternalC;
using GrapeCity.QuaveRen.SectionReportModel;
using System.Drawing.Design;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	/// <summary>
	/// Represents a collection of Series objects of a chart control.
	/// </summary>
	
	[TypeConverter(typeof(StdCollectionTypeConverter))]			
	[Editor(typeof(ComponentlessCollectionEditor), typeof(UITypeEditor))]
	public class SeriesCollection : IList
	{
		#region Variables
		private ChartControl chart;
		private PropertyDescriptor pd_Series;	
		private IComponentChangeService componentChangeService;
        private Utils utils;
        /// <summary>
        /// Clones taken by Clear. They remain null until then and are passed to FixReferences as
        /// they are.
        /// </summary>
        private object[] seriesObjects;
        private object[] legendObjects;
        private object[] titleObjects;
		#endregion
		internal SeriesCollection(ChartControl chart)
		{
			this.chart=chart;			
			utils = new Utils(this.chart);
		}
		/// <summary>
		/// The change service and pd_Series are looked up lazily and together. While the result is
		/// null, the lookup repeats on every call.
		/// </summary>
		internal IComponentChangeService ComponentChangeService
		{
			get
			{
				if (componentChangeService==null)
				{
					pd_Series=TypeDescriptor.GetProperties(this.chart)["Series"];
					IComponent component = this.chart;    
					if (component != null) 
					{
						// Site is not null-checked, so an unsited chart throws here. A missing
						// service means edits go unreported to the designer.
						componentChangeService = component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
					}
				}
				return componentChangeService;
			}
		}
		/// <summary>
		/// Allows accessing Series objects by their names.
		/// </summary>
		public GrapeCity.QuaveRen.Chart.Series this[string seriesName] 
		{
			get 
			{
				// Linear scan by name that returns the first match. An unknown name returns null
				// instead of throwing.
				foreach (GrapeCity.QuaveRen.Chart.Series s in chart.Series)
				{
					if (s.Name == seriesName)
						return s;
				}
				return null;
			}			
		}
		/// <summary>
		/// Adds a Series into collection.
		/// </summary>
		/// <param name="value">The series to add.</param>
		/// <returns>The index, within the collection, which was assigned to the series.</returns>
		public int Add(GrapeCity.QuaveRen.Chart.Series value)
		{            
            // Each edit sits between OnComponentChanging and OnComponentChanged on the Series
            // property so the designer can track it and undo it.
            IComponentChangeService changeService = ComponentChangeService;    
            if (changeService != null) 
			{
				changeService.OnComponentChanging(chart, pd_Series);
			}

            int result = chart.Series.Add(value);
            
            if (changeService != null) 
			{
				changeService.OnComponentChanged(chart, pd_Series, null, null);
			}
            
            return result;
		}
		/// <summary>
		/// Adds a range of Series objects into collection.
		/// </summary>
		public void AddRange(GrapeCity.QuaveRen.Chart.Series[] value)
		{
			if (value != null && value.Length > 0)
			{
				foreach (GrapeCity.QuaveRen.Chart.Series series in value)
					this.Add(series);
                // Called once after the range, using the clones from the last Clear, which are
                // null if Clear never ran.
                utils.FixReferences(chart, seriesObjects, legendObjects, titleObjects);
			}
		}

		// Interface implementations
		/// <summary>
		/// Indicates whether access to the collection is synchronized (thread safe).
		/// </summary>
		[Browsable(false)]
		public bool IsSynchronized
		{
			get{return false;}
		}

		#region ICollection Members

		/// <summary>
		/// The number of Series objects in the collection.
		/// </summary>
		[Browsable(false)]
		public int Count
		{
			get{return chart.Series.Count;}
		}

		/// <summary>
		/// Copies the Series objects in the collection to an array.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from the collection. The Array must have zero-based indexing. </param>
		/// <param name="index">The zero-based index in array at which copying begins. </param>
		public void CopyTo(Array array, int index)
		{								
			// Other array types are filled element by element.
			if(array is GrapeCity.QuaveRen.Chart.Series[])
                chart.Series.CopyTo(array as GrapeCity.QuaveRen.Chart.Series[], index);
			else
				for (int i = 0; i < chart.Series.Count; i++)
					array.SetValue(chart.Series[i], index + i);
		}
		/// <summary>
		/// Always returns null.
		/// </summary>
		[Browsable(false)]
		public object SyncRoot
		{
			get{return null;}
		}

		#endregion
		#region IEnumerable Members
		/// <summary>
		/// Returns an enumerator for the collection.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return chart.Series.GetEnumerator();
		}
		#endregion
		#region IList Members
		/// <summary>
		/// Indicates whether the collection is read-only. 
		/// </summary>
		[Browsable(false)]
		public bool IsReadOnly
		{
			get{return false;}
		}

		/// <summary>
		/// <para>Accesses the Series objects at the specified index within the collection.</para>
		/// </summary>
		public object this[int index]
		{
			get{return chart.Series[index];}
            // Assigning through the indexer raises no change notifications. Values that are not a
            // Series are stored as null.
            set{ chart.Series[index] = value as GrapeCity.QuaveRen.Chart.Series;}
		}
		/// <summary>
		/// <para>Removes the Series at the specified index.</para>
		/// </summary>
		/// <param name="index">The index of the series to remove.</param>
		public void RemoveAt(int index)
		{
            IComponentChangeService changeService = ComponentChangeService;
            if (changeService != null)
            {
                changeService.OnComponentChanging(chart, pd_Series);
            }

			chart.Series.RemoveAt(index);
            
			if (changeService != null)
			{
				changeService.OnComponentChanged(chart, pd_Series, null, null);
			}
		}

		/// <summary>
		/// <para>Inserts a Series object at the specified index.</para>
		/// </summary>
		/// <param name="index">The zero-based index where the item is located.</param>
		/// <param name="value">The object to insert.</param>
		public void Insert(int index, object value)
		{
            IComponentChangeService changeService = ComponentChangeService;
            if (changeService != null) 
			{
				changeService.OnComponentChanging(chart, pd_Series);
			}
			
            chart.Series.Insert(index, value as GrapeCity.QuaveRen.Chart.Series);
            
            if (changeService != null)
			{
				changeService.OnComponentChanged(chart, pd_Series, null, null);
			}
		}
		/// <summary>
		/// <para>Removes the specified object from the collection.</para>
		/// </summary>
		/// <param name="value">The object to remove.</param>		
		public void Remove(object value)
		{			
            IComponentChangeService changeService = ComponentChangeService;    
			if (changeService != null) 
			{
				changeService.OnComponentChanging(chart, pd_Series);
			}

            chart.Series.Remove(value as GrapeCity.QuaveRen.Chart.Series);

			if (changeService != null) 
			{
				changeService.OnComponentChanged(chart, pd_Series, null, null);
			}
		}
		/// <summary>
		/// <para>Checks whether the specified object exists within the collection. </para>
		/// </summary>
		/// <param name="value">The object to check.</param>
		/// <returns>True if the object exists inside the collection; otherwise, false.</returns>
		public bool Contains(object value)
		{
			return chart.Series.Contains(value as GrapeCity.QuaveRen.Chart.Series);			
		}
		/// <summary>
		/// Clears the collection of all items.
		/// </summary>
		public void Clear()
		{
            // Snapshot all three collections before the series are removed so FixReferences can
            // restore links on the next add. Each call overwrites the previous snapshot.
            seriesObjects = new object[chart.Series.Count];
            for (int i = 0; i < chart.Series.Count; i++)
            {
                seriesObjects[i] = chart.Series[i].Clone();
            }

            legendObjects = new object[chart.Legends.Count];
            for (int i = 0; i < chart.Legends.Count; i++)
            {
                legendObjects[i] = chart.Legends[i].Clone();
            }

            titleObjects = new object[chart.Titles.Count];
            for (int i = 0; i < chart.Titles.Count; i++)
            {
                titleObjects[i] = chart.Titles[i].Clone();
            }

            IComponentChangeService changeService = ComponentChangeService;
            if (changeService != null)
            {
                changeService.OnComponentChanging(chart, pd_Series);
            }
         
            chart.Series.Clear();
            
            if (changeService != null)
            {
                changeService.OnComponentChanged(chart, pd_Series, null, null);
            }
		}

		/// <summary>
		/// <para>Retrieves the index of the specified item.</para>
		/// </summary>
		/// <param name="value">The object to search for.</param>
		/// <returns>The index of the found item; otherwise, -1.</returns>
		public int IndexOf(object value)
		{
			return chart.Series.IndexOf(value as GrapeCity.QuaveRen.Chart.Series);
		}
		/// <summary>
		/// <para>Adds a range of items to the collection.</para>
		/// </summary>
		/// <param name="value">An array of objects to add.</param>
		public void AddRange(object[] value)
		{
			if(value!= null && value.Length>0)
			{
				// A non-Series element throws partway through. Earlier items remain added, and the
				// final FixReferences is skipped.
				foreach (GrapeCity.QuaveRen.Chart.Series series in value)
					this.Add(series);
                utils.FixReferences(chart, seriesObjects, legendObjects, titleObjects);
			}
		}
		/// <summary>
		/// <para>Adds an item to the collection.</para> 
		/// </summary>
		/// <param name="value">The object to add.</param>
		public int Add(object value)
		{
            IComponentChangeService changeService = ComponentChangeService;    
            if (changeService != null) 
			{
				changeService.OnComponentChanging(chart, pd_Series);
			}

            int result = chart.Series.Add(value as GrapeCity.QuaveRen.Chart.Series);
               
            if (changeService != null)
			{
				changeService.OnComponentChanged(chart, pd_Series, null, null);
			}

            // Runs after every add, but Add(Series) never runs it, so which overload is called
            // changes whether references are repaired.
            utils.FixReferences(chart, seriesObjects, legendObjects, titleObjects);
            return result;
		}
		/// <summary>
		/// <para>Determines whether the collection has a fixed size. </para>
		/// </summary>
		[Browsable(false)]
		public bool IsFixedSize
		{
			get{return false;}
		}

		#endregion
	}
}
