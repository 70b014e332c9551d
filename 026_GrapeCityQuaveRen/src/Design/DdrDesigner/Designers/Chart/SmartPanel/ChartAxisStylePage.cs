/*
 * Builds the axis Line Style panel. It shows a heading, a border editor working on the
 * StyleDesigner passed in, and an indented editor for the axis's AxisEndCap property. When the
 * selected axis changes, a new StyleDesigner over that axis's Style, sited like the chart, is
 * rebound to the border editor, and the end-cap editor is pointed at the new axis.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal sealed class ChartAxisStylePage : ChartAxisPageBase
	{
		private StyleBorderEditor _axisStyleEditor;
		private ChildPanelHeadingLabel _headingLabel;
		private TypedValueEditor _axisEndCapEditor;
		private const string AxisEndCapPropertyName = "AxisEndCap";

		public ChartAxisStylePage(StyleDesigner styleDesigner, ChartDesigner chartDesigner, bool isCategoryAxis)
			   : base(chartDesigner, isCategoryAxis, "LineStyle_Panel")
		{
			InitializeComponent(styleDesigner);
		}

		private void InitializeComponent(StyleDesigner axisStyle)
		{
			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
			_axisStyleEditor = new StyleBorderEditor(ServiceProvider, axisStyle, Chart, true, ChartAxesSmartPanel.AxisBorder, null, true);
			_axisEndCapEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, ChartAxesSmartPanel.AxisStyleEndCap, SelectedAxis, AxisEndCapPropertyName);

			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();
				_headingLabel.Text = ChartAxesSmartPanel.AxisLineStyleTitle;
				_axisEndCapEditor.Indentions = 1;
				Controls.Add(_headingLabel);
				Controls.Add(_axisStyleEditor);
				Controls.Add(_axisEndCapEditor);
			}
		}

		protected override void OnSelectedAxisChanged()
		{
			StyleDesigner styleDesigner = new StyleDesigner(SelectedAxis.Style, this.Chart) { Site = Chart.Site };
			_axisStyleEditor.RebindStyle(styleDesigner);
			_axisEndCapEditor.ComponentProperty = ComponentProperty.Create(SelectedAxis, AxisEndCapPropertyName);
		}
	}
}
