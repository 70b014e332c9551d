/*
 * Filters page for the selected chart grouping, built on FiltersPageBase. It starts with an empty
 * filter list. Whenever the owner raises SelectedGroupingChanged, it swaps in a new
 * FiltersPropertyProvider whose Filters come from the selected grouping's wrapper, or from an
 * empty wrapper when nothing is selected. Owner and descriptor always point at the chart report
 * item's "Filters" property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartGroupsFiltersPage: FiltersPageBase
	{
		private readonly ChartGroupingPageBase _listOwner;
		private readonly ChartDesigner _designer;

		public ChartGroupsFiltersPage(ChartDesigner chartDesigner, ChartGroupingPageBase listOwner)
			: base(chartDesigner.ReportItem.Site, new FiltersPropertyProvider{Owner = chartDesigner.ReportItem,
				Filters = new List<Filter>(), PropertyDescriptor = TypeDescriptor.GetProperties(chartDesigner.ReportItem.GetType())["Filters"]})
		{
			_designer = chartDesigner;
			_listOwner = listOwner;
			_listOwner.SelectedGroupingChanged += OnSelectedGroupingChanged;
		}

		/// <summary>
		/// A new provider is built on every change, and the two branches differ only in where
		/// Filters comes from.
		/// </summary>
		private void OnSelectedGroupingChanged(object sender, EventArgs e)
		{
			if (_listOwner.HasActiveGrouping())
				SetFiltersPropertyProvider(new FiltersPropertyProvider
					{
						Owner = _designer.ReportItem, Filters = _listOwner.GetGroupingWrapper().Filters,
						PropertyDescriptor = TypeDescriptor.GetProperties(_designer.ReportItem.GetType())["Filters"]
					});
			else
				SetFiltersPropertyProvider(new FiltersPropertyProvider
				{
					Owner = _designer.ReportItem, Filters = new GroupingWrapper().Filters,
					PropertyDescriptor = TypeDescriptor.GetProperties(_designer.ReportItem.GetType())["Filters"]
				});
		}

		public override Guid UserContext => _listOwner is ChartCategoryGroupingListPage 
			? SmartPanelHelpConstants.ChartDataCategoryGroupsSPFiltersContext
			: SmartPanelHelpConstants.ChartDataSeriesGroupsSPFiltersContext;
	}
}
