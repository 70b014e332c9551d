using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.InternalC;
using GrapeCity.QuaveRen.SectionReportModel;
using System.Drawing.Design;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	/// <summary>
	/// Represents a collection of ChartArea objects of a chart control.
	/// </summary>
	[TypeConverter(typeof(StdCollectionTypeConverter))]			
	[Editor(typeof(ChartAreasEditor), typeof(UITypeEditor))]
	public class ChartAreasCollection : IList
	{
		#region Variables
		/// <summary>
		/// Chart whose own collection this wrapper forwards to; every member reads and writes
		/// through it, so this wrapper holds no items of its own.
		/// </summary>
		private ChartControl _chart;
		private PropertyDescriptor pd_ChartAreas;	
		private IComponentChangeService _componentChangeService;
        private Utils _utils;
        /// <summary>
        /// Clones of the chart's series, legends and titles taken by Clear. They stay null until
        /// Clear first runs, and FixReferences receives them as they stand, possibly null.
        /// </summary>
        private object[] _seriesObjects;
        private object[] _legendObjects;
        private object[] _titleObjects;	
		#endregion
		/// <summary>
		/// Only the chart is stored here. The change service and the property descriptor are looked
		/// up later, on first use.
		/// </summary>
		internal ChartAreasCollection(ChartControl chart)
		{
			_chart=chart;			
			_utils = new Utils(_chart);
		}
		internal IComponentChangeService ComponentChangeService
		{
			get
			{
				// The lookup runs only while no service has been found. A chart without a change
				// service is looked up again on every call.
				if (_componentChangeService==null)
				{
					// The descriptor is fetched here, next to the service, so pd_ChartAreas is set
					// before the first OnComponentChanging call uses it.
					pd_ChartAreas=TypeDescriptor.GetProperties(_chart)["ChartAreas"];
					IComponent component = _chart;    
					if (component != null) 
					{
						// Site is read without a null check, so a chart that is not sited throws
						// here. A null result leaves every editing method working with no change
						// notifications.
						_componentChangeService = component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
					}
				}
				return _componentChangeService;
			}
		}
		/// <summary>
		/// Allows accessing ChartArea objects by their names.
		/// </summary>
		public ChartArea this[string chartAreaName] 
		{
			get 
			{
				return _chart.ChartAreas[chartAreaName];
			}
		}
		/// <summary>
		/// Adds a ChartArea into collection.
		/// </summary>
		/// <param name="value">The chart area to add.</param>
		/// <returns>The index, within the collection, which was assigned to the chart area.</returns>
		public int Add(ChartArea value)
		{            
            // OnComponentChanging before the edit and OnComponentChanged after it bracket the
            // change, so the designer can record it for undo. Keep the edit between the two calls.
            IComponentChangeService changeService = ComponentChangeService;    
            if (changeService != null) 
			{
				changeService.OnComponentChanging(_chart, pd_ChartAreas);
			}

            int result = _chart.ChartAreas.Add(value);

            if (changeService != null) 
			{
				changeService.OnComponentChanged(_chart, pd_ChartAreas, null, null);
			}

            return result;
		}
		/// <summary>
		/// Adds a range of ChartArea objects into collection.
		/// </summary>
		public void AddRange(ChartArea[] value)
		{
			if (value != null && value.Length > 0)
			{
				foreach (ChartArea chartArea in value)
					this.Add(chartArea);
                // This runs once after the whole range is added. It restores references from the
                // copies made by the most recent Clear; before any Clear those copies are null.
                _utils.FixReferences(_chart, _seriesObjects, _legendObjects, _titleObjects);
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
		/// The number of ChartArea objects in the collection.
		/// </summary>
		[Browsable(false)]
		public int Count
		{
			get{return _chart.ChartAreas.Count;}
		}

		/// <summary>
		/// Copies the ChartArea objects in the collection to an array.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from the collection. The Array must have zero-based indexing. </param>
		/// <param name="index">The zero-based index in array at which copying begins. </param>
		public void CopyTo(Array array, int index)
		{								
			if(array is ChartArea[])
				_chart.ChartAreas.CopyTo(array as ChartArea[], index);
			else
				for(int i = 0; i < _chart.ChartAreas.Count; i++)
					array.SetValue(_chart.ChartAreas[i], index + i);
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
			return _chart.ChartAreas.GetEnumerator();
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
		/// <para>Accesses the ChartArea objects at the specified index within the collection.</para>
		/// </summary>
		public object this[int index]
		{
			get{return _chart.ChartAreas[index];}
			// The setter sends no change notifications, unlike Add, Insert and Remove. A null or
			// non-ChartArea value is stored as null.
			set{_chart.ChartAreas[index] = value as ChartArea;}
		}
		/// <summary>
		/// <para>Removes the ChartArea at the specified index.</para>
		/// </summary>
		/// <param name="index">The index of the chart area to remove.</param>
		
		public void RemoveAt(int index)
		{
            IComponentChangeService changeService = ComponentChangeService;
            if (changeService != null)
            {
                changeService.OnComponentChanging(_chart, pd_ChartAreas);
            }

			_chart.ChartAreas.RemoveAt(index);
            
			if (changeService != null) 
			{
				changeService.OnComponentChanged(_chart, pd_ChartAreas, null, null);
			}
		}

		/// <summary>
		/// <para>Inserts a ChartArea object at the specified index.</para>
		/// </summary>
		/// <param name="index">The zero-based index where the item is located.</param>
		/// <param name="value">The chart area to insert.</param>
		public void Insert(int index, object value)
		{			
            IComponentChangeService changeService = ComponentChangeService;    
            if (changeService != null) 
			{
				changeService.OnComponentChanging(_chart, pd_ChartAreas);
			}
			
            // A value that is not a ChartArea becomes null through the cast and is handed to the
            // chart's collection as null.
            _chart.ChartAreas.Insert(index, value as ChartArea);
            
            if (changeService != null) 
			{
				changeService.OnComponentChanged(_chart, pd_ChartAreas, null, null);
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
				changeService.OnComponentChanging(_chart, pd_ChartAreas);
			}
			
            _chart.ChartAreas.Remove(value as ChartArea);

			if (changeService != null) 
			{
				changeService.OnComponentChanged(_chart, pd_ChartAreas, null, null);
			}
		}
		/// <summary>
		/// <para>Checks whether the specified object exists within the collection. </para>
		/// </summary>
		/// <param name="value">The object to check.</param>
		/// <returns>True if the object exists inside the collection; otherwise, false.</returns>
		public bool Contains(object value)
		{
			return _chart.ChartAreas.Contains(value as ChartArea);
		}
		/// <summary>
		/// Clears the collection of all items.
		/// </summary>
		public void Clear()
		{            
            // Series, legends and titles are cloned before the areas are removed, so a later Add
            // or AddRange can pass FixReferences the state as it was before the clear. Each Clear
            // replaces the copies from the previous one.
            _seriesObjects = new object[_chart.Series.Count];
            for (int i = 0; i < _chart.Series.Count; i++)
            {
                _seriesObjects[i] = _chart.Series[i].Clone();
            }

            _legendObjects = new object[_chart.Legends.Count];
            for (int i = 0; i < _chart.Legends.Count; i++)
            {
                _legendObjects[i] = _chart.Legends[i].Clone();
            }

            _titleObjects = new object[_chart.Titles.Count];
            for (int i = 0; i < _chart.Titles.Count; i++)
            {
                _titleObjects[i] = _chart.Titles[i].Clone();
            }

            IComponentChangeService changeService = ComponentChangeService;
            if (changeService != null)
            {
                changeService.OnComponentChanging(_chart, pd_ChartAreas);
            }

            // Only the areas are cleared. The cloned series, legends and titles remain on the
            // chart.
            _chart.ChartAreas.Clear();

            if (changeService != null)
            {
                changeService.OnComponentChanged(_chart, pd_ChartAreas, null, null);
            }
		}

		/// <summary>
		/// <para>Retrieves the index of the specified item.</para>
		/// </summary>
		/// <param name="value">The object to search for.</param>
		/// <returns>The index of the found item; otherwise, -1.</returns>
		public int IndexOf(object value)
		{
			return _chart.ChartAreas.IndexOf(value as ChartArea);
		}
		/// <summary>
		/// <para>Adds a range of items to the collection.</para>
		/// </summary>
		/// <param name="value">An array of objects to add.</param>
		public void AddRange(object[] value)
		{
			if(value!= null && value.Length>0)
			{
				// A non-ChartArea element throws InvalidCastException partway through; elements
				// added before it stay added, and FixReferences does not run.
				foreach (ChartArea chartArea in value)
					this.Add(chartArea);

                _utils.FixReferences(_chart, _seriesObjects, _legendObjects, _titleObjects);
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
				changeService.OnComponentChanging(_chart, pd_ChartAreas);
			}

            int result = _chart.ChartAreas.Add(value as ChartArea);
            if (changeService != null)
			{
				changeService.OnComponentChanged(_chart, pd_ChartAreas, null, null);
			}

            // FixReferences runs after every single add, unlike Add(ChartArea), which never calls
            // it. AddRange therefore repairs references once per item and once more at the end.
            _utils.FixReferences(_chart, _seriesObjects, _legendObjects, _titleObjects);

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
