/*
 * Builds the legend style panel: font, border and fill editors under a heading, all working
 * through one StyleDesigner that wraps the legend's style. The editors are enabled only while the
 * legend is visible. That state is read at construction and again whenever the page's visibility
 * changes.
 */
using System;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	using StyleFontEditor = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.StyleFontEditor;
	internal class ChartLegendStylePage : ChartPageBase
	{
		#region Private Fields

		private StyleFontEditor _styleFontEditor;
		private StyleBorderEditor _styleBorderEditor;
		private StyleBackgroundFillEditor _styleFillEditor;
		private ChildPanelHeadingLabel _headingLabel;

		#endregion

		#region Constructors

		public ChartLegendStylePage(ChartDesigner chartDesigner)
			: base(chartDesigner, "Style_Panel")
		{
			InitializeComponent();
			UpdateUI();
		}

		#endregion

		#region Methods

		private void InitializeComponent()
		{
			StyleDesigner styleDesigner = new StyleDesigner(Chart.Legend.Style, Chart) { Site = Chart.Site };
			_styleBorderEditor = new StyleBorderEditor(ServiceProvider, styleDesigner, Chart);
			_styleFillEditor = new StyleBackgroundFillEditor(ServiceProvider, styleDesigner, Chart);
			_styleFontEditor = new StyleFontEditor(ServiceProvider, styleDesigner, Chart);
			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);

			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();

				_headingLabel.Text = ChartLegendSmartPanel.LegendStyleTitle;
				Controls.Add(_headingLabel);
				Controls.Add(_styleFontEditor);
				Controls.Add(_styleBorderEditor);
				Controls.Add(_styleFillEditor);
			}
		}

		protected override void OnVisibleChanged(System.EventArgs e)
		{
			base.OnVisibleChanged(e);
			// Legend.Visible is read again each time visibility changes, because the general page
			// can change it while this page is hidden.
			UpdateUI();
		}

		private void UpdateUI()
		{
			_styleFontEditor.Enabled = Chart.Legend.Visible;
			_styleBorderEditor.Enabled = Chart.Legend.Visible;
			_styleFillEditor.Enabled = Chart.Legend.Visible;
		}

		#endregion

		#region Properties

		public override Guid UserContext
		{
			get { return SmartPanelHelpConstants.ChartLegendSPStyleContext; }
		}

		#endregion
	}
}
