/*
 * Shows the chart's data set name editor above a list of four data pages: values, category groups,
 * series groups and filters. Picking a list entry switches the owning wizard group to the step
 * number stored in that entry. The list sits just under the editor and its height is recomputed on
 * each layout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.Resources;

using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	/// <summary>
	/// Summary description for ChartDataMenuPage.
	/// </summary>
	internal class ChartDataMenuPage : ChartPageBase, ILayoutElement
	{
		private ListBoxEx pageList;
		private DataSetNameEditor editor;
		/// <summary>
		/// Set at the end of the constructor; layout before then leaves sizes untouched.
		/// </summary>
		private bool _isInitialized;

		public ChartDataMenuPage(ChartDesigner chartDesigner) : base(chartDesigner, false, "Menu_Panel")
		{
			InitializeComponent();
			_isInitialized = true;
		}

		private void InitializeComponent()
		{
			using (new SuspendLayoutTransaction(this))
			{
				IServiceProvider sp = this.Chart.Site;
				editor = new DataSetNameEditor(sp, this.Chart);
				editor.Top = 0;
				editor.Left = 0;
				editor.Width = this.ClientSize.Width;
				editor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				this.Controls.Add(editor);

				pageList = new ListBoxEx(this.ServiceProvider, null);
				var gap = pageList.ControlInfo.ControlSpacingInfo.BetweenStandardControls;
				pageList.Left = 0;
				pageList.Top = editor.Bottom + gap;
				pageList.Width = this.ClientSize.Width;
				pageList.Height = this.ClientSize.Height - pageList.Top;
				pageList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				pageList.TabStop = true;
				pageList.TabIndex = 0;
				pageList.Font = this.ControlRendering.Fonts.PageListItemTitle;
				pageList.SubtitleFont = this.ControlRendering.Fonts.PageListItemSubtitle;
				pageList.SelectedIndexChanged += new System.EventHandler(OnPageListItemSelected);
				this.Controls.Add(pageList);

				string[] titles = new string[] {
												 ChartDataSmartPanel.ChartValuesLabelTitle,
												 ChartDataSmartPanel.ChartCategoryGroupsLabelTitle,
												 ChartDataSmartPanel.ChartSeriesGroupsLabelTitle,
												 ChartHomeSmartPanel.ChartFiltersLabelTitle

											   };
				string[] subTitles = new string[] {
													ChartDataSmartPanel.ChartValuesLabelSubtitle,
													ChartDataSmartPanel.ChartCategoryGroupsLabelSubtitle,
													ChartDataSmartPanel.ChartSeriesGroupsLabelSubTitle,
													ChartHomeSmartPanel.ChartFiltersLabelSubTitle
												  };
				Image[] images = new Image[]{ChartDataSmartPanel.Values_32,
											 ChartDataSmartPanel.CategoryGroups_32,
											 ChartDataSmartPanel.SeriesGroups_32,
												CommonSmartPanel.Filters_32
										   };

				pageList.BeginUpdate();
				for (int i = 0; i < titles.Length; i++)
				{
					ListItemEx item = new ListItemEx(images[i], titles[i], subTitles[i], i + 1);
					pageList.AddItem(item);
				}
				pageList.EndUpdate();
			}
		}

		/// <summary>
		/// Each entry's Value was set to its position plus one when the list was built. For
		/// example, category groups (position 1) selects step 2 of the owning wizard group.
		/// </summary>
		private void OnPageListItemSelected(object sender, System.EventArgs e)
		{
			ListItemEx panel = ((ListBoxEx)sender).SelectedItem as ListItemEx;
			if (panel != null)
			{
				int index = (int)panel.Value;
				this.Step.Group.CurrentStepIndex = index;
			}
		}

		protected override void OnIsActiveChanged()
		{
			base.OnIsActiveChanged();
			// Clearing the selection lets the same entry be picked again, which raises
			// SelectedIndexChanged anew.
			pageList.SelectedItem = null;
		}
		public override Guid UserContext
		{
			get
			{
				return SmartPanelHelpConstants.ChartSPDataContext;
			}
		}

		#region Overrides
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout (levent);
			DoLayout();
		}

		#region ILayoutElement Members
		public System.Drawing.Size GetDesiredSize(System.Drawing.Size availableSize)
		{
			return this.DoLayout();
		}

		private System.Drawing.Size DoLayout()
		{
			if (!_isInitialized)
			{
				return this.Size;
			}
			Size size;
			using (new SuspendLayoutTransaction(this, true))
			{
				// The list fills the page height minus the editor's desired height and the
				// standard gap. The returned desired size ends at the list's bottom.
				this.pageList.Height = this.Height - (editor.GetDesiredSize(this.Size).Height + pageList.ControlInfo.ControlSpacingInfo.BetweenStandardControls);
				size = new Size(this.Width, this.pageList.Bottom);
			}
			return size;
		}
		#endregion
		#endregion
	}
}
