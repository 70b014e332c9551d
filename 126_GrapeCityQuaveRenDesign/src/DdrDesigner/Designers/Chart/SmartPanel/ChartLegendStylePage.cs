/*
 * Edits the chart legend's font, border and background fill through three style editors. All three
 * work on one StyleDesigner that wraps the legend's style. The editors are enabled only while the
 * legend is visible. This is checked at construction and again each time the page's visibility
 * changes, because Legend.Visible may have been changed on the general page in the meantime.
 */
using System;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartLegendStylePage : ChartPageBase
	{
		#region [Fields]
		private StyleFontEditor			_styleFontEditor;
		private StyleBorderEditor		_styleBorderEditor;
		private StyleBackgroundFillEditor		_styleFillEditor;

		// Section Heading
		private ChildPanelHeadingLabel _headingLabel;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="ChartLegendStylePage"/> class.
		/// </summary>
		public ChartLegendStylePage(ChartDesigner chartDesigner) : base(chartDesigner, "Style_Panel")
		{
			InitializeComponent();
			UpdateUI();
		}

		/// <summary>
		/// The three editors share one StyleDesigner, and its Site is set to the chart's site.
		/// Controls are added in display order for the base class's vertical stack layout.
		/// </summary>
		private void InitializeComponent()
		{
			// Used by the style editors.
			StyleDesigner dupStyle = new StyleDesigner( this.Chart.Legend.Style, this.Chart);
			// Set the site manually so that serviceprovider will be retrieved.
			dupStyle.Site = this.Chart.Site;

			_styleBorderEditor = new StyleBorderEditor(this.ServiceProvider,
				dupStyle,
				(GrapeCity.QuaveRen.PageReportModel.ReportItem)this.Chart);

			_styleFillEditor = new StyleBackgroundFillEditor(this.ServiceProvider,
				dupStyle,
				(GrapeCity.QuaveRen.PageReportModel.ReportItem)this.Chart);

			_styleFontEditor = new StyleFontEditor(this.ServiceProvider, 
				dupStyle,
                (GrapeCity.QuaveRen.PageReportModel.ReportItem)this.Chart);

			_headingLabel = new ChildPanelHeadingLabel(this.ServiceProvider);

			using (new SuspendLayoutTransaction(this))
			{
				this.Controls.Clear();

				this._headingLabel.Text = ChartLegendSmartPanel.LegendStyleTitle;
				this.Controls.Add(this._headingLabel);

				this.Controls.Add(_styleFontEditor);
				this.Controls.Add(_styleBorderEditor);
				this.Controls.Add(_styleFillEditor);
			}
		}

		// Ensure proper data refreshing
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// Rechecking here picks up legend visibility changes made while this page was hidden.
			UpdateUI();
		}

		/// <summary>
		/// Reads Legend.Visible from the model itself, not from an editor control.
		/// </summary>
		private void UpdateUI()
		{
			this._styleFontEditor.Enabled = this.Chart.Legend.Visible;
			this._styleBorderEditor.Enabled = this.Chart.Legend.Visible;
			this._styleFillEditor.Enabled = this.Chart.Legend.Visible;
		}

		/// <summary>
		/// Override user context
		/// </summary>
		public override Guid UserContext
		{
			get { return BarcodeContexts.ChartLegendSPStyleContext; }
		}
	}
}
