/*
 * Builds the smart panel page for an axis's major gridlines: a show toggle, an interval editor, a
 * border style editor and a tick mark editor. The toggle and border editor bind to the axis's
 * MajorGridLines object and its style, while interval and tick marks bind to the axis itself.
 * UpdateUI enables the three dependent editors only while the toggle reads true.
 * OnSelectedAxisChanged rebinds every editor to the newly selected axis and then refreshes the
 * enabled states.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartAxisMajorGridlinesPage : ChartAxisPageBase
	{
		private TypedValueEditor _typedValueShowGridLines;
		private TypedValueEditor _typedValueInterval;
		private StyleBorderEditor _styleBorderEditor;
		private TypedValueEditor _typedValueTickMark;
		private ChildPanelHeadingLabel _headingLabel;

		/// <summary>
		/// False during InitializeComponent so OnShowGridLinesValueChanged ignores changes until
		/// all controls exist.
		/// </summary>
		private bool _isInitialized;

		public ChartAxisMajorGridlinesPage(ChartDesigner chartDesigner) : this(chartDesigner, false)
		{
		}

		public ChartAxisMajorGridlinesPage(ChartDesigner chartDesigner, bool isCategoryAxis)
			: base(chartDesigner, isCategoryAxis, "MajorGridLines_Panel")
		{
			InitializeComponent();
			UpdateUI();
		}

		private void InitializeComponent()
		{
			_isInitialized = false;
			var styleDesigner = new StyleDesigner(SelectedAxis.MajorGridLines.Style, Chart) {Site = Chart.Site};
			_styleBorderEditor = new StyleBorderEditor(ServiceProvider, styleDesigner, Chart);
			_typedValueShowGridLines = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, ChartAxesSmartPanel.ChartAxisShowMajorGridlinesLabel, SelectedAxis.MajorGridLines, "ShowGridLines");
			_typedValueInterval = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, ChartAxesSmartPanel.ChartAxisGridlineIntervalLabel, SelectedAxis, "MajorInterval");
			_typedValueTickMark = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, ChartAxesSmartPanel.ChartAxisTickMarkLabel, SelectedAxis, "MajorTickMarks");

			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
			using (SuspendLayoutTransaction suspendLayoutTransaction = new SuspendLayoutTransaction(this))
			{
				Controls.Clear();

				_headingLabel.Text = ChartAxesSmartPanel.AxisMajorGridlinesTitle;
				_typedValueShowGridLines.ValueChanged += OnShowGridLinesValueChanged;

				Controls.Add(_headingLabel);
				Controls.Add(_typedValueShowGridLines);
				Controls.Add(_typedValueInterval);
				Controls.Add(_styleBorderEditor);
				Controls.Add(_typedValueTickMark);
			}
			_isInitialized = true;
		}

		private void OnShowGridLinesValueChanged(object sender, EventArgs e)
		{
			if(_isInitialized)
				UpdateUI();
		}

		private void UpdateUI()
		{
			// Requires the toggle's Value to be a boxed bool; null or another type makes the
			// unboxing cast throw.
			var isGridLines = (bool)_typedValueShowGridLines.Value;
			_typedValueInterval.Enabled = isGridLines;
			_typedValueTickMark.Enabled = isGridLines;
			_styleBorderEditor.Enabled = isGridLines;
		}

		public override Guid UserContext
		{
			get
			{
				return IsXAxis ? SmartPanelHelpConstants.ChartXAxisSPMajorGridLinesContext :
					SmartPanelHelpConstants.ChartYAxisSPMajorGridLinesContext;
			}
		}

		protected override void OnSelectedAxisChanged()
		{
			// The border editor gets a new StyleDesigner for the new axis's major gridline style
			// instead of keeping the old one.
			var styleDesigner = new StyleDesigner(SelectedAxis.MajorGridLines.Style, Chart) { Site = Chart.Site };
			_styleBorderEditor.RebindStyle(styleDesigner);
			_typedValueShowGridLines.ComponentProperty = ComponentProperty.Create(SelectedAxis.MajorGridLines, "ShowGridLines");
			_typedValueInterval.ComponentProperty = ComponentProperty.Create(SelectedAxis, "MajorInterval");
			_typedValueTickMark.ComponentProperty = ComponentProperty.Create(SelectedAxis, "MajorTickMarks");
			UpdateUI();
		}
	}
}
