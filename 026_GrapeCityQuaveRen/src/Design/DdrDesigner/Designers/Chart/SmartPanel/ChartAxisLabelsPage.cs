/*
 * Builds the smart panel page for an axis's labels: a toggle for whether labels show, a number
 * format editor, a text orientation editor and a font editor. The toggle and orientation editors
 * bind to the selected axis, while the format and font editors go through a StyleDesigner over the
 * axis style. UpdateUI enables the other three editors only while the toggle's value is true. It
 * runs after construction, after the page rebinds to a new axis, and on each toggle change once
 * initialization has finished.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	using StyleFontEditor = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.StyleFontEditor;
	internal class ChartAxisLabelsPage : ChartAxisPageBase
	{
		private TypedValueEditor _typedValueShowAxisLabels;
		private TypedValueEditor _typedValueFormatCode;
		private TypedValueEditor _typedValueLabelsTextOrientation;
		private StyleFontEditor _styleFontEditor;
		private ChildPanelHeadingLabel _headingLabel;

		/// <summary>
		/// Stays false while InitializeComponent builds and wires the controls, so change handlers
		/// skip UpdateUI until construction is complete.
		/// </summary>
		private bool _isInitialized;

		public ChartAxisLabelsPage(StyleDesigner styleDesigner, ChartDesigner chartDesigner, bool isCategoryAxis)
			: base(chartDesigner, isCategoryAxis, "Labels_Panel")
		{
			// Must run before UpdateUI, which reads and sets properties on the editors created
			// here.
			InitializeComponent(styleDesigner);
			UpdateUI();
		}

		private void InitializeComponent(StyleDesigner styleDesigner)
		{
			_isInitialized = false;
			_styleFontEditor = new StyleFontEditor(ServiceProvider, styleDesigner, Chart);
			_typedValueShowAxisLabels = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel,
				ShowAxisLabelsLabel, SelectedAxis, "Visible");
			_typedValueFormatCode = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
				ChartAxesSmartPanel.ChartAxisLabelsFormatCodeLabel, styleDesigner, "Format");
			_typedValueLabelsTextOrientation = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
				ChartAxesSmartPanel.ChartAxisLabelsTextOrientationLabel, SelectedAxis, "LabelsTextOrientation");

			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
			using (SuspendLayoutTransaction suspendLayoutTransaction1 = new SuspendLayoutTransaction(this))
			{
				Controls.Clear();

				_headingLabel.Text = ChartAxesSmartPanel.AxisLabelsTitle;
				_typedValueShowAxisLabels.ValueChanged += OnShowAxisLabelsChanged;

				Controls.Add(_headingLabel);
				Controls.Add(_typedValueShowAxisLabels);

				if (IsBottomAxis)
				{
					Controls.Add(TableLayoutContainer.Create(ServiceProvider,
						new TypedValueEditor[,]
						{
							{ _typedValueShowAxisLabels }
						}));

					Controls.Add(_typedValueLabelsTextOrientation);
				}
				else
					Controls.Add(_typedValueShowAxisLabels);

				Controls.Add(_typedValueFormatCode);
				Controls.Add(_styleFontEditor);
			}

			_isInitialized = true;
		}

		private void OnBottomAxisAngledLabelsChanged(object sender, EventArgs e)
		{
			if(_isInitialized)
				UpdateUI();
		}

		private void OnShowAxisLabelsChanged(object sender, EventArgs e)
		{
			if (_isInitialized)
				UpdateUI();
		}

		private void UpdateUI()
		{
			// Unboxing cast: the editor's Value must be a boxed bool; null or any other type
			// throws here.
			var enableLabelsControl = (bool)_typedValueShowAxisLabels.Value;
			_typedValueFormatCode.Enabled = enableLabelsControl;
			_typedValueLabelsTextOrientation.Enabled = enableLabelsControl;
			_styleFontEditor.Enabled = enableLabelsControl;
		}

		public override Guid UserContext
		{
			get
			{
				return IsXAxis ? SmartPanelHelpConstants.ChartXAxisSPLabelsContext :
					SmartPanelHelpConstants.ChartYAxisSPLabelsContext;
			}
		}

		protected override void OnSelectedAxisChanged()
		{
			_typedValueShowAxisLabels.ComponentProperty = ComponentProperty.Create(SelectedAxis, "Visible");
			// A fresh StyleDesigner over the new axis style, sited on the chart, is shared by the
			// format editor and the font editor so both edit the same style.
			var styleDesigner = new StyleDesigner(SelectedAxis.Style, Chart) {Site = Chart.Site};
			_typedValueFormatCode.ComponentProperty = ComponentProperty.Create(styleDesigner, "Format");
			_typedValueLabelsTextOrientation.ComponentProperty =
				ComponentProperty.Create(SelectedAxis, "LabelsTextOrientation");
			_styleFontEditor.RebindStyle(styleDesigner);
			UpdateUI();
		}
	}
}
