/*
 * Holds the shared state of every chart smart panel page: the chart designer, its chart, a
 * property provider for that chart and a cached descriptor for the chart's Legend property. The
 * base page gets the chart's Site. Unless told otherwise, a vertical stack layout manager arranges
 * child controls in the order they are added.
 */
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartPageBase : DesignerActionPage
	{
		#region [Fields]
		private readonly ChartDesigner _chartDesigner;
		private readonly GrapeCity.QuaveRen.PageReportModel.Chart _chart;
		private readonly PropertyItemProvider _properties;
		private       System.ComponentModel.PropertyDescriptor _legendDescriptor;
		#endregion
       
		/// <summary>
		/// The designer, the chart and the property provider are fixed when the page is built and
		/// do not change for the page's lifetime.
		/// </summary>
		protected ChartPageBase(ChartDesigner chartDesigner, bool useStackLayoutManager, string panelName) : base(chartDesigner.ReportItem.Site, panelName)
		{
			_chartDesigner = chartDesigner;
			_chart = chartDesigner.ReportItem;
			_properties = PropertyItemProvider.Create(_chart);

			// Initialize layout manager
			if (useStackLayoutManager)
			{
				StackLayoutManager layoutManager = new StackLayoutManager(this, this.ServiceProvider);
				layoutManager.Direction = StackLayoutDirection.Vertical;
				// Registering the manager here ties its disposal to the page.
				this.ComponentsToDispose.Add(layoutManager);
			}
		}

		/// <summary>
		/// Uses the stack layout by default. ChartHomePage calls the other constructor with false
		/// and lays itself out.
		/// </summary>
		protected ChartPageBase(ChartDesigner chartDesigner, string panelName) : this(chartDesigner, true, panelName)
		{
		}

		protected GrapeCity.QuaveRen.PageReportModel.Chart Chart
		{
			get
			{
				return _chart;
			}
		}

        protected ChartDesigner ChartDesigner
        {
            get
            {
                return _chartDesigner;
            }
        }

		protected System.ComponentModel.PropertyDescriptor LegendDescriptor
		{
			get
			{
				// The descriptor is looked up once per page on first use and cached after that.
				if(_legendDescriptor == null)
					_legendDescriptor = System.ComponentModel.TypeDescriptor.GetProperties(typeof(GrapeCity.QuaveRen.PageReportModel.Chart))["Legend"];
				return _legendDescriptor;
			}
		}


		protected PropertyItemProvider Properties
		{
			get
			{
				return _properties;
			}
		}
	}
}
