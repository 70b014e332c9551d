/*
 * Serves as the base for the chart smart-panel pages. It keeps the chart designer, the chart it
 * edits and a property provider for that chart, and passes the chart's Site and a panel name to
 * DesignerActionPage. By default, child controls are stacked vertically by a layout manager that
 * is disposed along with the page. The Legend property descriptor is looked up on first use and
 * then reused.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartPageBase : DesignerActionPage
	{
		#region Fields (4) 

		private readonly ChartDesigner _chartDesigner;
		private readonly GrapeCity.QuaveRen.PageReportModel.Chart _chart;
		private readonly PropertyItemProvider _properties;
		private PropertyDescriptor _legendDescriptor;

		#endregion Fields 

		#region Constructors (2) 

		/// <summary>
		/// Passing false skips the stack layout manager, leaving the layout to the derived page.
		/// </summary>
		protected ChartPageBase(ChartDesigner chartDesigner, bool useStackLayoutManager, string panelName)
			: base(chartDesigner.ReportItem.Site, panelName)
		{
			_chartDesigner = chartDesigner;
			_chart = chartDesigner.ReportItem;
			_properties = PropertyItemProvider.Create(_chart);

			if (useStackLayoutManager)
			{
				var layoutManager = new StackLayoutManager(this, ServiceProvider);
				layoutManager.Direction = StackLayoutDirection.Vertical;
				ComponentsToDispose.Add(layoutManager);
			}
		}

		protected ChartPageBase(ChartDesigner chartDesigner, string panelName)
			: this(chartDesigner, true, panelName) { }

		#endregion Constructors 

		#region Properties (4) 

		protected GrapeCity.QuaveRen.PageReportModel.Chart Chart
		{
			get { return _chart; }
		}

		protected ChartDesigner ChartDesigner
		{
			get { return _chartDesigner; }
		}

		protected PropertyDescriptor LegendDescriptor
		{
			get
			{
				if (null == _legendDescriptor)
				{
					// Looked up by name from the Chart type's metadata. The assert reports a
					// missing Legend property only in debug builds.
					_legendDescriptor = TypeDescriptor.GetProperties(typeof(GrapeCity.QuaveRen.PageReportModel.Chart))["Legend"];
					System.Diagnostics.Debug.Assert(null != _legendDescriptor);
				}
				return _legendDescriptor;
			}
		}

		protected PropertyItemProvider Properties
		{
			get { return _properties; }
		}

		#endregion Properties 
	}
}
