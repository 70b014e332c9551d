/*
 * Exposes a chart's ChartAreas as an IList that the property grid and ChartAreasEditor can edit.
 * Every member forwards to the chart's own collection, so this class holds no areas of its own.
 * Add, Insert, Remove, RemoveAt and Clear wrap each change in OnComponentChanging and
 * OnComponentChanged calls on the component change service, so the designer host sees the
 * ChartAreas property change. Clear saves clones of the chart's series, legends and titles before
 * emptying the areas. Later adds pass those clones to FixReferences, so items can be relinked once
 * the areas are added again.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Win.LocalizableResources;
using GrapeCity.QuaveRen.Chart.InternalC;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	[TypeConverter(typeof(StdCollectionTypeConverter))]
	[Editor(typeof(ChartAreasEditor), typeof(System.Drawing.Design.UITypeEditor))]
	internal class ChartAreasCollection : IList
	{
		/// <summary>
		/// The chart whose ChartAreas collection every member reads or changes.
		/// </summary>
		private readonly ChartControl _chart;

		/// <summary>
		/// Descriptor of the chart's ChartAreas property, passed with each change notification; it
		/// is looked up in the same step as the service.
		/// </summary>
		private PropertyDescriptor _pdChartAreas;

		private IComponentChangeService _componentChangeService;
		/// <summary>
		/// Gets the service from the chart's site on first use and caches it. If the chart is null
		/// it stays null, and mutators then skip notifications but still change the collection.
		/// </summary>
		internal IComponentChangeService ComponentChangeService
		{
			get
			{
				if(_componentChangeService == null)
				{
					_pdChartAreas = TypeDescriptor.GetProperties(_chart)["ChartAreas"];
					if(_chart != null)
						_componentChangeService = ((IComponent)_chart).Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				}
				return _componentChangeService;
			}
		}

		public ChartArea this[string chartAreaName]
		{
			get{ return _chart.ChartAreas[chartAreaName]; }
		}

		/// <summary>
		/// Returns the index that the chart's collection gives the new area.
		/// </summary>
		public int Add(ChartArea value)
		{
			if(ComponentChangeService!=null)
				ComponentChangeService.OnComponentChanging(_chart, _pdChartAreas);
			int retVal = _chart.ChartAreas.Add(value);
			if(ComponentChangeService!=null)
				ComponentChangeService.OnComponentChanged(_chart, _pdChartAreas, null, null);
			return retVal;
		}

		/// <summary>
		/// Adds each area through Add, then calls FixReferences once with the clones saved by the
		/// latest Clear. Null or empty input changes nothing.
		/// </summary>
		public void AddRange(ChartArea[] value)
		{
			if(value == null) 
				return;

			if(value.Length > 0)
			{
				foreach(ChartArea area in value)
					Add(area);

				_utils.FixReferences(_chart, _seriesObjects, _legendObjects, _titleObjects);
			}
		}

		[Browsable(false)]
		public bool IsSynchronized
		{
			get{ return false; }
		}

		[Browsable(false)]
		public int Count
		{
			get{ return _chart.ChartAreas.Count; }
		}

		/// <summary>
		/// A ChartArea array goes to the collection's own CopyTo; any other array is filled one
		/// element at a time. For example, index 2 with three areas writes slots 2, 3 and 4.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			if(array is ChartArea[])
				_chart.ChartAreas.CopyTo( array as ChartArea[] , index );
			else
				for(int i = 0; i < _chart.ChartAreas.Count; i++)
					array.SetValue(_chart.ChartAreas[i], index + i);
		}

		[Browsable(false)]
		public object SyncRoot
		{
			get{ return null; }
		}

		public IEnumerator GetEnumerator()
		{
			return _chart.ChartAreas.GetEnumerator();
		}

		[Browsable(false)]
		public bool IsReadOnly
		{
			get{ return false; }
		}

		public object this[int index]
		{
			get{ return _chart.ChartAreas[index]; }
			set{  _chart.ChartAreas[index] = value as ChartArea; }
		}

		public void RemoveAt(int index)
		{
			if(ComponentChangeService!=null)
				ComponentChangeService.OnComponentChanging(_chart, _pdChartAreas);
			_chart.ChartAreas.RemoveAt(index);
			if(ComponentChangeService!=null)
				ComponentChangeService.OnComponentChanged(_chart, _pdChartAreas, null, null);
		}

		public void Insert(int index, object value)
		{
			if(ComponentChangeService!=null)
				ComponentChangeService.OnComponentChanging(_chart, _pdChartAreas);
			_chart.ChartAreas.Insert(index, value as ChartArea);
			if(ComponentChangeService!=null)
				ComponentChangeService.OnComponentChanged(_chart, _pdChartAreas, null, null);
		}

		public void Remove(object value)
		{
			if(ComponentChangeService!=null)
				ComponentChangeService.OnComponentChanging(_chart, _pdChartAreas);
			_chart.ChartAreas.Remove(value as ChartArea);
			if(ComponentChangeService!=null)
				ComponentChangeService.OnComponentChanged(_chart, _pdChartAreas, null, null);
		}

		public bool Contains(object value)
		{
			return _chart.ChartAreas.Contains(value as ChartArea);
		}

		public void Clear() 
		{
			// These clones are taken before the areas are cleared, while series, legends and
			// titles still reflect the old areas. FixReferences receives them on later adds.
			_seriesObjects = new object[_chart.Series.Count];
			for(int ind = 0; ind < _chart.Series.Count; ind++)
				_seriesObjects[ind] = ((Item)_chart.Series[ind]).Clone();
			_legendObjects = new object[_chart.Legends.Count];
			for(int ind = 0; ind < _chart.Legends.Count; ind++)
				_legendObjects[ind] = ((Item)_chart.Legends[ind]).Clone();
			_titleObjects = new object[_chart.Titles.Count];
			for(int ind = 0; ind < _chart.Titles.Count; ind++)
				_titleObjects[ind] = ((Item)_chart.Titles[ind]).Clone();

			if(ComponentChangeService!=null)
				ComponentChangeService.OnComponentChanging(_chart, _pdChartAreas);
			_chart.ChartAreas.Clear();
			if(ComponentChangeService!=null)
				ComponentChangeService.OnComponentChanged(_chart, _pdChartAreas, null, null);
		}

		public int IndexOf(object value)
		{
			return _chart.ChartAreas.IndexOf(value as ChartArea);
		}

		public void AddRange(object[] value)
		{
			if(value == null) 
				return;

			if(value.Length > 0)
			{
				foreach(ChartArea area in value)
					Add(area);

				// Runs once after the whole batch, not once per area.
				_utils.FixReferences(_chart, _seriesObjects, _legendObjects, _titleObjects);
			}
		}

		public int Add(object value)
		{
			if(ComponentChangeService!=null)
				ComponentChangeService.OnComponentChanging(_chart, _pdChartAreas);
			int retVal = _chart.ChartAreas.Add(value as ChartArea);
			if(ComponentChangeService!=null)
				ComponentChangeService.OnComponentChanged(_chart, _pdChartAreas, null, null);
			// This overload calls FixReferences after every single add, while Add(ChartArea) does
			// not.
			_utils.FixReferences(_chart, _seriesObjects, _legendObjects, _titleObjects);
			return retVal;
		}

		[Browsable(false)]
		public bool IsFixedSize
		{
			get{ return false; }
		}

		private object[] _seriesObjects;
		private object[] _legendObjects;
		private object[] _titleObjects;
		/// <summary>
		/// Helper built over the same chart in the constructor; it relinks series, legends and
		/// titles after areas are added.
		/// </summary>
		private readonly Utils _utils;

		internal ChartAreasCollection(ChartControl chart)
		{
			_chart = chart;
			_utils = new Utils(_chart);
		}
	}
}
