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
	/// Represents a collection of Title objects of a chart control.
	/// </summary>
	
	[TypeConverter(typeof(StdCollectionTypeConverter))]									
	[Editor(typeof(ComponentlessCollectionEditor), typeof(UITypeEditor))]
	public class TitlesCollection : IList
	{
		#region Variables
		private ChartControl chart;
		private PropertyDescriptor pd_Titles;	
		private IComponentChangeService componentChangeService;
        private Utils utils;
        /// <summary>
        /// Clones taken by Clear. They are null before the first Clear and passed to FixReferences
        /// as they are.
        /// </summary>
        private object[] seriesObjects;
        private object[] legendObjects;
        private object[] titleObjects;
		#endregion
		internal TitlesCollection(ChartControl chart)
		{
			this.chart=chart;			
            utils = new Utils(this.chart);
		}
		/// <summary>
		/// The lookup fills pd_Titles and the service together. A null service causes a new lookup
		/// on every call.
		/// </summary>
		internal IComponentChangeService ComponentChangeService
		{
			get
			{
				if (componentChangeService==null)
				{
					pd_Titles=TypeDescriptor.GetProperties(this.chart)["Titles"];
					IComponent component = this.chart;    
					if (component != null) 
					{
						// Site is not checked for null, so an unsited chart throws. Without the
						// service, edits are applied but not reported.
						componentChangeService = component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
					}
				}
				return componentChangeService;
			}
		}
		/// <summary>
		/// Allows accessing Title objects by their names.
		/// </summary>
		public GrapeCity.QuaveRen.Chart.Title this[string titleName] 
		{
			get 
			{
				return chart.Titles[titleName];
			}
		}
		/// <summary>
		/// Adds a Title into collection.
		/// </summary>
		/// <param name="value">The title to add.</param>
		/// <returns>The index, within the collection, which was assigned to the title.</returns>
		public int Add(GrapeCity.QuaveRen.Chart.Title value)
		{
            // OnComponentChanging and OnComponentChanged on the Titles property surround the edit
            // so the designer can undo it.
            IComponentChangeService changeService = ComponentChangeService;    
            if (changeService != null) 
			{
				changeService.OnComponentChanging(chart, pd_Titles);
			}

            int result = chart.Titles.Add(value);
            if (changeService != null) 
			{
				changeService.OnComponentChanged(chart, pd_Titles, null, null);
			}
            return result;
		}
		/// <summary>
		/// Adds a range of Title objects into collection.
		/// </summary>
		public void AddRange(GrapeCity.QuaveRen.Chart.Title[] value)
		{
			if (value != null && value.Length > 0)
			{
				foreach (GrapeCity.QuaveRen.Chart.Title title in value)
					this.Add(title);
                // A single repair after all titles are added, using the last Clear's clones, which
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
		/// The number of Title objects in the collection.
		/// </summary>
		[Browsable(false)]
		public int Count
		{
			get{return chart.Titles.Count;}
		}

		/// <summary>
		/// Copies the Title objects in the collection to an array.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from the collection. The Array must have zero-based indexing. </param>
		/// <param name="index">The zero-based index in array at which copying begins. </param>
		public void CopyTo(Array array, int index)
		{								
			if(array is GrapeCity.QuaveRen.Chart.Title[])
                chart.Titles.CopyTo(array as GrapeCity.QuaveRen.Chart.Title[], index);
			else
				for(int i = 0; i < chart.Titles.Count; i++)
					array.SetValue(chart.Titles[i], index + i);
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
			return chart.Titles.GetEnumerator();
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
		/// <para>Accesses the Title objects at the specified index within the collection.</para>
		/// </summary>
		public object this[int index]
		{
            get {return chart.Titles[index];}
            // No change notifications are sent here. A value that is not a Title is stored as
            // null.
            set {chart.Titles[index] = value as GrapeCity.QuaveRen.Chart.Title;}
		}
		/// <summary>
		/// <para>Removes the Title at the specified index.</para>
		/// </summary>
		/// <param name="index">The index of the title to remove.</param>
		public void RemoveAt(int index)
		{			
            IComponentChangeService changeService = ComponentChangeService;    
			if (changeService != null) 
			{
				changeService.OnComponentChanging(chart, pd_Titles);
			}
			
            chart.Titles.RemoveAt(index);

			if (changeService != null) 
			{
				changeService.OnComponentChanged(chart, pd_Titles, null, null);
			}
		}

		/// <summary>
		/// <para>Inserts a Title object at the specified index.</para>
		/// </summary>
		/// <param name="index">The zero-based index where the item is located.</param>
		/// <param name="value">The object to insert.</param>
		public void Insert(int index, object value)
		{
            IComponentChangeService changeService = ComponentChangeService;    
            if (changeService != null) 
			{
				changeService.OnComponentChanging(chart, pd_Titles);
			}
			
            chart.Titles.Insert(index, value as GrapeCity.QuaveRen.Chart.Title);

            if (changeService != null) 
			{
				changeService.OnComponentChanged(chart, pd_Titles, null, null);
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
				changeService.OnComponentChanging(chart, pd_Titles);
			}

            chart.Titles.Remove(value as GrapeCity.QuaveRen.Chart.Title);

			if (changeService != null) 
			{
				changeService.OnComponentChanged(chart, pd_Titles, null, null);
			}
		}
		/// <summary>
		/// <para>Checks whether the specified object exists within the collection. </para>
		/// </summary>
		/// <param name="value">The object to check.</param>
		/// <returns>True if the object exists inside the collection; otherwise, false.</returns>
		public bool Contains(object value)
		{
            return chart.Titles.Contains(value as GrapeCity.QuaveRen.Chart.Title);
		}
		/// <summary>
		/// Clears the collection of all items.
		/// </summary>
		public void Clear()
		{
            // Series, legends and titles are cloned before the titles are removed so a later add
            // can restore references. Each Clear replaces the previous snapshot.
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
                changeService.OnComponentChanging(chart, pd_Titles);
            }
         
            chart.Titles.Clear();

            if (changeService != null)
            {
                changeService.OnComponentChanged(chart, pd_Titles, null, null);
            }
		}

		/// <summary>
		/// <para>Retrieves the index of the specified item.</para>
		/// </summary>
		/// <param name="value">The object to search for.</param>
		/// <returns>The index of the found item; otherwise, -1.</returns>
		public int IndexOf(object value)
		{
            return chart.Titles.IndexOf(value as GrapeCity.QuaveRen.Chart.Title);
		}
		/// <summary>
		/// <para>Adds a range of items to the collection.</para>
		/// </summary>
		/// <param name="value">An array of objects to add.</param>
		public void AddRange(object[] value)
		{
			if(value!= null && value.Length>0)
			{
                // A non-Title element throws partway through. Items already added stay, and
                // FixReferences does not run.
                foreach (GrapeCity.QuaveRen.Chart.Title title in value)
                    this.Add(title);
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
				changeService.OnComponentChanging(chart, pd_Titles);
			}

            int result = chart.Titles.Add(value as GrapeCity.QuaveRen.Chart.Title);
            if (changeService != null)
			{
				changeService.OnComponentChanged(chart, pd_Titles, null, null);
			}

            // Runs on every add through this overload, but not through Add(Title).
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
