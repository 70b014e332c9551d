/*
 * Lists seven settings pages, from title to other options, for the axis chosen at construction.
 * Picking an entry sets the owning wizard group's current step to that entry's value. The help
 * context depends on IsXAxis.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartAxisMenuPage : ChartAxisPageBase
	{
		private ListBoxEx pageList;

		public ChartAxisMenuPage(ChartDesigner chartDesigner, bool isCategoryAxis)
			: base(chartDesigner, isCategoryAxis, "Menu_Panel")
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
				ChartAxesSmartPanel.AxisTitleTitle,
				ChartAxesSmartPanel.AxisLineStyleTitle,
				ChartAxesSmartPanel.AxisLabelsTitle,
				ChartAxesSmartPanel.AxisMajorGridlinesTitle,
				ChartAxesSmartPanel.AxisMinorGridlinesTitle,
				ChartAxesSmartPanel.AxisScaleTitle,
				ChartAxesSmartPanel.AxisOtherTitle
		};
			string[] subtitles = new string[] {
				ChartAxesSmartPanel.AxisTitleSubTitle,
				ChartAxesSmartPanel.AxisLineStyleSubTitle,
				ChartAxesSmartPanel.AxisLabelsSubTitle,
				ChartAxesSmartPanel.AxisMajorGridlinesSubTitle,
				ChartAxesSmartPanel.AxisMinorGridlinesSubTitle,
				ChartAxesSmartPanel.AxisScaleSubTitle,
				ChartAxesSmartPanel.AxisOtherSubTitle
		};
			System.Drawing.Image[] images = new System.Drawing.Image[] {
				ChartAxesSmartPanel.Title_32,
				ChartAxesSmartPanel.LineStyle_32,
				ChartAxesSmartPanel.Labels_32,
				ChartAxesSmartPanel.Major_Gridlines_32,
				ChartAxesSmartPanel.Minor_Gridlines_32,
				ChartAxesSmartPanel.Scale_32,
				ChartAxesSmartPanel.Other_32 
			};

			this.pageList.BeginUpdate();
			for (int stepIndex = 0; stepIndex < titles.Length; stepIndex++)
			{
				var item = new ListItemEx(images[stepIndex],
					titles[stepIndex], subtitles[stepIndex], stepIndex + 1); //first step is menu page (BaseStep.MenuPage)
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
				// For example, Scale sits at list position 5, carries value 6 and moves the group
				// to step 6.
				this.Step.Group.CurrentStepIndex = targetStep;
			}
		}

		protected override void OnIsActiveChanged()
		{
			base.OnIsActiveChanged();

			this.pageList.SelectedItem = null;
		}

		public override Guid UserContext
		{
			get
			{
				if (this.IsXAxis)
				{
					return SmartPanelHelpConstants.ChartAxesSPXAxisContext;
				}
				else
				{
					return SmartPanelHelpConstants.ChartAxesSPYAxisContext;
				}
			}
		}

		/// <summary>
		/// The entries are the same for both axes, so nothing in the list changes here.
		/// </summary>
		protected override void OnSelectedAxisChanged()
		{
		}
	}
}
