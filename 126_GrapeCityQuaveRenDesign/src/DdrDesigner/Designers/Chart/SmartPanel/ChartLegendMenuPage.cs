/*
 * Shows a two-entry menu (legend general and legend style) that fills the page. Picking an entry
 * sets the step group's current step to that entry's value, 1 for general and 2 for style. The
 * selection is cleared whenever the page's active state changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.SmartPanel;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartLegendMenuPage : ChartPageBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ChartLegendMenuPage"/> class.
		/// </summary>
		public ChartLegendMenuPage(ChartDesigner chartDesigner) : base(chartDesigner, "Menu_Panel")
		{
			InitializeComponent(); 
		}

		/// <summary>
		/// Pagelist for chart legend smart panel
		/// </summary>
		private ListBoxEx pageList;


		/// <summary>
		/// The titles, subtitles and images arrays are matched by index, and each item's value is
		/// its index plus one.
		/// </summary>
		private void InitializeComponent()
		{
            pageList = new ListBoxEx(ServiceProvider, null)
            {
                Dock = DockStyle.Fill,
				TabStop = true,
				TabIndex = 0,
				Font = ControlRendering.Fonts.PageListItemTitle,
				SubtitleFont = ControlRendering.Fonts.PageListItemSubtitle
            };

            pageList.SelectedIndexChanged += new System.EventHandler(this.OnPageListItemSelected);
            Controls.Add(pageList);
            string[] str1 = new string[] { ChartLegendSmartPanel.LegendGeneralTitle, ChartLegendSmartPanel.LegendStyleTitle };
			string[] str2 = new string[] { ChartLegendSmartPanel.LegendGeneralSubTitle, ChartLegendSmartPanel.LegendStyleSubTitle };
			Image[] images = new Image[] { ChartLegendSmartPanel.Legend_32, ChartLegendSmartPanel.Style_32};

			pageList.BeginUpdate();
            for (int i = 0; i < str1.Length; i++)
            {
                ListItemEx item = new ListItemEx(images[i], str1[i], str2[i], i + 1);
                this.pageList.AddItem(item);
            }
			pageList.EndUpdate();
		}

		/// <summary>
		/// Page list item selected.
		/// </summary>
		private void OnPageListItemSelected(object sender, EventArgs e)
		{
			ListItemEx item = ((ListBoxEx)sender).SelectedItem as ListItemEx;

			// The item is null when the selection has been cleared.
			if (item != null)
			{
				int index = (int)item.Value;
				Step.Group.CurrentStepIndex = index;
			}
		}

		/// <summary>
		/// Override IsActiveProperty
		/// </summary>
		protected override void OnIsActiveChanged()
		{
			base.OnIsActiveChanged();
			// Clearing the selection means no entry is still highlighted when the page is shown
			// again.
			this.pageList.SelectedItem = null;
		}

		/// <summary>
		/// Override user context
		/// </summary>
		public override Guid UserContext
		{
			get { return BarcodeContexts.ChartSPLegendContext; }
		}
	}
}
