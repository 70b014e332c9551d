/*
 * Shows a menu of the legend's pages, General and Style, each with an icon, a title and a
 * subtitle. Picking an entry moves the owning step group to that page's step.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartLegendMenuPage : ChartPageBase
	{
		#region Private Fields

		private ListBoxEx pageList;

		#endregion

		#region Constructors

		public ChartLegendMenuPage(ChartDesigner chartDesigner)
			: base(chartDesigner, "Menu_Panel")
		{
			InitializeComponent();
		}
		#endregion

		#region Methods

		private void InitializeComponent()
		{
			pageList = new ListBoxEx(ServiceProvider, null);

			pageList.Dock = System.Windows.Forms.DockStyle.Fill;
			pageList.TabStop = true;
			pageList.TabIndex = 0;
			pageList.Font = ControlRendering.Fonts.PageListItemTitle;
			pageList.SubtitleFont = ControlRendering.Fonts.PageListItemSubtitle;
			pageList.SelectedIndexChanged += OnPageListItemSelected;

			Controls.Add(pageList);

			string[] titles = new string[]
			{
				ChartLegendSmartPanel.LegendGeneralTitle,
				ChartLegendSmartPanel.LegendStyleTitle
			};
			string[] subtitles = new string[]
			{
				ChartLegendSmartPanel.LegendGeneralSubTitle,
				ChartLegendSmartPanel.LegendStyleSubTitle
			};
			Image[] images = new Image[]
			{
				ChartLegendSmartPanel.Legend_32,
				ChartLegendSmartPanel.Style_32
			};

			pageList.BeginUpdate();
			for (int i = 0; i < titles.Length; i++)
			{
				ListItemEx entry = new ListItemEx(images[i], titles[i], subtitles[i], i + 1);
				pageList.AddItem(entry);
			}
			
			pageList.EndUpdate();
		}

		/// <summary>
		/// Each entry's Value is its step index, i + 1, so General goes to step 1 and Style to step
		/// 2. A null selection is ignored.
		/// </summary>
		private void OnPageListItemSelected(object sender, EventArgs e)
		{
			ListItemEx item = ((ListBoxEx)sender).SelectedItem as ListItemEx;
			if (item != null)
			{
				int stepNumber = (int)item.Value;
				Step.Group.CurrentStepIndex = stepNumber;
			}
		}

		protected override void OnIsActiveChanged()
		{
			base.OnIsActiveChanged();
			// Clearing the selection lets the same entry be picked again later to navigate once
			// more.
			pageList.SelectedItem = null;
		}

		#endregion

		#region Properties

		public override Guid UserContext
		{
			get { return SmartPanelHelpConstants.ChartSPLegendContext; }
		}

		#endregion
	}
}
