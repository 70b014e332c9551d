/*
 * Base class for the chart axis smart-panel pages. It records whether the page edits the category
 * axis or the value axis, and starts with a DesignAxis that wraps that axis of the chart. It
 * supplies labels and orientation flags that depend on the axis, and it calls the subclass hook
 * whenever a different SelectedAxis is assigned, so each page can rebind its editors.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal abstract class ChartAxisPageBase : ChartPageBase
	{
		private bool _isCategoryAxis;
		private DesignAxis _selectedAxis;

		protected abstract void OnSelectedAxisChanged();

		public ChartAxisPageBase(ChartDesigner chartDesigner, bool isCategoryAxis, string panelName) : base(chartDesigner, panelName)
		{
			_isCategoryAxis = isCategoryAxis;
			_selectedAxis = _isCategoryAxis ? new DesignAxis(Chart.CategoryAxis.Axis, Chart) : new DesignAxis(Chart.ValueAxis.Axis, Chart);
		}

		protected string AxisTitleLabel => _isCategoryAxis ? ChartAxesSmartPanel.ChartXAxisTitleLabel : ChartAxesSmartPanel.ChartYAxisTitleLabel;

		protected string ShowAxisLabelsLabel =>
			_isCategoryAxis ? ChartAxesSmartPanel.ChartXAxisShowLabels : ChartAxesSmartPanel.ChartYAxisShowLabels;

		protected bool IsXAxis => _isCategoryAxis;

		/// <summary>
		/// Bar and DotPlot charts swap the axes. For a Bar chart the category axis gives true ^
		/// true = false and the value axis gives true. For any other chart type the category axis
		/// gives true.
		/// </summary>
		protected bool IsBottomAxis =>
			 (Chart.Type == ChartType.Bar || Chart.Type == ChartType.DotPlot) ^ _isCategoryAxis;

		public DesignAxis SelectedAxis
		{
			get { return _selectedAxis; }
			set
			{
				// When the same axis is reassigned, the setter returns early and no rebinding
				// takes place.
				if (_selectedAxis != value)
				{
					_selectedAxis = value;
					OnSelectedAxisChanged();
				}
			}
		}
	}
}
