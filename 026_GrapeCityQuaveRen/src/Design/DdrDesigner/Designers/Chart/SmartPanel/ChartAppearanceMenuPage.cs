/*
 * Shows the chart's appearance options as a five-entry list, each entry with an image, title and
 * subtitle. Choosing an entry moves the owning wizard group to the step whose index the entry
 * carries. The selection is cleared whenever the page's active state changes.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	using Image = System.Drawing.Image;
	internal class ChartAppearanceMenuPage : ChartPageBase
	{
		private ListBoxEx pageList;

		public ChartAppearanceMenuPage(ChartDesigner chartDesigner):base(chartDesigner, "Menu_Panel")
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.pageList = new ListBoxEx(ServiceProvider, null);
			this.pageList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pageList.TabStop = true;
			this.pageList.TabIndex = 0;
			this.pageList.Font = ControlRendering.Fonts.PageListItemTitle;
			this.pageList.SubtitleFont = ControlRendering.Fonts.PageListItemSubtitle;
			this.pageList.SelectedIndexChanged += OnPageListItemSelected;
			this.Controls.Add(this.pageList);

			string[] titles = new string[] {
				ChartAppearanceSmartPanel.AppearanceTitleTitle,
				ChartAppearanceSmartPanel.AppearancePaletteTitle,
				ChartAppearanceSmartPanel.AppearanceChartAreaTitle,
				ChartAppearanceSmartPanel.AppearancePlotAreaTitle,
				ChartAppearanceSmartPanel.Appearance3DEffectTitle
		};
			string[] subtitles = new string[] {
				ChartAppearanceSmartPanel.AppearanceTitleSubTitle,
				ChartAppearanceSmartPanel.AppearancePaletteSubTitle,
				ChartAppearanceSmartPanel.AppearanceChartAreaSubTitle,
				ChartAppearanceSmartPanel.AppearancePlotAreaSubTitle,
				ChartAppearanceSmartPanel.Appearance3DEffectSubTitle
		};
			Image[] images = new Image[] {
				ChartAppearanceSmartPanel.Title_32,
				ChartAppearanceSmartPanel.Palette_32,
				ChartAppearanceSmartPanel.Chart_Area_32,
				ChartAppearanceSmartPanel.Plot_Area_32,
				ChartAppearanceSmartPanel._3D_Effect_32
		};

			this.pageList.BeginUpdate();
			for (int stepIndex = 0; stepIndex < titles.Length; stepIndex++)
			{
				var item = new ListItemEx(images[stepIndex],
					titles[stepIndex], subtitles[stepIndex], stepIndex + 1);
				this.pageList.AddItem(item);
			}
			this.pageList.EndUpdate();
		}

		private void OnPageListItemSelected(object sender, EventArgs e)
		{
			var targetListItemEx = (sender as ListBoxEx).SelectedItem as ListItemEx;
			if (targetListItemEx != null)
			{
				var targetStep = (int)targetListItemEx.Value;
				this.Step.Group.CurrentStepIndex = targetStep;
			}
		}

		protected override void OnIsActiveChanged()
		{
			base.OnIsActiveChanged();

			// Clearing lets the same entry be picked again on return; the handler's null check
			// covers the empty selection this leaves.
			this.pageList.SelectedItem = null;
		}

		public override Guid UserContext
		{
			get
			{
				return SmartPanelHelpConstants.ChartSPAppearanceContext;
			}
		}


	}
}
