/*
 * Gives the shared filters page a chart-specific provider. The provider exposes the chart report
 * item as owner, the model Chart type's "Filters" property descriptor and the item's live Filters
 * list.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	/// <summary>
	/// Summary description for ChartDataFiltersPage.
	/// </summary>
	internal class ChartDataFiltersPage : FiltersPageBase
	{
		public ChartDataFiltersPage(ChartDesigner chartDesigner)
			: base(chartDesigner.ReportItem.Site, new ChartFiltersPropertyProvider(chartDesigner))
		{
		}

		public override Guid UserContext
		{
			get
			{
				return SmartPanelHelpConstants.ChartDataSPGroupFiltersContext;
			}
		}

	    #region Nested type: ChartFiltersPropertyProvider

	    /// <summary>
	    /// Adapts a ChartDesigner to IFiltersPropertyProvider by reading each value from the
	    /// designer's ReportItem at the moment it is requested.
	    /// </summary>
	    private sealed class ChartFiltersPropertyProvider : IFiltersPropertyProvider
		{
			private readonly ChartDesigner _designer;

			public ChartFiltersPropertyProvider(ChartDesigner designer)
			{
				_designer = designer;
			}

			#region Implementation of IFiltersPropertyProvider

			public System.ComponentModel.IComponent Owner
			{
				get { return _designer.ReportItem; }
			}

			public System.ComponentModel.PropertyDescriptor PropertyDescriptor
			{
				// The descriptor is looked up by name on the model Chart type; a missing property
				// of that name yields null from the collection indexer.
				get { return System.ComponentModel.TypeDescriptor.GetProperties(typeof (PageReportModel.Chart))["Filters"]; }
			}

			public System.Collections.Generic.IList<Filter> Filters
			{
				// Returns the report item's own list, so edits made through it change the chart
				// directly.
				get { return _designer.ReportItem.Filters; }
			}

		    public void Update()
		    {
		        
		    }

		    #endregion
		}

		#endregion
	}
}
