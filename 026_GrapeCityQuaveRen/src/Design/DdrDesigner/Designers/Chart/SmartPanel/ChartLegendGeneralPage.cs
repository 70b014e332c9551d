/*
 * Builds the legend's general settings panel from five editors bound to legend properties:
 * visibility, smart settings, layout, position and inside plot area. The visibility and
 * smart-settings checkboxes re-run UpdateUI when they change. As a result, layout, position and
 * inside-plot-area can be edited only while the legend is shown and smart settings are off.
 */
using System;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartLegendGeneralPage : ChartPageBase
	{
		#region Private Fields

		private TypedValueEditor _typedValueShowChartLegend;
		private TypedValueEditor _typedValueUseSmartSettings;
		private TypedValueEditor _typedValueLayout;
		private TypedValueEditor _typedValuePosition;
		private TypedValueEditor _typedValueDisplayInsidePlotArea;
		private ChildPanelHeadingLabel _headingLabel;

		/// <summary>
		/// Stays false while the controls are built, so value changes raised during construction do
		/// not reach UpdateUI before every editor exists.
		/// </summary>
		private bool _isInitialized;

		#endregion

		#region Constructors

		internal ChartLegendGeneralPage(ChartDesigner chartDesigner)
			: base(chartDesigner, "General_Panel")
		{
			InitializeComponent();

			UpdateUI();
		}

		#endregion

		#region Methods

		private void InitializeComponent()
		{
			_isInitialized = false;

			ComponentProperty prop = ComponentProperty.Create(Chart.Legend, "Visible");
			prop.AddComponentUpdateNotification(Chart, LegendDescriptor);

			_typedValueShowChartLegend = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, ChartLegendSmartPanel.ChartLegendShowLegendLabel, prop);

			prop = ComponentProperty.Create(Chart.Legend, "UseSmartSettings");
			prop.AddComponentUpdateNotification(Chart, LegendDescriptor);

			_typedValueUseSmartSettings = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, ChartLegendSmartPanel.ChartLegendUseSmartSettingsLabel, prop);

			prop = ComponentProperty.Create(Chart.Legend, "Layout");
			prop.AddComponentUpdateNotification(Chart, LegendDescriptor);

			_typedValueLayout = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, ChartLegendSmartPanel.ChartLegendLayoutLabel, prop);

			prop = ComponentProperty.Create(Chart.Legend, "Position");
			prop.AddComponentUpdateNotification(Chart, LegendDescriptor);

			_typedValuePosition = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, ChartLegendSmartPanel.ChartLegendPositionLabel, prop);

			prop = ComponentProperty.Create(Chart.Legend, "InsidePlotArea");
			prop.AddComponentUpdateNotification(Chart, LegendDescriptor);

			_typedValueDisplayInsidePlotArea = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, ChartLegendSmartPanel.ChartLegendShowLegendInPlotAreaLabel, prop);

			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);

			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();

				_headingLabel.Text = ChartLegendSmartPanel.LegendGeneralTitle;

				_typedValueShowChartLegend.ValueChanged += OnCheckedValueChanged;
				_typedValueUseSmartSettings.ValueChanged += OnCheckedValueChanged;

				Controls.Add(_headingLabel);
				Controls.Add(_typedValueShowChartLegend);
				Controls.Add(_typedValueUseSmartSettings);
				Controls.Add(_typedValueLayout);
				Controls.Add(_typedValuePosition);
				Controls.Add(_typedValueDisplayInsidePlotArea);
			}

			_isInitialized = true;
		}

		void OnCheckedValueChanged(object sender, EventArgs e)
		{
			if (_isInitialized)
			{
				UpdateUI();
			}
		}

		/// <summary>
		/// Smart settings can be edited only when the legend is visible. Example: with Visible true
		/// and UseSmartSettings true, smart settings stays editable but layout, position and
		/// inside-plot-area are disabled.
		/// </summary>
		private void UpdateUI()
		{
			bool value = (bool)_typedValueShowChartLegend.Value;
			_typedValueUseSmartSettings.Enabled = value;

			bool useSmartSettings = (bool)_typedValueUseSmartSettings.Value;
			value = value && !useSmartSettings;

			_typedValueLayout.Enabled = value;
			_typedValuePosition.Enabled = value;
			_typedValueDisplayInsidePlotArea.Enabled = value;
		}

		#endregion

		#region Properties

		public override Guid UserContext
		{
			get { return SmartPanelHelpConstants.ChartLegendSPGeneralContext; }
		}

		#endregion
	}
}
