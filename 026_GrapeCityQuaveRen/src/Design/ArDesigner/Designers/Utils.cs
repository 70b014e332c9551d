/*
 * Repairs cross-references inside a chart so that legends, titles, series and wall ranges point at
 * objects held in the chart's own collections, matching them by Name. ComponentChangeService
 * lazily fetches the change service and the property descriptors; FixReferences reads it first,
 * then wraps each group of edits in OnComponentChanging and OnComponentChanged for the matching
 * property. Optional source arrays, indexed in parallel with the chart's collections, supply the
 * names to resolve when given; otherwise each stale reference is re-resolved by its own name.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data.Common;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	internal class Utils
	{
		private readonly SectionReportModel.ChartControl _chart;
		private IComponentChangeService _componentChangeService;
		private PropertyDescriptor _pdSeries;
		private PropertyDescriptor _pdChartAreas;
		private PropertyDescriptor _pdLegends;
		private PropertyDescriptor _pdTitles;

		internal Utils(SectionReportModel.ChartControl chart)
		{
			_chart = chart;
		}

		/// <summary>
		/// The descriptors are filled only inside this getter, so callers must read it before
		/// relying on them; if the service lookup yields null, everything is fetched again on the
		/// next access.
		/// </summary>
		internal IComponentChangeService ComponentChangeService
		{
			get
			{
				if (_componentChangeService == null)
				{
					_pdSeries = TypeDescriptor.GetProperties(_chart)["Series"];
					_pdLegends = TypeDescriptor.GetProperties(_chart)["Legends"];
					_pdChartAreas = TypeDescriptor.GetProperties(_chart)["ChartAreas"];
					_pdTitles = TypeDescriptor.GetProperties(_chart)["Titles"];

					IComponent control = _chart;
					if (control != null)
					{
						_componentChangeService = control.Site.GetService(typeof(IComponentChangeService))
							as IComponentChangeService;
					}
				}
				return _componentChangeService;
			}
		}

		/// <summary>
		/// Edits are applied to the chart argument, while change notifications name _chart and its
		/// descriptors.
		/// </summary>
		internal void FixReferences(GrapeCity.QuaveRen.SectionReportModel.ChartControl chart, object[] seriesObjects, object[] legendObjects, object[] titleObjects)
		{
			IComponentChangeService ccs = ComponentChangeService;
			if (ccs != null)
			{
				ccs.OnComponentChanging(_chart, _pdLegends);
			}
			int index = 0;
			foreach (Chart.Legend l in chart.Legends)
			{
				// Repairs a legend whose dock area is outside the chart's areas, or every legend
				// when legendObjects is given. For example, with 2 source entries and 3 legends,
				// the third legend falls back to its own area name.
				if ((l.DockArea != null && !(chart.ChartAreas.Contains(l.DockArea))) || legendObjects != null)
				{
					if (legendObjects != null && index < legendObjects.Length)
					{
						Chart.ChartArea ca = ((Chart.Legend)legendObjects[index]).DockArea;
						if (ca != null)
							l.DockArea = chart.ChartAreas[ca.Name];
					}
					else if (l.DockArea != null)
						l.DockArea = chart.ChartAreas[l.DockArea.Name];
				}
				index++;
			}
			if (ccs != null)
			{
				ccs.OnComponentChanged(_chart, _pdLegends, null, null);
			}
			// Titles
			if (ccs != null)
			{
				ccs.OnComponentChanging(_chart, _pdTitles);
			}
			index = 0;
			foreach (Chart.Title t in chart.Titles)
			{
				if ((t.DockArea != null && !(chart.ChartAreas.Contains(t.DockArea))) || titleObjects != null)
				{
					if (titleObjects != null && index < titleObjects.Length)
					{
						Chart.ChartArea ca = ((Chart.Title)titleObjects[index]).DockArea;
						if (ca != null)
							t.DockArea = chart.ChartAreas[ca.Name];
					}
					else if (t.DockArea != null)
						t.DockArea = chart.ChartAreas[t.DockArea.Name];
				}
				index++;
			}
			if (ccs != null)
			{
				ccs.OnComponentChanged(_chart, _pdTitles, null, null);
			}

			//---- series
			if (ccs != null)
			{
				ccs.OnComponentChanging(_chart, _pdSeries);
			}
			index = 0;
			foreach (Chart.Series s in chart.Series)
			{
				if ((s.ChartArea != null && !(chart.ChartAreas.Contains(s.ChartArea))) || seriesObjects != null)
				{
					Chart.AxisBase hAxis, vAxis;
					string chartArea;
					// The area name and axes come from the source series when it has an area;
					// otherwise from the series itself, and a series with no area is skipped.
					if (seriesObjects != null && index < seriesObjects.Length && ((Chart.Series)seriesObjects[index]).ChartArea != null)
					{
						chartArea = ((Chart.Series)seriesObjects[index]).ChartArea.Name;
						hAxis = ((Chart.Series)seriesObjects[index]).AxisX;
						vAxis = ((Chart.Series)seriesObjects[index]).AxisY;
					}
					else
					{
						if (s.ChartArea == null)
						{
							// Incremented before continue so that index stays aligned with the
							// source arrays.
							index++;
							continue;
						}
						chartArea = s.ChartArea.Name;
						hAxis = s.AxisX;
						vAxis = s.AxisY;
					}
					s.ChartArea = chart.ChartAreas[chartArea];
					// Axes are swapped for same-named ones only when not already in the new area;
					// if the area name resolves to null, both axes are cleared.
					if (s.ChartArea != null)
					{
						if (!s.ChartArea.Axes.Contains(hAxis))
							s.AxisX = s.ChartArea.Axes[hAxis.Name];
						if (!s.ChartArea.Axes.Contains(vAxis))
							s.AxisY = s.ChartArea.Axes[vAxis.Name];
					}
					else
						s.AxisY = s.AxisX = null;
				}
				if ((s.Legend != null && !(chart.Legends.Contains(s.Legend)) || seriesObjects != null))
				{
					// A legend is taken from the source series only when both source arrays are
					// given; otherwise the series' own legend is re-resolved by name.
					if (legendObjects != null && seriesObjects != null && index < seriesObjects.Length && ((Chart.Series)seriesObjects[index]).Legend != null)
						s.Legend = chart.Legends[((Chart.Series)seriesObjects[index]).Legend.Name];
					else if (s.Legend != null)
						s.Legend = chart.Legends[s.Legend.Name];
				}
				index++;
			}
			if (ccs != null)
			{
				ccs.OnComponentChanged(_chart, _pdSeries, null, null);
			}

			//---- wall range
			if (ccs != null)
			{
				ccs.OnComponentChanging(_chart, _pdChartAreas);
			}
			foreach (Chart.ChartArea ca in chart.ChartAreas)
			{
				foreach (Chart.WallRange wr in ca.WallRanges)
				{
					Chart.AxisBase axis = wr.PrimaryAxis;
					if (wr.PrimaryAxis != null && !ca.Axes.Contains(axis))
						wr.PrimaryAxis = ca.Axes[axis.Name];
					// Walks backward so that RemoveAt does not shift entries not yet visited, e.g.
					// a count of 3 visits 2, 1, 0. Adjacent axes with no same-named axis in the
					// area are dropped.
					int i = wr.AdjacentAxes.Count;
					while (--i >= 0)
					{
						axis = wr.AdjacentAxes[i];
						if (!ca.Axes.Contains(axis))
						{
							if (ca.Axes[axis.Name] != null)
								wr.AdjacentAxes[i] = ca.Axes[axis.Name];
							else
								wr.AdjacentAxes.RemoveAt(i);
						}
					}
				}
			}
			if (ccs != null)
			{
				ccs.OnComponentChanged(_chart, _pdChartAreas, null, null);
			}
		}
	}
}
