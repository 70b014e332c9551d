/*
 * Edits the chart legend's Visible, UseSmartSettings, Layout, Position and InsidePlotArea
 * properties through TypedValueEditor controls. Each property sends update notifications for the
 * chart's Legend descriptor. The heading and the editors are added in display order and stacked
 * vertically by the base class's layout manager. Changes to the two check editors rerun UpdateUI,
 * which enables or disables the other editors.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Core.Document.Renderer;
using GrapeCity.QuaveRen.Design.Controls;
using Microsoft.Win32;
using GrapeCity.QuaveRen.Design.DdrDesigner.Extensibility;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using RPL = GrapeCity.QuaveRen.Document;
using Res=GrapeCity.QuaveRen.Design.Resources;
using Internal=GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartLegendGeneralPage : ChartPageBase
	{

		#region [Fields]
		// Allow these to show through
		private TypedValueEditor _typedValueShowChartLegend;
		private TypedValueEditor _typedValueUseSmartSettings;
		private TypedValueEditor _typedValueLayout;
		private TypedValueEditor _typedValuePosition;
		private TypedValueEditor _typedValueDisplayInsidePlotArea;
		private ChildPanelHeadingLabel _headingLabel;
		/// <summary>
		/// Keeps UpdateUI from running while the editors are still being wired up. The constructor
		/// calls UpdateUI once after setup instead.
		/// </summary>
		private bool _isInitialized = false;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="ChartLegendGeneralPage"/> class.
		/// </summary>
		internal ChartLegendGeneralPage(ChartDesigner chartDesigner) : base(chartDesigner, "General_Panel")
		{
			InitializeComponent();
			UpdateUI();
		}

		private void InitializeComponent()
		{
			this._isInitialized = false;

			ComponentProperty showChartLegendProperty = ComponentProperty.Create(this.Chart.Legend, "Visible");
			showChartLegendProperty.AddComponentUpdateNotification(this.Chart, this.LegendDescriptor);
			_typedValueShowChartLegend = new TypedValueEditor(this.ServiceProvider,
				LayoutStyle.NoLabel,
				Res.ChartLegendSmartPanel.ChartLegendShowLegendLabel,
				showChartLegendProperty);

			ComponentProperty useSmartSettingsProperty = ComponentProperty.Create(this.Chart.Legend, "UseSmartSettings");
			useSmartSettingsProperty.AddComponentUpdateNotification(this.Chart, this.LegendDescriptor);
			_typedValueUseSmartSettings = new TypedValueEditor(this.ServiceProvider,
				LayoutStyle.NoLabel,
				Res.ChartLegendSmartPanel.ChartLegendUseSmartSettingsLabel,
				useSmartSettingsProperty);

			ComponentProperty layoutProperty = ComponentProperty.Create(this.Chart.Legend, "Layout");
			layoutProperty.AddComponentUpdateNotification(this.Chart, this.LegendDescriptor);
			_typedValueLayout = new TypedValueEditor(this.ServiceProvider,
				LayoutStyle.LabelAbove,
				Res.ChartLegendSmartPanel.ChartLegendLayoutLabel,
				layoutProperty);

			ComponentProperty positionProperty = ComponentProperty.Create(this.Chart.Legend, "Position");
			positionProperty.AddComponentUpdateNotification(this.Chart, this.LegendDescriptor);
			_typedValuePosition = new TypedValueEditor(this.ServiceProvider,
				LayoutStyle.LabelAbove,
				Res.ChartLegendSmartPanel.ChartLegendPositionLabel,
				positionProperty);

			// Need to update legend for this setting as well because of dependancy with Position 
			ComponentProperty insidePlotAreaProperty = ComponentProperty.Create(this.Chart.Legend, "InsidePlotArea");
			insidePlotAreaProperty.AddComponentUpdateNotification(this.Chart, this.LegendDescriptor);
			_typedValueDisplayInsidePlotArea = new TypedValueEditor( this.ServiceProvider,
				LayoutStyle.NoLabel,
				Res.ChartLegendSmartPanel.ChartLegendShowLegendInPlotAreaLabel,
				insidePlotAreaProperty);

			// Section Heading
			this._headingLabel = new ChildPanelHeadingLabel(this.ServiceProvider);

			using (new SuspendLayoutTransaction(this))
			{
				this.Controls.Clear();

				this._headingLabel.Text = Res.ChartLegendSmartPanel.LegendGeneralTitle;

				this._typedValueShowChartLegend.ValueChanged += new EventHandler(OnCheckedValueChanged);
				this._typedValueUseSmartSettings.ValueChanged += new EventHandler(OnCheckedValueChanged);

				this.Controls.Add(this._headingLabel);
				this.Controls.Add(_typedValueShowChartLegend);
				this.Controls.Add(_typedValueUseSmartSettings);
				this.Controls.Add(_typedValueLayout);
				this.Controls.Add(_typedValuePosition);
				this.Controls.Add(_typedValueDisplayInsidePlotArea);
			}
			this._isInitialized = true;
		}

		/// <summary>
		/// disable controls based on selection
		/// </summary>
		private void OnCheckedValueChanged(object sender, EventArgs e)
		{
			if (this._isInitialized)
			{
				UpdateUI();
			}
		}

		private void UpdateUI()
		{
			// Casting to bool assumes both check properties hold bool values.
			bool chartLegendVisible = (bool)_typedValueShowChartLegend.Value;
			this._typedValueUseSmartSettings.Enabled = chartLegendVisible;
			bool chartLegendUseSmartSettings = (bool)_typedValueUseSmartSettings.Value;
			// Layout, position and in-plot-area editing is allowed only when the legend is shown
			// and smart settings are off. For example, visible and smart gives false, and hidden
			// gives false whatever the smart setting is.
			bool manualSettingsEnabled = chartLegendVisible && !chartLegendUseSmartSettings;
			this._typedValueLayout.Enabled = manualSettingsEnabled;
			this._typedValuePosition.Enabled = manualSettingsEnabled;
			this._typedValueDisplayInsidePlotArea.Enabled = manualSettingsEnabled;
		}

		/// <summary>
		/// Override user context
		/// </summary>
		public override Guid UserContext
		{
			get { return Internal.BarcodeContexts.ChartLegendSPGeneralContext; }
		}
	}
}
