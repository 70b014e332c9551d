/*
 * Shows a heading label above a collection editor for the chart's ChartCustomPaletteColors.
 */
using System;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	/// <summary>
	/// Summary description for ChartCustomPaletteColorsPage.
	/// </summary>
	internal class ChartCustomPaletteColorsPage : ChartPageBase
	{
		private CustomPaletteColorsCollectionEditor _colorEditor;

		public ChartCustomPaletteColorsPage(ChartDesigner chartDesigner) 
        : base(chartDesigner, "CustomPaletteColors_Panel")
		{
			InitializeComponent();
		}

		/// <summary>
		/// The heading is docked to the top and the editor fills the rest. BringToFront makes the
		/// editor the last control docked, so it takes only the space the label leaves.
		/// </summary>
		public void InitializeComponent()
		{
				_colorEditor=
				new CustomPaletteColorsCollectionEditor(ServiceProvider,
					this.Chart.ChartCustomPaletteColors, this.Chart);
				ChildPanelHeadingLabel headingLabel = new ChildPanelHeadingLabel(ServiceProvider);

				using (new SuspendLayoutTransaction(this))
				{
					Controls.Clear();

					headingLabel.Text = ChartAppearanceSmartPanel.ChartCustomPaletteColorsPageTitle;
					headingLabel.Dock = DockStyle.Top;
					headingLabel.TabIndex = 0;
					
					_colorEditor.Dock = DockStyle.Fill;

					Controls.Add(headingLabel);
					Controls.Add(_colorEditor);

					 _colorEditor.BringToFront();
				}
		}

		public override Guid UserContext
		{
			get
			{
				// Uses the same help context as the chart appearance pages.
				return SmartPanelHelpConstants.ChartSPAppearanceContext;
			}
		}
	}
}
