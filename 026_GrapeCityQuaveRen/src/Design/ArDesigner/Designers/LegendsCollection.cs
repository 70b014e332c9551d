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
	/// Represents a collection of Legend objects of a chart control.
	/// </summary>
	
	[TypeConverter(typeof(StdCollectionTypeConverter))]						
	[Editor(typeof(LegendsEditor), typeof(UITypeEditor))]
	public class LegendsCollection : IList
	{
		#region Variables
		private ChartControl chart;
		private PropertyDescriptor pd_Legends;	
		private IComponentChangeService componentChangeService;
        private Utils utils;
        /// <summary>
        /// Clones made by Clear. They are null until Clear runs, and FixReferences receives them
        /// unchanged.
        /// </summary>
        private object[] seriesObjects;
        private object[] legendObjects;
        private object[] titleObjects;
		#endregion
		internal LegendsCollection(ChartControl chart)
		{
			this.chart=chart;			
            utils = new Utils(this.chart);
		}
		/// <summary>
		/// Fills pd_Legends and the service together on first use. A null service is looked up
		/// again on every call.
		/// </summary>
		internal IComponentChangeService ComponentChangeService
		{
			get
			{
				if (componentChangeService==null)
				{
					pd_Legends=TypeDescriptor.GetProperties(this.chart)["Legends"];
					IComponent component = this.chart;    
					if (component != null) 
					{
						// Site is dereferenced without a check, so an unsited chart throws. A
						// missing service leaves edits untracked.
						componentChangeService = component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
					}
				}
				return componentChangeService;
			}
		}
		/// <summary>
		/// Allows accessing Legend objects by their names.
		/// </summary>
		public GrapeCity.QuaveRen.Chart.Legend this[string legendName] 
		{
			get 
			{
				return chart.Legends[legendName];
			}
		}
		/// <summary>
		/// Adds a Legend into collection.
		/// </summary>
		/// <param name="value">The legend to add.</param>
		/// <returns>The index, within the collection, which was assigned to the legend.</returns>
		public int Add(GrapeCity.QuaveRen.Chart.Legend value)
		{
            // Bracket the edit with the two change calls on the Legends property so the designer
            // records it for undo.
            IComponentChangeService changeService = ComponentChangeService;    
            if (changeService != null) 
			{
				changeService.OnComponentChanging(chart, pd_Legends);
			}

            int result = chart.Legends.Add(value);

            if (changeService != null) 
			{
				changeService.OnComponentChanged(chart, pd_Legends, null, null);
			}

            return result;
		}
		/// <summary>
		/// Adds a range of Legend objects into collection.
		/// </summary>
		public void AddRange(GrapeCity.QuaveRen.Chart.Legend[] value)
		{
			if (value != null && value.Length > 0)
			{
				foreach (GrapeCity.QuaveRen.Chart.Legend legend in value)
					this.Add(legend);
                // One reference repair after the whole range, using the last Clear's clones, which
                // may be null.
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
		/// The number of Legend objects in the collection.
		/// </summary>
		[Browsable(false)]
		public int Count
		{
			get{return chart.Legends.Count;}
		}

		/// <summary>
		/// Copies the Legend objects in the collection to an array.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from the collection. The Array must have zero-based indexing. </param>
		/// <param name="index">The zero-based index in array at which copying begins. </param>
		public void CopyTo(Array array, int index)
		{								
			// Arrays of other element types receive the legends one by one.
			if(array is GrapeCity.QuaveRen.Chart.Legend[])
                chart.Legends.CopyTo(array as GrapeCity.QuaveRen.Chart.Legend[], index);
			else
				for (int i = 0; i < chart.Legends.Count; i++)
					array.SetValue(chart.Legends[i], index + i);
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
			return chart.Legends.GetEnumerator();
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
		/// <para>Accesses the Legend objects at the specified index within the collection.</para>
		/// </summary>
		public object this[int index]
		{
            get { return chart.Legends[index]; }
            // No change notifications are sent here. A value that is not a Legend is stored as
            // null.
            set { chart.Legends[index] = value as GrapeCity.QuaveRen.Chart.Legend; }
		}
		/// <summary>
		/// <para>Removes the Legend at the specified index.</para>
		/// </summary>
		/// <param name="index">The index of the legend to remove.</param>
		public void RemoveAt(int index)
		{
            IComponentChangeService changeService = ComponentChangeService;
            if (changeService != null)
            {
                changeService.OnComponentChanging(chart, pd_Legends);
            }

			chart.Legends.RemoveAt(index);
            
			if (changeService != null) 
			{
				changeService.OnComponentChanged(chart, pd_Legends, null, null);
			}
		}

		/// <summary>
		/// <para>Inserts a Legend object at the specified index.</para>
		/// </summary>
		/// <param name="index">The zero-based index where the item is located.</param>
		/// <param name="value">The object to insert.</param>
		public void Insert(int index, object value)
		{
            IComponentChangeService changeService = ComponentChangeService;    
            if (changeService != null) 
			{
				changeService.OnComponentChanging(chart, pd_Legends);
			}
			
            chart.Legends.Insert(index, value as GrapeCity.QuaveRen.Chart.Legend);

            if (changeService != null) 
			{
				changeService.OnComponentChanged(chart, pd_Legends, null, null);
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
				changeService.OnComponentChanging(chart, pd_Legends);
			}

            chart.Legends.Remove(value as GrapeCity.QuaveRen.Chart.Legend);
            
			if (changeService != null) 
			{
				changeService.OnComponentChanged(chart, pd_Legends, null, null);
			}
		}
		/// <summary>
		/// <para>Checks whether the specified object exists within the collection. </para>
		/// </summary>
		/// <param name="value">The object to check.</param>
		/// <returns>True if the object exists inside the collection; otherwise, false.</returns>
		public bool Contains(object value)
		{
            return chart.Legends.Contains(value as GrapeCity.QuaveRen.Chart.Legend);	
		}
		/// <summary>
		/// Clears the collection of all items.
		/// </summary>
		public void Clear()
		{
            // Cloning happens before the legends are removed so FixReferences can later relink
            // series and titles to the state before the clear. A repeated Clear overwrites these
            // clones.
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
                changeService.OnComponentChanging(chart, pd_Legends);
            }
            
            chart.Legends.Clear();

            if (changeService != null)
            {
                changeService.OnComponentChanged(chart, pd_Legends, null, null);
            }
		}

		/// <summary>
		/// <para>Retrieves the index of the specified item.</para>
		/// </summary>
		/// <param name="value">The object to search for.</param>
		/// <returns>The index of the found item; otherwise, -1.</returns>
		public int IndexOf(object value)
		{
            return chart.Legends.IndexOf(value as GrapeCity.QuaveRen.Chart.Legend);
		}
		/// <summary>
		/// <para>Adds a range of items to the collection.</para>
		/// </summary>
		/// <param name="value">An array of objects to add.</param>
		public void AddRange(object[] value)
		{
			if(value!= null && value.Length>0)
			{
				// A non-Legend element throws midway, leaving earlier items added and references
				// unrepaired.
				foreach (GrapeCity.QuaveRen.Chart.Legend legend in value)
					this.Add(legend);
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
				changeService.OnComponentChanging(chart, pd_Legends);
			}

            int result = chart.Legends.Add(value as GrapeCity.QuaveRen.Chart.Legend);
               
            if (changeService != null)
			{
				changeService.OnComponentChanged(chart, pd_Legends, null, null);
			}

            // Runs after every single add. Add(Legend) skips it, so references get repaired only
            // through this overload or AddRange.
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
