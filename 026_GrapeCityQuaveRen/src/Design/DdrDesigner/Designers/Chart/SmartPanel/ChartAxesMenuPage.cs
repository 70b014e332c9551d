/*
 * Lists the X and Y axis entries. Picking one moves the owning wizard group to the entry's value,
 * step 1 or 2, and the selection is cleared whenever the page's active state changes.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartAxesMenuPage : ChartPageBase
	{
		private ListBoxEx pageList;

		public ChartAxesMenuPage(ChartDesigner chartDesigner)
			: base(chartDesigner, "Menu_Panel")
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
				ChartAxesSmartPanel.AxesXAxisTitle,
				ChartAxesSmartPanel.AxesYAxisTitle
			};
			string[] subtitles = new string[] {
				ChartAxesSmartPanel.AxesXAxisSubTitle,
				ChartAxesSmartPanel.AxesYAxisSubTitle
			};
			System.Drawing.Image[] images = new System.Drawing.Image[] {
				ChartAxesGeneralSmartPanel.Axes_X_32,
				ChartAxesGeneralSmartPanel.Axes_Y_32 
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

			// Cleared so an entry can be picked again on return; the handler ignores the null
			// selection this leaves.
			this.pageList.SelectedItem = null;
		}

		public override Guid UserContext
		{
			get
			{
				return SmartPanelHelpConstants.ChartSPAxesContext;
			}
		}

		
	}
}
