/*
 * Re-points a chart's legends, titles, series and wall ranges at the chart areas, axes and legends
 * that have the same names in the chart's own collections. FixReferences makes four passes in
 * order: legends, titles, series, then chart-area wall ranges. Each pass is wrapped in a
 * changing/changed notification pair for the matching property. The change service and the four
 * property descriptors are fetched together and lazily by the ComponentChangeService getter.
 * FixReferences reads that getter first, so the descriptors are set before any notification uses
 * them.
 */
namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using SectionReportModel = GrapeCity.QuaveRen.SectionReportModel;
	using Chart = GrapeCity.QuaveRen.Chart;

	internal class Utils
	{
        /// <summary>
        /// Chart on which the change notifications are raised; FixReferences can fix a different
        /// chart that is passed to it.
        /// </summary>
        private readonly SectionReportModel.ChartControl _chart;

		private System.ComponentModel.Design.IComponentChangeService _componentChangeService;

		/// <summary>
		/// Descriptors for the collection properties named in the notifications; they stay null
		/// until ComponentChangeService is first read.
		/// </summary>
		private System.ComponentModel.PropertyDescriptor _pdSeries,
						   _pdChartAreas, 
						   _pdLegends, 
						   _pdTitles;
		
		internal Utils(SectionReportModel.ChartControl chart)
		{
			_chart = chart;
		}

		internal IComponentChangeService ComponentChangeService
		{
			get
			{
                // While no service has been found, every read fetches the descriptors again and
                // asks the chart's site again, so a chart that is not an IComponent gets null
                // every time.
                if (_componentChangeService == null)
                {
                    _pdSeries = TypeDescriptor.GetProperties(_chart)["Series"];
                    _pdChartAreas = TypeDescriptor.GetProperties(_chart)["ChartAreas"];
                    _pdLegends = TypeDescriptor.GetProperties(_chart)["Legends"];
                    _pdTitles = TypeDescriptor.GetProperties(_chart)["Titles"];
                    if (_chart is System.ComponentModel.IComponent component)
                        _componentChangeService = component.Site.GetService(typeof(System.ComponentModel.Design.IComponentChangeService)) as System.ComponentModel.Design.IComponentChangeService;
                }
				return _componentChangeService;
			}
		}
		
		/// <summary>
		/// Each element of seriesObjects, legendObjects and titleObjects is paired by index with
		/// the item at the same position in chart's collection, and the names of the objects it
		/// references pick the replacements.
		/// </summary>
		internal void FixReferences(SectionReportModel.ChartControl chart, object[] seriesObjects, object[] legendObjects, object[] titleObjects)
		{
			System.ComponentModel.Design.IComponentChangeService iComponentChangeService = ComponentChangeService;
			
			// Every pass is bracketed by OnComponentChanging and OnComponentChanged for its own
			// property, so listeners see one change per collection.
			if(iComponentChangeService != null)
				iComponentChangeService.OnComponentChanging(_chart, _pdLegends);
			
			int legendIndex = 0;
			
			foreach(Chart.Legend legend in chart.Legends)
			{
				// This reads as (a dock area is set and is not in this chart's areas) or
				// legendObjects is given, so any non-null array sends every legend through the
				// name lookup.
				if(legend.DockArea != null && 
					!chart.ChartAreas.Contains(legend.DockArea) || legendObjects != null)
				{
					// With two source legends and three chart legends, legends 0 and 1 take their
					// source's dock-area name and legend 2 falls back to its own.
					if( legendObjects != null && legendIndex < legendObjects.Length)
					{
						Chart.ChartArea dockArea =  ((Chart.Legend)legendObjects[legendIndex]).DockArea;
						
						if(dockArea != null)
							legend.DockArea = (Chart.ChartArea)chart.ChartAreas[dockArea.Name];
					}
					else if(legend.DockArea != null)
					{
                       legend.DockArea = (Chart.ChartArea)chart.ChartAreas[legend.DockArea.Name];
					}
				}
				legendIndex++;
			}
			
			if(iComponentChangeService != null)
				iComponentChangeService.OnComponentChanged(_chart, _pdLegends, null, null);

			if(iComponentChangeService != null)
				iComponentChangeService.OnComponentChanging(_chart, _pdTitles);
			
			int titleIndex = 0;
			
			foreach(Chart.Title title in chart.Titles)
			{
				// Titles follow the same steps as legends, paired by index with titleObjects.
				if(title.DockArea != null && 
					!chart.ChartAreas.Contains(title.DockArea) || titleObjects != null)
				{
					if( titleObjects != null && titleIndex < titleObjects.Length)
					{
						Chart.ChartArea dockArea = ((Chart.Title)titleObjects[titleIndex]).DockArea;
						
						if(dockArea != null)
							title.DockArea = (Chart.ChartArea)chart.ChartAreas[dockArea.Name];
					}
					else if(title.DockArea != null)
					{
                        title.DockArea = (Chart.ChartArea)chart.ChartAreas[title.DockArea.Name];
					}
				}
				titleIndex++;
			}
			
			if(iComponentChangeService != null)
				iComponentChangeService.OnComponentChanged(_chart, _pdTitles, null, null);

			if(iComponentChangeService != null)
				iComponentChangeService.OnComponentChanging(_chart, _pdSeries);
			
			int seriesIndex = 0;
			
			foreach(Chart.Series series in chart.Series)
			{
				if(series.ChartArea != null && 
					!chart.ChartAreas.Contains(series.ChartArea) || seriesObjects != null)
				{
					Chart.AxisBase axisX;
					Chart.AxisBase axisY;
					string chartAreaName;
					
					if( seriesObjects != null && 
                        seriesIndex < seriesObjects.Length && 
                        ((Chart.Series)seriesObjects[seriesIndex]).ChartArea != null)
					{
                        chartAreaName = ((Chart.Series)seriesObjects[seriesIndex]).ChartArea.Name;
                        axisX = ((Chart.Series)seriesObjects[seriesIndex]).AxisX;
                        axisY = ((Chart.Series)seriesObjects[seriesIndex]).AxisY;
					}
					else
					{
                        if (series.ChartArea == null)
						{
							// Incrementing before continue keeps the index aligned with
							// seriesObjects; the legend step is also skipped for this series.
							seriesIndex++;
							continue;
						}
                        chartAreaName = series.ChartArea.Name;
                        axisX = series.AxisX;
                        axisY = series.AxisY;
					}
					
					series.ChartArea = (Chart.ChartArea)chart.ChartAreas[chartAreaName];
					
					if(series.ChartArea != null)
					{
						// An axis is looked up by name in the newly assigned area only when the
						// current axis object is not already one of that area's axes.
						if(!series.ChartArea.Axes.Contains(axisX))
							series.AxisX = series.ChartArea.Axes[axisX.Name];
						
						if(!series.ChartArea.Axes.Contains(axisY))
							series.AxisY = series.ChartArea.Axes[axisY.Name];
					}
					else
					{
						// With no area, no axis can be resolved, so both axes are cleared
						// together.
						series.AxisY = series.AxisX = null;
					}
				}
				
				// The same test of forced or dangling reference as for areas, here applied to the
				// series' legend.
				if(series.Legend != null && 
					!chart.Legends.Contains(series.Legend) || seriesObjects != null)
				{
					if( seriesObjects != null && 
                        seriesIndex < seriesObjects.Length && 
                        ((Chart.Series)seriesObjects[seriesIndex]).Legend != null)
					{
                        series.Legend = (Chart.Legend)chart.Legends[((Chart.Series)seriesObjects[seriesIndex]).Legend.Name];
					}
					else if(series.Legend != null)
					{
                        series.Legend = (Chart.Legend)chart.Legends[series.Legend.Name];
					}
				}
				seriesIndex++;
			}
			
			if(iComponentChangeService != null)
				iComponentChangeService.OnComponentChanged(_chart, _pdSeries, null, null);

			if(iComponentChangeService != null)
				iComponentChangeService.OnComponentChanging(_chart, _pdChartAreas);
			
			// Wall ranges use no source objects: they are resolved by name against the axes of
			// their own area only.
			foreach(Chart.ChartArea chartArea in chart.ChartAreas)
			{
				foreach(Chart.WallRange wallRange in chartArea.WallRanges)
				{
					Chart.AxisBase axisX = wallRange.PrimaryAxis;
					if(wallRange.PrimaryAxis != null && 
						!chartArea.Axes.Contains(axisX))
					{
						wallRange.PrimaryAxis = chartArea.Axes[axisX.Name];
					}
					
					int adjacentAxesCount = wallRange.AdjacentAxes.Count;
					
					// Walking backwards lets RemoveAt drop an axis without shifting the indices
					// still to be visited; with three axes, indices 2, 1 and 0 are checked.
					while(--adjacentAxesCount >= 0)
					{
						axisX = wallRange.AdjacentAxes[adjacentAxesCount];
						if(!chartArea.Axes.Contains(axisX))
						{
							// An adjacent axis whose name matches no axis in the area is removed,
							// not left pointing outside it.
							if(chartArea.Axes[axisX.Name] != null)
								wallRange.AdjacentAxes[adjacentAxesCount] = chartArea.Axes[axisX.Name];
							else
								wallRange.AdjacentAxes.RemoveAt(adjacentAxesCount);
						}
					}
				}
			}
			
			if(iComponentChangeService != null)
				iComponentChangeService.OnComponentChanged(_chart, _pdChartAreas, null, null);
		}
		
	}
}
